/*
 * Drives the game's online start against a local game server whose load balancer port is handed to
 * the client. Each test resets the engine, gives it a fresh temporary data folder and starts a
 * server for a gateway version. It then loads scene 0 and runs frames until the loader object is
 * gone. The checks then cover the account, the connection, the feed, the panels or the offline
 * fallback. Dispose stops the server and clears the static receivedSomething flag so the next test
 * starts without it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The online start against the server stand-in on loopback, from scene 0 with the example's scenes.
public class NetworkTests : IDisposable
{
	GameServer.Server s;

	// the server stops and the static flag goes back to its default for the tests that follow
	public void Dispose()
	{
		if (s != null) s.Stop();
		Network.LoadBalancerConnection.receivedSomething = false;
	}

	/// <summary>
	/// Polls up to 5000 times, with one frame and a 1 ms sleep each, so background network and
	/// database threads get time to work. It then returns the condition's final value, which lets
	/// callers assert that it became true.
	/// </summary>
	static bool run(Func<bool> condition)
	{
		for (int i = 0; i < 5000 && !condition(); i++)
		{
			Engine.Frame();
			Thread.Sleep(1);
		}
		return condition();
	}

	void server(int gatewayVersion)
	{
		s = new GameServer.Server();
		s.Start(gatewayVersion);
		// The client reads this static port, so the server must be started before start() loads
		// the scene.
		Network.LoadBalancerConnection.port = s.loadBalancerPort;
	}

	// Starts from scene 0 with the network feature on; returns the loader's steps.
	static List<Init.LoadProgress> start()
	{
		Scenes.register(true);
		GlobalController.currentThemeIndexValue = GlobalController.currentLevelIndexValue = 0;	// statics other tests leave set
		SceneManager.LoadScene(0);
		Engine.Frame();
		// The loader must be captured now, because Init.instance turns null when loading finishes,
		// and that is the stop condition below.
		Init loader = Init.instance;
		List<Init.LoadProgress> steps = new List<Init.LoadProgress>();
		Assert.True(run(() => {
			// Each distinct progress value is recorded once, in the order first seen, so callers
			// can check whether AccountCreated was reached.
			if (!steps.Contains(loader.currentProgress)) steps.Add(loader.currentProgress);
			return Init.instance == null;
		}));
		return steps;
	}

	/// <summary>
	/// Joins each feed entry's indication text with a trailing "|"; three entries give "Starter
	/// pack|Daily event|Free upgrade|".
	/// </summary>
	static string feed()
	{
		string entries = "";
		foreach (Transform entry in ProgressPanelsV2.instance.FeedView.FeedLayout)
			entries += entry.GetComponent<NotificationObject>().indicationText.text + "|";
		return entries;
	}

	// The host's client events reach a new and a returning player: the feed, its panels, the Easter base.
	[Fact]
	public void ANewPlayerGetsAnAccountAfterThePuzzleAndTheClientEvents()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		// Version 14 is what the client accepts; the update test uses 13 to get the update popup
		// instead.
		server(14);
		Program.events(s);
		Program.store();
		Assert.Contains(Init.LoadProgress.AccountCreated, start());
		Assert.True(Network.LoadBalancerConnection.receivedSomething);
		int id = Settings.instance.currentUserID;
		Assert.True(id > 1);
		Assert.True(Network.NetworkClient.instance.connected);
		Assert.Null(PacketHandlerEscape.instance.solver);
		Assert.Equal("Starter pack|Daily event|Free upgrade|", feed());
		Assert.Equal("3", ProgressPanelsV2.instance.FeedView.countText.text);
		Transform easterEggs = ProgressPanelsV2.instance.tableMap.transform.GetChild(1).GetChild(0);
		Assert.True(easterEggs.gameObject.activeSelf);
		Assert.Equal(ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE, Assert.Single(ClientSideEvents.instance.specialEvents).eventType);

		// The database jobs must all finish before quitting; the second start has to find the
		// saved user ID in the same data folder.
		Assert.True(run(() => DatabaseEscape.instance.allJobsDone));
		DatabaseEscape.instance.OnApplicationQuit();
		Engine.Reset();
		start();
		Assert.Equal(id, Settings.instance.currentUserID);
		// On the returning start the feed fills only after the server's events arrive, so it is
		// polled rather than read at once.
		Assert.True(run(() => feed() == "Starter pack|Daily event|Free upgrade|"));
		Transform entries = ProgressPanelsV2.instance.FeedView.FeedLayout;
		MenuTests.click(entries.GetChild(0));	// the starter pack opens the shop at the packs
		Assert.Equal((3, true), (ShopPanel.startType, MenuPanels.instance.isPanelActive(Gval.MENUPANEL.ShopPanel)));
		MenuPanels.instance.closeLastPanel();
		MenuTests.click(ProgressPanelsV2.instance.diamondText);	// the store answered that opening's query: the pack is listed at its price
		Transform shop = MenuPanels.instance.getInstance(Gval.MENUPANEL.ShopPanel).GetComponent<ShopPanel>().shopItemsLayout, pack = shop.GetChild(shop.childCount - 1);
		Assert.Equal(("1", "2.99€"), (pack.name, pack.GetChild(5).GetChild(0).GetComponent<Text>().text));
		MenuTests.click(pack.GetChild(0));
		// Only the purchase request for pack "3" is recorded; coins stay 0 and the three
		// registered events stay as they were, because no payment came back.
		Assert.Equal(("3", 0f, 3), (Prime31.GoogleIAB.lastPurchaseRequested, ScoreCounter.instance.playerCoins, ClientSideEvents.instance.registeredEvents.Count));	// unpaid: nothing granted
		MenuPanels.instance.closeLastPanel();

		MenuTests.click(entries.GetChild(1));
		ClientEventPanel panel = MenuPanels.instance.getInstance(Gval.MENUPANEL.ClientEventPanel).GetComponent<ClientEventPanel>();
		Transform rewards = panel.middleSection.GetChild(0).GetChild(1);
		Assert.Equal(("Daily event", "Hit enemies"), (panel.headerText.text, panel.taskText.text));
		Assert.Equal(("100", "5"), (rewards.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text, rewards.GetChild(1).GetChild(1).GetChild(0).GetComponent<Text>().text));
		// Two frames let the opened event leave the feed, so only "Free upgrade" remains and the
		// counter drops to 1.
		Engine.RunFrames(2);
		Assert.Equal(("Free upgrade|", "1"), (feed(), ProgressPanelsV2.instance.FeedView.countText.text));
		// Scene 2 is registered as FOREST1 so that accepting the event has a level to load.
		Engine.RegisterScene(2, "FOREST1", () => new GameObject("Level"));
		MenuTests.click(panel.acceptButton);
		Assert.Equal(GlobalController.GAMEMODE.GAMEMODE_EVENT, GlobalController.currentGameMode);
		Assert.Single(ScoreCounter.instance.currentRuntimeChallenges);
		Assert.True(run(() => SceneManager.GetActiveScene().name == "FOREST1"));
		// The game mode is static; it is put back so later tests do not start in event mode.
		GlobalController.currentGameMode = GlobalController.GAMEMODE.GAMEMODE_NORMAL;
	}

	[Fact]
	public void AGatewayOfAnotherVersionAsksForAnUpdate()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		// Version 13 differs from the client's, so the loader stops before creating an account and
		// the user ID stays 0.
		server(13);
		start();
		Assert.True(ProgressPanelsV2.instance.popup.gameObject.activeSelf);
		Assert.Equal(Loc.getString(Loc.ID.ui_text_updateavailable), ProgressPanelsV2.instance.popup.infoText.text);
		Assert.Equal(0, Settings.instance.currentUserID);
	}

	[Fact]
	public void WithoutServerTheLoaderGoesOffline()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		server(14);
		// The server is stopped before the client starts, so nothing listens on the port. Clearing
		// s keeps Dispose from stopping it a second time.
		s.Stop();
		s = null;
		List<Init.LoadProgress> steps = start();
		Assert.DoesNotContain(Init.LoadProgress.AccountCreated, steps);
		Assert.False(Network.LoadBalancerConnection.receivedSomething);
		Assert.False(Network.NetworkClient.instance.connected);
		Assert.True(MainMenu.instance.cartoon.activeSelf);
		Assert.False(ProgressPanelsV2.instance.popup.gameObject.activeSelf);
	}
}
