using System;
using System.Net;

namespace Lidgren.Network
{
	/// <summary>
	/// Contains data about a host sending a discovery request
	/// </summary>
	public sealed class NetDiscoveryRequestEventArgs : EventArgs
	{
		private IPEndPoint m_endPoint;
		private NetBuffer m_response;
		private bool m_sendResponse;

		/// <summary>
		/// Constructor.
		/// </summary>
		public NetDiscoveryRequestEventArgs(IPEndPoint endpoint, NetBuffer response)
		{
			// A response is sent by default; handlers opt out through SendResponse.
			m_endPoint = endpoint;
			m_sendResponse = true;
			m_response = response;
		}

		/// <summary>
		/// Gets the endpoint (ip and port) of the sender
		/// </summary>
		public IPEndPoint Endpoint
		{
			get { return m_endPoint; }
			set { m_endPoint = value; }
		}

		/// <summary>
		/// Buffer containing optional response data
		/// </summary>
		public NetBuffer Response
		{
			// A handler may swap or fill this buffer to change the reply that is sent back to the
			// requester.
			get { return m_response; }
			set { m_response = value; }
		}

		/// <summary>
		/// By default, the library will send a response to this message. Set this property to false to supress this feature.
		/// </summary>
		public bool SendResponse
		{
			get { return m_sendResponse; }
			set { m_sendResponse = value; }
		}
	}
}
