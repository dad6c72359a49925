using Lidgren.Network;

namespace Sputnik
{
    // Reading the next network message of a server or client.
    public static class SSE
    {
        /// <summary>
        /// The next message waiting at the server, into the buffer; false when none is waiting.
        /// </summary>
        public static bool sse_server_receive(eNetserver server, NetBuffer buffer, out NetMessageType type, out NetConnection sender)
        {
            return server.ReadMessage(buffer, out type, out sender);
        }

        public static bool sse_client_receive(NetClient client, NetBuffer buffer, out NetMessageType type)
        {
            return client.ReadMessage(buffer, out type);
        }
    }
}
