#region Using Directives

using System;

#endregion

namespace Lidgren.Network
{
	/// <summary>
	/// Holds a message to be sent
	/// </summary>
	internal sealed class SUSystemMessage
	{
		/// <summary>
		/// Payload to send; Destination is the endpoint it is addressed to.
		/// </summary>
		public NetBuffer Data;
		public System.Net.IPEndPoint Destination;
		public NetSystemType Type;
		public bool UseBroadcast;
	}
}
