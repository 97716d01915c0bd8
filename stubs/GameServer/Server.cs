// Stands in for the game's server: the load balancer's gateway list and a gateway that creates accounts behind a SHA-512 puzzle
// and sends the client events its host gives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Packets: int32 payload length, int16 id, payload (BinaryWriter encoding). A client that connects to
	/// the gateway gets the client events first (ConfigList): int32 count, then per event its int32 fields in
	/// ClientEvent's order and its dates as int64 DateTime.ToBinary values.
	/// </summary>
	public class Server
	{
		// Numbers of Network.PacketID (src/Network/PacketID.cs), which stubs can't reference.
		const short Login = 3, SyncServerInfos = 8, SessionToken = 18, ConfigList = 21;
		const string constString = "escape";
		const int max = 100000;

		public int loadBalancerPort;
		int gatewayPort, gatewayVersion;
		TcpListener loadBalancer, gateway;
		List<TcpClient> clients = new List<TcpClient>();
		int lastUserID = 1000;

		// The fields of the game's ClientSideEventsBase.ClientSideEvent, which stubs can't reference.
		public class ClientEvent
		{
			public int eventType, eventId, eventDescId, reward_koins, reward_diamonds, reward_freeupgrades, globalType, goalType, goalTypeValue, dailyEventType;
			public DateTime startDate, endDate;
		}

		// The host fills it before Start.
		public List<ClientEvent> clientEvents = new List<ClientEvent>();

		// Listens on free ports of this machine, kept in the fields.
		public void Start(int gatewayVersion)
		{
			this.gatewayVersion = gatewayVersion;
			loadBalancer = listen(false);
			gateway = listen(true);
			loadBalancerPort = ((IPEndPoint)loadBalancer.LocalEndpoint).Port;
			gatewayPort = ((IPEndPoint)gateway.LocalEndpoint).Port;
		}

		public void Stop()
		{
			loadBalancer.Stop();
			gateway.Stop();
			lock (clients) {
				foreach (TcpClient c in clients) {
					c.Close();
				}
			}
		}

		TcpListener listen(bool isGateway)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread t = new Thread(() => {
				try {
					while (true) {
						TcpClient c = listener.AcceptTcpClient();
						lock (clients) {
							clients.Add(c);
						}
						Thread s = new Thread(() => serve(c, isGateway));
						s.IsBackground = true;
						s.Start();
					}
				} catch (Exception) { }
			});
			t.IsBackground = true;
			t.Start();
			return listener;
		}

		void serve(TcpClient c, bool isGateway)
		{
			string baseString = null;
			byte[] challenge = null;
			bool refused = false;
			try {
				using (c) {
					NetworkStream stream = c.GetStream();
					if (isGateway) {
						send(stream, ConfigList, events());
					}
					BinaryReader r = new BinaryReader(stream);
					while (true) {
						int length = r.ReadInt32();
						short id = r.ReadInt16();
						BinaryReader p = new BinaryReader(new MemoryStream(r.ReadBytes(length)));
						MemoryStream answer = new MemoryStream();
						BinaryWriter w = new BinaryWriter(answer);
						if (id == SyncServerInfos && !isGateway) {
							w.Write(1);
							w.Write(gatewayVersion);
							w.Write("127.0.0.1");
							w.Write(gatewayPort);
						} else if (id == Login && isGateway && length == 0) {
							// a new account: the client must find n with SHA-512(constString + baseString + n) == challenge
							baseString = Convert.ToBase64String(RandomNumberGenerator.GetBytes(12));
							challenge = hash(baseString, Random.Shared.Next(1, max + 1));
							w.Write(constString);
							w.Write(baseString);
							w.Write(Convert.ToBase64String(challenge));
							w.Write(max);
						} else if (id == Login && isGateway) {
							refused = challenge == null || !hash(baseString, p.ReadInt32()).SequenceEqual(challenge);
							challenge = null;
							id = SessionToken;
							w.Write(refused ? 0 : Interlocked.Increment(ref lastUserID));
						} else {
							continue;
						}
						send(stream, id, answer);
						if (refused) {
							return;
						}
					}
				}
			} catch (Exception) { }
		}

		MemoryStream events()
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(clientEvents.Count);
			foreach (ClientEvent e in clientEvents) {
				foreach (int v in new int[] { e.eventType, e.eventId, e.eventDescId, e.reward_koins, e.reward_diamonds, e.reward_freeupgrades, e.globalType, e.goalType, e.goalTypeValue, e.dailyEventType }) {
					w.Write(v);
				}
				w.Write(e.startDate.ToBinary());
				w.Write(e.endDate.ToBinary());
			}
			return m;
		}

		static byte[] hash(string baseString, int n)
		{
			return SHA512.HashData(Encoding.ASCII.GetBytes(constString + baseString + n));
		}

		static void send(Stream stream, short id, MemoryStream payload)
		{
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write((int)payload.Length);
			w.Write(id);
			w.Write(payload.ToArray());
			stream.Write(m.ToArray(), 0, (int)m.Length);
		}
	}
}
