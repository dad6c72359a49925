using System.Linq;
using System.Net;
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

        /// <summary>
        /// A socket accepted on a listening one: the same family, protocol and type.
        /// </summary>
        public SputnikSocket(SputnikSocket listener, Socket accepted)
        {
            AF = listener.AF;
            PT = listener.PT;
            ST = listener.ST;
            socket = accepted;
        }

        /// <summary>
        /// The address that text names: an IP address as written, else the host name's first
        /// address of the given family, or null when it has none.
        /// </summary>
        public static IPAddress AddressOf(string text, AddressFamily family)
        {
            IPAddress address;
            return IPAddress.TryParse(text, out address) ? address : Dns.GetHostAddresses(text).FirstOrDefault(a => a.AddressFamily == family);
        }
    }
}
