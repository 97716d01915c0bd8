using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Network
{

/// <summary>
/// Asks the load balancer for the gateway list on a background thread; done() hands it over on the
/// main thread.
/// </summary>
public class LoadBalancerConnection
{
	public static bool receivedSomething = false;

	// The load balancer's address: this machine unless the host sets another.
	public static string host = "127.0.0.1";
	public static int port = 19000;

	private Thread thread;
	private List<PacketHandlerEscape.GatewayServerInfo> gateways;

	public LoadBalancerConnection()
	{
		receivedSomething = false;
		thread = new Thread(ask);
		thread.IsBackground = true;
		thread.Start();
	}

	void ask()
	{
		try {
			using (TcpClient client = new TcpClient()) {
				if (!client.ConnectAsync(host, port).Wait(3000)) {
					return;
				}
				client.ReceiveTimeout = 3000;
				NetworkStream stream = client.GetStream();
				NetworkClient.writePacket(stream, PacketID.SyncServerInfos, new byte[0]);
				PacketID id;
				BinaryReader r = NetworkClient.readPacket(stream, out id);
				List<PacketHandlerEscape.GatewayServerInfo> list = new List<PacketHandlerEscape.GatewayServerInfo>();
				for (int i = r.ReadInt32(); i > 0; i--) {
					PacketHandlerEscape.GatewayServerInfo gw = new PacketHandlerEscape.GatewayServerInfo();
					gw.version = r.ReadInt32();
					gw.host = r.ReadString();
					gw.port = r.ReadInt32();
					list.Add(gw);
				}
				gateways = list;
			}
		} catch (Exception) { }
	}

	// True once the answer is in or asking failed (the thread ends within its socket timeouts).
	public bool done()
	{
		if (!thread.Join(0)) {
			return false;
		}
		if (gateways != null) {
			receivedSomething = true;
			DatabaseEscape.instance.listGateways = gateways;
		}
		return true;
	}
}

}
