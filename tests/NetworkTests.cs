using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J2: the online start against the server stand-in on loopback, from scene 0 with the example's scenes.
public class NetworkTests : IDisposable
{
	GameServer.Server s;
	List<string> queued = new List<string>();

	void record(NotificationEventDispatcher.Notification_Event e)
	{
		if (e.Notification_Event_Type == Loc.ID.event_clientside) queued.Add(e.arg + " " + e.arg2);
	}

	// the server stops and the static flag goes back to its default for the tests that follow
	public void Dispose()
	{
		NotificationEventDispatcher.NewNotificationEvent -= record;
		if (s != null) s.Stop();
		Network.LoadBalancerConnection.receivedSomething = false;
	}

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
		Network.LoadBalancerConnection.port = s.loadBalancerPort;
	}

	// Starts from scene 0 with the network feature on (menu: more for the main menu); returns the loader's steps.
	static List<Init.LoadProgress> start(Action menu = null)
	{
		Scenes.register(true);
		if (menu != null) Engine.RegisterScene(1, "init", () => { Scenes.init(true); menu(); });
		SceneManager.LoadScene(0);
		Engine.Frame();
		Init loader = Init.instance;
		List<Init.LoadProgress> steps = new List<Init.LoadProgress>();
		Assert.True(run(() => {
			if (!steps.Contains(loader.currentProgress)) steps.Add(loader.currentProgress);
			return Init.instance == null;
		}));
		return steps;
	}

	// J14: the host's client events reach a new and a returning player; the Easter base hears specialEventsLoaded.
	[Fact]
	public void ANewPlayerGetsAnAccountAfterThePuzzleAndTheClientEvents()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		server(14);
		Program.events(s);
		NotificationEventDispatcher.NewNotificationEvent += record;
		GameObject eggs = null;
		Action easterBase = () => {
			eggs = new GameObject("Eggs");
			eggs.SetActive(false);
			eggs.transform.SetParent(new GameObject("EasterBase").AddComponent<EnableBaseOnSpecialEvent>().transform);
		};
		Assert.Contains(Init.LoadProgress.AccountCreated, start(easterBase));
		Assert.Equal("3 1,4 2,5 -1", string.Join(",", queued));
		Assert.Equal("3 1 4 2 5 -1", string.Join(" ", ClientSideEvents.instance.registeredEvents.ConvertAll(e => e.eventType + " " + e.eventId)));
		ClientSideEventsBase.ClientSideEvent daily = ClientSideEvents.instance.registeredEvents[1];
		Assert.Equal((100, 5, (int)Gval.CHALLENGETYPE.HitEnemies), (daily.reward_koins, daily.reward_diamonds, daily.goalType));
		Assert.True(daily.timeToEnd(out _, out _, out _));
		Assert.Equal(ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE, Assert.Single(ClientSideEvents.instance.specialEvents).eventType);
		Assert.True(eggs.activeSelf);
		Assert.True(Network.LoadBalancerConnection.receivedSomething);
		int id = Settings.instance.currentUserID;
		Assert.True(id > 1);
		Assert.True(Network.NetworkClient.instance.connected);
		Assert.Null(PacketHandlerEscape.instance.solver);

		Assert.True(run(() => DatabaseEscape.instance.allJobsDone));
		DatabaseEscape.instance.OnApplicationQuit();
		Engine.Reset();
		start(easterBase);
		Assert.Equal(id, Settings.instance.currentUserID);
		Assert.True(run(() => eggs.activeSelf && queued.Count == 6));
		Assert.Equal(3, ClientSideEvents.instance.registeredEvents.Count);
	}

	[Fact]
	public void AGatewayOfAnotherVersionAsksForAnUpdate()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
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
