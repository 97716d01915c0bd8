// Stands in for the Google Play Games sign-in plugin: nobody is ever signed in.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance = new PlayGamesPlatform();

		public void Authenticate(Action<bool> callback)
		{
			callback(false);
		}

		public bool IsAuthenticated()
		{
			return false;
		}
	}
}
