using System.Net.Sockets;

namespace Sputnik
{
    /// <summary>
    /// A script socket: the .NET socket and the address family, protocol and type it was made with.
    /// </summary>
    public sealed class SputnikSocket
    {
        public Socket socket;
        public AddressFamily AF;
        public ProtocolType PT;
        public SocketType ST;

        public SputnikSocket(AddressFamily AF, ProtocolType PT, SocketType ST)
        {
            this.AF = AF;
            this.PT = PT;
            this.ST = ST;
            socket = new Socket(AF, ST, PT);
        }
    }
}
