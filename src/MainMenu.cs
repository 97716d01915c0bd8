/*
 * Holds the menu scene's references and sets the static instance in Awake. It also provides the
 * startup coroutines, which wait on other systems by polling once per frame: the load balancer,
 * the sign-in flag and the database's startup flag. Startup_LoadDatabase is the step that reports
 * DatabaseLoaded back to Init.
 */
using UnityEngine;

/// <summary>
/// The main menu scene's controller.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static MainMenu instance;

	public GameObject darken;
	public Transform characterDisplayCamera;
	public MapPathController mapPathController;

	[System.NonSerialized]
	public bool isLoadingLevel;

	void Awake()
	{
		instance = this;
	}

	public void setDarkenEnabled(bool on)
	{
		darken.SetActive(on);
	}

	// Startup steps Init runs: the load balancer's gateways, a new account, Google linking.
	public System.Collections.IEnumerator Startup_CheckLoadBalancer(bool b)
	{
		Network.LoadBalancerConnection loadBalancer = new Network.LoadBalancerConnection();
		// Yields one frame at a time until the connection reports done.
		while (!loadBalancer.done())
		{
			yield return null;
		}
	}

	public System.Collections.IEnumerator Startup_CreateAccount()
	{
		// Uses the first gateway entry whose version is 14. An account is requested only when the
		// connect succeeds and the current user ID is 0 or 1.
		PacketHandlerEscape.GatewayServerInfo gw = DatabaseEscape.instance.listGateways.Find(g => g.version == 14);
		if (Network.NetworkClient.instance.connect(gw.host, gw.port)
			&& (Settings.instance.currentUserID == 0 || Settings.instance.currentUserID == 1))
		{
			PacketHandlerEscape.instance.requestAccount();
		}
		// yield break makes this an iterator that does all its work on its first step.
		yield break;
	}

	public System.Collections.IEnumerator Startup_LinkGoogle()
	{
		SocialMediaManager.instance.gplay.startAuthenticate();
		// Reads the flag that GooglePlayLogin clears in its authentication callback.
		while (SocialMediaManager.instance.gplay.authenticationCoroutineRunning)
		{
			yield return null;
		}
	}

	// The database's values, the device settings, the intro cartoon.
	public GameObject cartoon;	// off until it plays

	[System.NonSerialized]
	public int qualityLevel, antialiasing;

	public System.Collections.IEnumerator Startup_LoadDatabase(bool b)
	{
		while (!DatabaseEscape.instance.startupDone)
		{
			yield return null;
		}
		// Runs only once the database's startup is done. Settings and scores load before the
		// ChallengeUpdater is created and its checks run. The map shows the stored theme and level
		// before Init is told the database is loaded.
		Settings.instance.loadSettings();
		ScoreCounter.instance.loadValues();
		new ChallengeUpdater().init();
		// These calls read ChallengeUpdater.instance right after init, so init has to set it.
		ChallengeUpdater.instance.LEGACY_checkUpdateLevelUnlocksAndStarBasedOnPlayerLevel();
		ChallengeUpdater.instance.LEGACY_checkAllCharactersForProgressHasBeenUnlocked();
		ChallengeUpdater.instance.LEGACY_checkAllHelpersForProgressHasBeenUnlocked();
		ChallengeUpdater.instance.LEGACY_checkDefenceModeCatapultStatus();
		ProgressPanelsV2.instance.showThemeLevel(GlobalController.currentThemeIndexValue, GlobalController.currentLevelIndexValue);
		Init.instance.loadDone(Init.LoadProgress.DatabaseLoaded);
	}

	// There is no engine setting to apply them to: they are read back only.
	public void loadQualitySettings()
	{
		// TryParse writes 0 when the stored string is missing or not a number, so both fields fall
		// back to 0.
		int.TryParse(Settings.getSettingDevice(DatabaseEscape.KeyValueDevice.quality), out qualityLevel);
		int.TryParse(Settings.getSettingDevice(DatabaseEscape.KeyValueDevice.antialiasing), out antialiasing);
	}

	public void showCartoon(int index)
	{
		// The cartoon's Button, added in Scenes, hides it again on click.
		cartoon.SetActive(true);
	}
}
