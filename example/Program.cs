using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host: starts the server stand-in, then the game from scene 0 at about 60 frames a second,
// and prints the screen once the loader is done.
public static class Program
{
	public static void Main()
	{
		GameServer.Server server = new GameServer.Server();
		server.Start(14);
		Network.LoadBalancerConnection.port = server.loadBalancerPort;
		Scenes.register(true);
		SceneManager.LoadScene(0);
		Engine.Frame();
		while (Init.instance != null)
		{
			Engine.Frame();
			Thread.Sleep(16);
		}
		Engine.PrintScreen();
		Engine.Quit();
		server.Stop();
	}
}
