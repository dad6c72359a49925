// Stand-in for Lidgren.Network: a small replacement written for this project, not the original library.
using System;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
	/// <summary>
	/// Joins one server. Connecting runs in the background; its outcome arrives as a StatusChanged
	/// message (and a ConnectionRejected message, when enabled, carrying the server's reason).
	/// </summary>
	public class NetClient : NetBase
	{
		private NetConnection m_server;
		private NetConnectionStatus m_status = NetConnectionStatus.Disconnected;

		public NetClient(NetConfiguration config) : base(config) { }

		/// <summary>
		/// This stub's Start does nothing. Lidgren's Start opens the socket and starts its
		/// networking thread.
		/// </summary>
		public void Start() { }

		public NetConnectionStatus Status
		{
			get
			{
				NetConnection server = m_server;
				return server != null ? server.Status : m_status;
			}
		}

		public void Connect(IPEndPoint remoteEndpoint, byte[] hailData)
		{
			if (remoteEndpoint == null)
				throw new ArgumentNullException("remoteEndpoint");
			m_status = NetConnectionStatus.Connecting;
			TcpClient tcp = new TcpClient(remoteEndpoint.AddressFamily);
			tcp.BeginConnect(remoteEndpoint.Address, remoteEndpoint.Port, ar =>
			{
				try
				{
					tcp.EndConnect(ar);
					NetConnection conn = new NetConnection(this, tcp);
					NetBuffer connect = new NetBuffer();
					connect.Write(m_config.ApplicationIdentifier);
					foreach (byte b in hailData ?? new byte[0])
						connect.Write(b);
					conn.SendFrame(NetSystemType.Connect, connect.ToArray());
					m_server = conn;
					conn.StartReading();
				}
				catch (Exception e)
				{
					m_status = NetConnectionStatus.Disconnected;
					NotifyStatus(null, "Failed to connect: " + e.Message);
				}
			}, null);
		}

		public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type)
		{
			NetConnection sender;
			return Dequeue(intoBuffer, out type, out sender);
		}

		/// <summary>
		/// The channel is ignored in this stub, which sends over TCP. In Lidgren the channel
		/// chooses UDP delivery reliability and ordering.
		/// </summary>
		public void SendMessage(NetBuffer data, NetChannel channel)
		{
			NetConnection server = m_server;
			if (server == null || server.Status != NetConnectionStatus.Connected)
				throw new NetException("Not connected");
			server.SendFrame(NetSystemType.Data, data.ToArray());
		}

		internal override void HandleFrame(NetConnection conn, NetSystemType type, byte[] payload)
		{
			int pos = 0;
			switch (type)
			{
				case NetSystemType.ConnectResponse:
					conn.SetStatus(NetConnectionStatus.Connected);
					NotifyStatus(conn, "Connected");
					break;
				case NetSystemType.ConnectionRejected:
					{
						string reason = ReadString(payload, ref pos);
						Notify(NetMessageType.ConnectionRejected, StringBytes(reason), conn);
						conn.Closed(reason);
						break;
					}
				case NetSystemType.Data:
					Notify(NetMessageType.Data, payload, conn);
					break;
				case NetSystemType.Disconnect:
					conn.Closed(ReadString(payload, ref pos));
					break;
			}
		}

		internal override void HandleClosed(NetConnection conn)
		{
			conn.Closed("Connection closed");
		}
	}
}
