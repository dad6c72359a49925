// Stands in for Lidgren.Network: only the members that the interpreter's functions use.
namespace Lidgren.Network
{
    /// <summary>
    /// A connection to a remote peer.
    /// </summary>
    public sealed class NetConnection
    {
    }
}
