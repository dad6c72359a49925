// Stand-in for Lidgren.Network: a small replacement written for this project, not the original library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
	/// <summary>
	/// What server and client share: the configuration, the enabled message types and the queue of
	/// messages waiting for the application. Peers talk over TCP; each frame is one type byte
	/// (NetSystemType), the payload length (4 bytes, little-endian) and the payload.
	/// </summary>
	public abstract class NetBase
	{
		protected NetConfiguration m_config;
		private NetMessageType m_enabledTypes = NetMessageType.Data | NetMessageType.StatusChanged;
		private readonly Queue<IncomingMessage> m_incoming = new Queue<IncomingMessage>();

		private struct IncomingMessage
		{
			public NetMessageType Type;
			public byte[] Data;
			public NetConnection Sender;
		}

		protected NetBase(NetConfiguration config)
		{
			m_config = config;
		}

		public NetConfiguration Configuration { get { return m_config; } }

		public void SetMessageTypeEnabled(NetMessageType type, bool enabled)
		{
			lock (m_incoming)
				m_enabledTypes = enabled ? (m_enabledTypes | type) : (m_enabledTypes & ~type);
		}

		internal bool IsMessageTypeEnabled(NetMessageType type)
		{
			lock (m_incoming)
				return (m_enabledTypes & type) == type;
		}

		public NetBuffer CreateBuffer() { return new NetBuffer(); }

		public NetBuffer CreateMessage() { return new NetBuffer(); }

		/// <summary>
		/// Queues a message for the application, if its type is enabled.
		/// </summary>
		internal void Notify(NetMessageType type, byte[] data, NetConnection sender)
		{
			lock (m_incoming)
			{
				if ((m_enabledTypes & type) != type)
					return;
				m_incoming.Enqueue(new IncomingMessage { Type = type, Data = data, Sender = sender });
			}
		}

		internal void NotifyStatus(NetConnection sender, string reason)
		{
			NetBuffer text = new NetBuffer();
			text.Write(reason);
			Notify(NetMessageType.StatusChanged, text.ToArray(), sender);
		}

		/// <summary>
		/// Takes the oldest waiting message into the buffer; false when none is waiting.
		/// </summary>
		protected bool Dequeue(NetBuffer intoBuffer, out NetMessageType type, out NetConnection sender)
		{
			lock (m_incoming)
			{
				if (m_incoming.Count == 0)
				{
					type = NetMessageType.None;
					sender = null;
					return false;
				}
				IncomingMessage msg = m_incoming.Dequeue();
				intoBuffer.SetData(msg.Data);
				type = msg.Type;
				sender = msg.Sender;
				return true;
			}
		}

		internal abstract void HandleFrame(NetConnection conn, NetSystemType type, byte[] payload);

		internal abstract void HandleClosed(NetConnection conn);

		internal static string ReadString(byte[] data, ref int pos)
		{
			int length = 0, shift = 0;
			byte b;
			do
			{
				b = data[pos++];
				length |= (b & 0x7f) << shift;
				shift += 7;
			} while ((b & 0x80) != 0);
			string s = Encoding.UTF8.GetString(data, pos, length);
			pos += length;
			return s;
		}

		internal static byte[] StringBytes(string s)
		{
			NetBuffer buffer = new NetBuffer();
			buffer.Write(s);
			return buffer.ToArray();
		}
	}

	/// <summary>
	/// One connection between a server and a client, seen from either side.
	/// </summary>
	public sealed class NetConnection
	{
		private static long s_lastID;

		private readonly NetBase m_owner;
		private readonly TcpClient m_tcp;
		private readonly NetworkStream m_stream;
		private readonly object m_lock = new object();
		private NetConnectionStatus m_status = NetConnectionStatus.Connecting;

		public long uniqueID;
		public IPEndPoint RemoteEndPoint;

		// Server side: the connection asked to join and waits for the application's answer.
		internal bool m_approvalPending;
		internal bool m_approvalDelivered;
		// Closing is not told to the application (a link that never joined, or was refused).
		internal bool m_silent;

		internal NetConnection(NetBase owner, TcpClient tcp)
		{
			m_owner = owner;
			m_tcp = tcp;
			m_stream = tcp.GetStream();
			RemoteEndPoint = (IPEndPoint)tcp.Client.RemoteEndPoint;
			uniqueID = Interlocked.Increment(ref s_lastID);
		}

		public NetConnectionStatus Status
		{
			get { lock (m_lock) return m_status; }
		}

		internal void SetStatus(NetConnectionStatus status)
		{
			lock (m_lock) m_status = status;
		}

		/// <summary>
		/// Refuses a connection that waits for approval; the client is told the reason.
		/// </summary>
		public void Disapprove(string reason)
		{
			lock (m_lock)
			{
				if (!m_approvalPending)
					return;
				m_approvalPending = false;
				m_silent = true;
			}
			SendFrame(NetSystemType.ConnectionRejected, NetBase.StringBytes(reason));
			Close();
		}

		/// <summary>
		/// Tells the other side the reason and closes the connection after lingerSeconds.
		/// </summary>
		public void Disconnect(string reason, float lingerSeconds)
		{
			lock (m_lock)
			{
				if (m_status == NetConnectionStatus.Disconnected || m_status == NetConnectionStatus.Disconnecting)
					return;
				m_status = NetConnectionStatus.Disconnecting;
			}
			SendFrame(NetSystemType.Disconnect, NetBase.StringBytes(reason));
			if (lingerSeconds <= 0f)
			{
				Closed(reason);
				return;
			}
			Timer timer = null;
			timer = new Timer(_ => { Closed(reason); timer.Dispose(); }, null, (int)(lingerSeconds * 1000), Timeout.Infinite);
		}

		internal void SendFrame(NetSystemType type, byte[] payload)
		{
			byte[] frame = new byte[5 + payload.Length];
			frame[0] = (byte)type;
			BitConverter.GetBytes(payload.Length).CopyTo(frame, 1);
			payload.CopyTo(frame, 5);
			try
			{
				lock (m_stream)
					m_stream.Write(frame, 0, frame.Length);
			}
			catch (Exception e)
			{
				throw new NetException("Sending failed: " + e.Message);
			}
		}

		/// <summary>
		/// Reads frames without blocking a thread and hands them to the owner until the link
		/// closes.
		/// </summary>
		internal void StartReading()
		{
			byte[] head = new byte[5];
			ReadFull(head, 0, () =>
			{
				byte[] payload = new byte[BitConverter.ToInt32(head, 1)];
				ReadFull(payload, 0, () =>
				{
					m_owner.HandleFrame(this, (NetSystemType)head[0], payload);
					StartReading();
				});
			});
		}

		private void ReadFull(byte[] buffer, int done, Action whenFull)
		{
			if (done == buffer.Length)
			{
				whenFull();
				return;
			}
			try
			{
				m_stream.BeginRead(buffer, done, buffer.Length - done, ar =>
				{
					int n = 0;
					try { n = m_stream.EndRead(ar); } catch { }
					if (n <= 0)
						m_owner.HandleClosed(this);
					else
						ReadFull(buffer, done + n, whenFull);
				}, null);
			}
			catch
			{
				m_owner.HandleClosed(this);
			}
		}

		/// <summary>
		/// Marks the connection closed and tells the owner's application once; false if it was
		/// closed already.
		/// </summary>
		internal bool Closed(string reason)
		{
			bool silent;
			lock (m_lock)
			{
				if (m_status == NetConnectionStatus.Disconnected)
					return false;
				m_status = NetConnectionStatus.Disconnected;
				m_approvalPending = false;
				silent = m_silent;
			}
			Close();
			if (!silent)
				m_owner.NotifyStatus(this, reason);
			return true;
		}

		private void Close()
		{
			lock (m_lock) m_status = NetConnectionStatus.Disconnected;
			try { m_tcp.Close(); } catch { }
		}
	}
}
