// Stand-in for Lidgren.Network: a small replacement written for this project, not the original library.
namespace Lidgren.Network
{
	/// <summary>
	/// Kind of a message handed to the application; each kind can be enabled or disabled per peer.
	/// </summary>
	[System.Flags]
	public enum NetMessageType
	{
		None = 0,
		Data = 1 << 0,
		StatusChanged = 1 << 2,
		ConnectionApproval = 1 << 7,
		ConnectionRejected = 1 << 8,
	}

	/// <summary>
	/// Delivery channel of a message; the stand-in carries every message reliably and in order.
	/// </summary>
	public enum NetChannel
	{
		Unreliable = 0,
		ReliableUnordered = 1,
		ReliableInOrder1 = 2,
	}

	public enum NetConnectionStatus
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3,
	}

	/// <summary>
	/// Kind of a library message on the wire (the first byte of each frame).
	/// </summary>
	public enum NetSystemType : byte
	{
		Data = 0,
		Connect = 1,
		ConnectResponse = 2,
		ConnectionRejected = 3,
		Disconnect = 4,
	}

	public sealed class NetException : System.Exception
	{
		public NetException(string message) : base(message) { }
	}

	/// <summary>
	/// Settings of a peer. Peers only talk to peers with the same application identifier.
	/// </summary>
	public sealed class NetConfiguration
	{
		public string ApplicationIdentifier;
		public int MaximumConnections = 32;
		public int Port;

		public NetConfiguration(string applicationIdentifier)
		{
			ApplicationIdentifier = applicationIdentifier;
		}
	}
}
