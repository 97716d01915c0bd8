/*
 * Tears the running game down over several frames and reloads the first scene, surviving the
 * reload itself through DontDestroyOnLoad. It waits while Init.instance exists, stops networking
 * and global systems, then destroys menus, clears singletons and loads scene 0. It destroys itself
 * five frames later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Supersonic;

public class ApplicationReloader : MonoBehaviour
{
	public static ApplicationReloader instance = null;
	int frames;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		instance = this;
	}

	void Update ()
	{

		if (frames == 0 && Init.instance != null)
			return;
			
		frames++;

		if (frames == 1) {
			Network.NetworkClient.instance.OnApplicationQuit ();
			GlobalController.instance.gameObject.SetActive (false);
		}
		if (frames == 2) {
			Destroy (MainMenu.instance.gameObject);
			Destroy (foxGuide.instance);
		}

		if (frames == 3) {
			if (DatabaseEscape.instance.allJobsDone == false) {
				// Frame 3 repeats, pumping the database by hand, until its pending jobs finish.
				frames--;
				DatabaseEscape.instance.Update ();
				return;
			}
			GGval.audioObjects.Clear ();
			Destroy (GlobalController.instance.gameObject);

			DatabaseEscape.instance.OnApplicationQuit ();


			Loc.instance = null;
			PacketHandlerEscape.instance = null;
			ProgressPanelsV2.instance = null;
			ScoreCounter.instance.clearInstance ();
			ResLoad.instance.clearInstance ();

			GlobalController.instance = null;

		}

		if (frames == 4) {
			SceneManager.LoadScene (0, LoadSceneMode.Single);

		}
		if (frames == 9) {
			Destroy (gameObject);
			instance = null;
		}
	}

}
