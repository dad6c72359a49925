namespace Sputnik
{
    /// <summary>
    /// The socket held by a SOCKET object value.
    /// </summary>
    public sealed class SVSocket
    {
        public SputnikSocket obj;

        public SVSocket(SputnikSocket obj) { this.obj = obj; }

        public static explicit operator SVSocket(SVObject o) { return new SVSocket((SputnikSocket)o.oVal); }
    }
}
