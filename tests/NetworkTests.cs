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

	// the server stops and the static flag goes back to its default for the tests that follow
	public void Dispose()
	{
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

	// Starts from scene 0 with the network feature on; returns the loader's steps.
	static List<Init.LoadProgress> start()
	{
		Scenes.register(true);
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

	[Fact]
	public void ANewPlayerGetsAnAccountAfterThePuzzle()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		server(14);
		Assert.Contains(Init.LoadProgress.AccountCreated, start());
		Assert.True(Network.LoadBalancerConnection.receivedSomething);
		int id = Settings.instance.currentUserID;
		Assert.True(id > 1);
		Assert.True(Network.NetworkClient.instance.connected);
		Assert.Null(PacketHandlerEscape.instance.solver);

		Assert.True(run(() => DatabaseEscape.instance.allJobsDone));
		DatabaseEscape.instance.OnApplicationQuit();
		Engine.Reset();
		start();
		Assert.Equal(id, Settings.instance.currentUserID);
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
