/*
 * Boots the game the way the host does, from scene 0 through the loader, checks what the first
 * start sets up, then starts it a second time and checks that saved currencies and settings
 * survive. Each test calls Engine.Reset and points Engine.DataPath at a new temporary folder so
 * saved data starts empty. The first test restarts with a simulated quit and a fresh start; the
 * second restarts through an ApplicationReloader placed in the running game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game started the way the host starts it, from scene 0 with the example's scenes, offline.
public class StartTests
{
	/// <summary>
	/// Advances one engine frame per pass, for at most 5000 passes with a 1 ms sleep each, and
	/// returns the condition's final value, so a condition still false after the cap fails the
	/// caller's Assert.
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

	// Starts from scene 0 and runs until the loader is gone; returns the bar values seen.
	static List<float> start(out Init init)
	{
		Network.LoadBalancerConnection.receivedSomething = false;	// a static other tests leave set
		Scenes.register(false);
		SceneManager.LoadScene(0);
		Engine.Frame();
		Init loader = init = Init.instance;
		List<float> bar = new List<float>();
		// The loader is held in a local because Init.instance becomes null when the loader is
		// gone; each distinct rounded bar value is recorded once, in order.
		Assert.True(run(() => {
			float v = (float)Math.Round(loader.slider != null ? loader.slider.value : loader.sliderValue, 2);
			if (bar.Count == 0 || bar[bar.Count - 1] != v) bar.Add(v);
			return Init.instance == null;
		}));
		return bar;
	}

	static void saveCurrencies()
	{
		ScoreCounter.instance.playerCoins = 250f;
		ScoreCounter.instance.playerDiamonds = 12f;
		ScoreCounter.instance.playerEnergy = 42.5f;
		Settings.saveSettingsUserAsync();
	}

	static void assertHud(string coins, string diamonds, string energy)
	{
		Assert.Equal(coins, ProgressPanelsV2.instance.coinText.text);
		Assert.Equal(diamonds, ProgressPanelsV2.instance.diamondText.text);
		Assert.Equal(energy, ProgressPanelsV2.instance.energyText.text);
	}

	[Fact]
	public void TheGameStartsFromSceneZero()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		Init init;
		List<float> bar = start(out init);
		Assert.Equal("Close", Loc.getString(Loc.ID.button_close));
		// Earlier, smaller values are filtered out, so only the steps from 0.3 up to full are
		// checked.
		Assert.Equal(new List<float> { 0.3f, 0.5f, 0.7f, 0.8f, 1f }, bar.FindAll(v => v >= 0.3f));
		Assert.Equal("init", SceneManager.GetActiveScene().name);
		assertHud("0", "0", "100");
		Assert.Equal("1", Settings.getSettingDevice(DatabaseEscape.KeyValueDevice.quality));
		Assert.Equal(1, MainMenu.instance.qualityLevel);
		Assert.Equal("1", Settings.getSettingUser(DatabaseEscape.KeyValueUser.cartoonWatched));
		Assert.True(MainMenu.instance.cartoon.activeSelf);
		Engine.Click(MainMenu.instance.cartoon);	// a click closes it
		Assert.False(MainMenu.instance.cartoon.activeSelf);
		// Unity's overloaded == reports the destroyed loader as null.
		Assert.True(init == null);
		Assert.DoesNotContain("LoaderCanvas", Engine.Screen());

		saveCurrencies();
		// Waits for the asynchronous save before quitting, so the next start reads the saved
		// values.
		Assert.True(run(() => DatabaseEscape.instance.allJobsDone));
		DatabaseEscape.instance.OnApplicationQuit();
		Engine.Reset();
		start(out init);
		Assert.Equal("1", DatabaseEscape.instance.settingsDevice[DatabaseEscape.KeyValueDevice.quality]);
		Assert.Equal("0", DatabaseEscape.instance.settingsDevice[DatabaseEscape.KeyValueDevice.antialiasing]);
		// The stored energy 42.5 is expected to show as "42".
		assertHud("250", "12", "42");
		Assert.False(MainMenu.instance.cartoon.activeSelf);
	}

	[Fact]
	public void TheReloaderStartsTheGameAgainWithTheSavedData()
	{
		Engine.Reset();
		Engine.DataPath = Directory.CreateTempSubdirectory().FullName;
		Init init;
		start(out init);
		MainMenu firstMenu = MainMenu.instance;
		saveCurrencies();
		new GameObject("Reloader").AddComponent<ApplicationReloader>();
		// The reloader first brings the loader back, and by then the previous menu and HUD are
		// destroyed.
		Assert.True(run(() => Init.instance != null));
		Assert.True(firstMenu == null && ProgressPanelsV2.instance == null);
		Assert.True(run(() => Init.instance == null && ApplicationReloader.instance == null));
		Assert.True(MainMenu.instance != null && MainMenu.instance != firstMenu);
		assertHud("250", "12", "42");
		Assert.False(MainMenu.instance.cartoon.activeSelf);
	}
}
