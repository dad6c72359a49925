namespace Sputnik
{
    // Helpers of the socket, client and MySQL functions.
    public static class COREFuncs
    {
        public static SputnikSocket GetSocket(SVObject obj) { return (SputnikSocket)obj.oVal; }
        public static MySQLObj GetMySQL(SVObject obj) { return (MySQLObj)obj.oVal; }
        public static void CloseMySQL(MySQLObj obj) { obj.Dispose(); }
        public static SputnikValue CreateSV(int value) { return new SputnikValue(value); }
        public static SputnikValue CreateSV(object value, SVObjType type) { return new SputnikValue(value, type); }

        /// <summary>
        /// A started client of the named application, to join the server at ip:port.
        /// </summary>
        public static SputnikClient SSConnect(int port, string ip, string name) { return new SputnikClient(port, ip, name); }
    }
}
