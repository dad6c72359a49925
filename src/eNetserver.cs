using Lidgren.Network;

namespace Sputnik
{
    /// <summary>
    /// The network server that a script's SERVER object runs.
    /// </summary>
    public sealed class eNetserver : NetServer
    {
        public eNetserver(NetConfiguration config) : base(config)
        {
        }
    }
}
