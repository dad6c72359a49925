namespace Sputnik
{
    public static class SputnikOPeration
    {
        /// <summary>
        /// Starts a server on the port for at most maxConnections clients of the named application.
        /// </summary>
        public static SputnikServer InitiateServer(int port, int maxConnections, string name)
        {
            return new SputnikServer(port, maxConnections, name);
        }
    }
}
