using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host: starts the server stand-in, then the game from scene 0 at about 60 frames a second,
// and prints the screen once the loader is done.
public static class Program
{
	// A starter pack, a daily event with its goal and rewards, the free-upgrade offer (its feed entry
	// carries event id -1) and an Easter special event, all running now.
	public static void events(GameServer.Server server)
	{
		System.DateTime now = System.DateTime.Now;
		server.clientEvents.Add(new GameServer.Server.ClientEvent { eventType = (int)Gval.CLIENTSIDEEVENTS.STARTER_PACK, eventId = 1, eventDescId = (int)Loc.ID.ui_starter_pack, reward_koins = 500, reward_diamonds = 20, startDate = now.AddDays(-1), endDate = now.AddDays(3) });
		server.clientEvents.Add(new GameServer.Server.ClientEvent { eventType = (int)Gval.CLIENTSIDEEVENTS.DAILY_CLIENT_EVENT, eventId = 2, eventDescId = (int)Loc.ID.goal_hitEnemies, reward_koins = 100, reward_diamonds = 5, goalType = (int)Gval.CHALLENGETYPE.HitEnemies, goalTypeValue = 3, dailyEventType = (int)Gval.DAILYEVENTTYPES.DET_MINIHUNTERS, startDate = now.AddHours(-1), endDate = now.AddHours(23) });
		server.clientEvents.Add(new GameServer.Server.ClientEvent { eventType = (int)Gval.CLIENTSIDEEVENTS.FREE_UPGRADE, eventId = -1, eventDescId = (int)Loc.ID.ui_free_upgrade, reward_freeupgrades = 1, startDate = now.AddHours(-1), endDate = now.AddDays(1) });
		server.clientEvents.Add(new GameServer.Server.ClientEvent { eventType = ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE, eventId = 3, startDate = now.AddDays(-2), endDate = now.AddDays(5) });
	}

	// The store's products, the ones InAppPurchase.skus names (diamonds 614-619, packs 3, 7 and 8), each with its price.
	public static void store()
	{
		string[] skus = { "614", "615", "616", "617", "618", "619", "3", "7", "8" }, prices = { "0.99€", "4.99€", "9.99€", "19.99€", "49.99€", "99.99€", "2.99€", "4.99€", "9.99€" };
		Prime31.GoogleIAB.products.Clear();
		for (int i = 0; i < skus.Length; i++)
			Prime31.GoogleIAB.products.Add(new Prime31.GoogleSkuInfo { productId = skus[i], price = prices[i] });
	}

	public static void Main()
	{
		GameServer.Server server = new GameServer.Server();
		events(server);
		store();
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
