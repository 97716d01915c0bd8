/*
 * Starts Play Games authentication and records a successful sign-in in the user settings, so
 * alreadyRegistered can check for it on later runs.
 */
using GooglePlayGames;

/// <summary>
/// Sign-in with Google Play; alreadyRegistered is a saved user setting.
/// </summary>
public class GooglePlayLogin
{
	public bool authenticationCoroutineRunning;

	public void startAuthenticate()
	{
		// The flag is set before Authenticate and cleared in its callback whatever the result.
		// Startup_LinkGoogle polls it until the sign-in attempt ends.
		authenticationCoroutineRunning = true;
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if (success) {
				// Only success is saved. A failed sign-in leaves the stored setting as it was.
				Settings.setSettingUser(DatabaseEscape.KeyValueUser.gplayRegistered, "1");
				Settings.saveSettingsUserAsync();
			}
			authenticationCoroutineRunning = false;
		});
	}

	public bool alreadyRegistered()
	{
		return Settings.getSettingUser(DatabaseEscape.KeyValueUser.gplayRegistered) == "1";
	}

	public bool loggedIn()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}
}
