/*
 * Opens a TCP connection to a gateway. A background thread reads framed packets into a locked
 * queue, and Update on the main thread hands each packet to PacketHandlerEscape, then runs the
 * handler's per-frame update. send writes a frame straight away on the caller's thread. connect, a
 * failed send, OnApplicationQuit and OnDestroy all go through the same teardown, which closes the
 * client and clears the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Network
{

/// <summary>
/// The connection to a gateway. Packets are an int32 payload length, the PacketID as int16 and the
/// payload; a background thread reads them and Update hands them to PacketHandlerEscape.
/// </summary>
public class NetworkClient : MonoBehaviour
{
	public static NetworkClient instance;

	public bool connected;

	private TcpClient client;
	private NetworkStream stream;
	private Queue<KeyValuePair<PacketID, BinaryReader>> received = new Queue<KeyValuePair<PacketID, BinaryReader>>();

	void Awake()
	{
		instance = this;
		// Awake also creates the packet handler, so Update has a handler to call as soon as the
		// component exists.
		PacketHandlerEscape.instance = new PacketHandlerEscape();
	}

	public bool connect(string host, int port)
	{
		// Any earlier connection is closed first. Its reader thread then ends once its next read
		// fails.
		OnApplicationQuit();
		client = new TcpClient();
		try {
			// Waits up to 3000 ms. A timeout leaves connected false, and an error thrown by the
			// wait is swallowed, so both cases return false.
			if (client.ConnectAsync(host, port).Wait(3000)) {
				stream = client.GetStream();
				connected = true;
				// The thread gets its own reference to the stream, so a later connect that
				// replaces the field does not change what this thread reads.
				NetworkStream s = stream;
				Thread thread = new Thread(() => receive(s));
				thread.IsBackground = true;
				thread.Start();
			}
		} catch (Exception) { }
		return connected;
	}

	void receive(NetworkStream s)
	{
		try {
			// Loops until a read throws, for example when the socket closes or the stream ends,
			// and then marks the client disconnected.
			while (true) {
				PacketID id;
				BinaryReader data = readPacket(s, out id);
				// The queue is locked because this thread enqueues while Update dequeues on the
				// main thread.
				lock (received) {
					received.Enqueue(new KeyValuePair<PacketID, BinaryReader>(id, data));
				}
			}
		} catch (Exception) { }
		connected = false;
	}

	public void send(PacketID id, byte[] data)
	{
		// A failed write closes the connection instead of throwing to the caller.
		try {
			writePacket(stream, id, data);
		} catch (Exception) {
			OnApplicationQuit();
		}
	}

	void Update()
	{
		if (PacketHandlerEscape.instance == null) {
			return;
		}
		lock (received) {
			// Every queued packet is handled in arrival order within one frame, while the lock is
			// held.
			while (received.Count > 0) {
				KeyValuePair<PacketID, BinaryReader> p = received.Dequeue();
				PacketHandlerEscape.instance.handle(p.Key, p.Value);
			}
		}
		PacketHandlerEscape.instance.Update();
	}

	public void OnApplicationQuit()
	{
		connected = false;
		if (client != null) {
			client.Close();
		}
		client = null;
		stream = null;
	}

	void OnDestroy()
	{
		OnApplicationQuit();
	}

	/// <summary>
	/// Builds the whole frame in memory and writes it in one call. BinaryWriter is little-endian,
	/// so the frame is a 4-byte payload length, a 2-byte packet ID, then the payload. Example: a
	/// 3-byte payload gives a 9-byte frame.
	/// </summary>
	public static void writePacket(Stream s, PacketID id, byte[] data)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		w.Write(data.Length);
		w.Write((short)id);
		w.Write(data);
		s.Write(m.ToArray(), 0, (int)m.Length);
	}

	/// <summary>
	/// Reads the same layout: the length, the ID, then length bytes copied into a new reader, so
	/// the handler reads only this packet's payload.
	/// </summary>
	public static BinaryReader readPacket(Stream s, out PacketID id)
	{
		BinaryReader r = new BinaryReader(s);
		int length = r.ReadInt32();
		id = (PacketID)r.ReadInt16();
		return new BinaryReader(new MemoryStream(r.ReadBytes(length)));
	}
}

}
