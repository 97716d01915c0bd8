using System;
using System.IO;
using Network;

/// <summary>
/// Handles the gateway's answers on the main thread. A new account: Login asks, the gateway answers
/// with a SHA-512 puzzle (Login), the solved counter goes back (Login) and the gateway answers with the
/// new user id, 0 when refused (SessionToken).
/// </summary>
public class PacketHandlerEscape
{
	public class GatewayServerInfo
	{
		public int version;
		public string host;
		public int port;
	}

	public static PacketHandlerEscape instance { get; set; }

	public DataUtils.AsyncPuzzleSolver solver;

	public void requestAccount()
	{
		NetworkClient.instance.send(PacketID.Login, new byte[0]);
	}

	public void handle(PacketID id, BinaryReader data)
	{
		if (id == PacketID.Login) {
			solver = new DataUtils.AsyncPuzzleSolver(data.ReadString(), data.ReadString(), data.ReadString(), data.ReadInt32());
			solver.Start();
		} else if (id == PacketID.SessionToken) {
			int userID = data.ReadInt32();
			if (userID != 0) {
				Settings.instance.currentUserID = userID;
				Settings.saveSettingsUserAsync();
				if (Init.instance != null) {
					Init.instance.loadDone(Init.LoadProgress.AccountCreated);
				}
			}
		}
	}

	public void Update()
	{
		if (solver != null && solver.IsDone) {
			NetworkClient.instance.send(PacketID.Login, BitConverter.GetBytes(solver.iters));
			solver = null;
		}
	}
}
