// Stand-in for Lidgren.Network: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Lidgren.Network
{
	/// <summary>
	/// Accepts clients on the configured port. With ConnectionApproval enabled, each joining client
	/// is handed to the application as a ConnectionApproval message (its hail data as payload); the
	/// connection is approved at the application's next ReadMessage unless it was disapproved.
	/// </summary>
	public class NetServer : NetBase
	{
		private TcpListener m_listener;
		private readonly List<NetConnection> m_connections = new List<NetConnection>();

		public NetServer(NetConfiguration config) : base(config) { }

		public void Start()
		{
			// This stub listens on TCP. Lidgren runs over UDP.
			m_listener = new TcpListener(IPAddress.Any, m_config.Port);
			m_listener.Start();
			AcceptNext();
		}

		private void AcceptNext()
		{
			m_listener.BeginAcceptTcpClient(ar =>
			{
				try
				{
					NetConnection conn = new NetConnection(this, m_listener.EndAcceptTcpClient(ar));
					conn.m_silent = true;
					conn.StartReading();
				}
				catch
				{
				}
				AcceptNext();
			}, null);
		}

		public bool ReadMessage(NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender)
		{
			List<NetConnection> approve = new List<NetConnection>();
			lock (m_connections)
				foreach (NetConnection c in m_connections)
					if (c.m_approvalPending && c.m_approvalDelivered)
						approve.Add(c);
			foreach (NetConnection c in approve)
				Approve(c);

			if (!Dequeue(intoBuffer, out type, out sender))
				return false;
			if (type == NetMessageType.ConnectionApproval)
				sender.m_approvalDelivered = true;
			return true;
		}

		/// <summary>
		/// The channel is ignored in this stub. In Lidgren it sets delivery reliability and
		/// ordering.
		/// </summary>
		public void SendMessage(NetBuffer data, NetConnection recipient, NetChannel channel)
		{
			if (recipient.Status != NetConnectionStatus.Connected)
				throw new NetException("Connection is not connected");
			recipient.SendFrame(NetSystemType.Data, data.ToArray());
		}

		private void Approve(NetConnection conn)
		{
			conn.m_approvalPending = false;
			conn.SetStatus(NetConnectionStatus.Connected);
			try
			{
				conn.SendFrame(NetSystemType.ConnectResponse, new byte[0]);
			}
			catch
			{
			}
			NotifyStatus(conn, "Connected");
		}

		internal override void HandleFrame(NetConnection conn, NetSystemType type, byte[] payload)
		{
			switch (type)
			{
				case NetSystemType.Connect:
					{
						int pos = 0;
						string app = ReadString(payload, ref pos);
						byte[] hail = new byte[payload.Length - pos];
						Array.Copy(payload, pos, hail, 0, hail.Length);
						string refusal = null;
						lock (m_connections)
						{
							if (app != m_config.ApplicationIdentifier)
								refusal = "Wrong application identifier!";
							else if (m_connections.Count >= m_config.MaximumConnections)
								refusal = "Server full";
							else
								m_connections.Add(conn);
						}
						if (refusal != null)
						{
							conn.SendFrame(NetSystemType.ConnectionRejected, StringBytes(refusal));
							conn.Closed(refusal);
							return;
						}
						conn.m_silent = false;
						if (IsMessageTypeEnabled(NetMessageType.ConnectionApproval))
						{
							conn.m_approvalPending = true;
							Notify(NetMessageType.ConnectionApproval, hail, conn);
						}
						else
							Approve(conn);
						break;
					}
				case NetSystemType.Data:
					if (conn.Status == NetConnectionStatus.Connected)
						Notify(NetMessageType.Data, payload, conn);
					break;
				case NetSystemType.Disconnect:
					{
						int pos = 0;
						conn.Closed(ReadString(payload, ref pos));
						break;
					}
			}
		}

		internal override void HandleClosed(NetConnection conn)
		{
			conn.Closed("Connection closed");
			lock (m_connections)
				m_connections.Remove(conn);
		}
	}
}
