using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// The scripts talk to loopback peers that each test serves itself.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// Lets the system pick a free loopback port, then releases it for a script to bind.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// The script may not be listening yet. This retries every 100 ms, about 30 seconds in all,
        /// before rethrowing.
        /// </summary>
        private static TcpClient ConnectWithRetry(int port)
        {
            for (int i = 0; ; i++)
            {
                try { return new TcpClient("127.0.0.1", port); }
                catch (SocketException) { if (i > 300) throw; Thread.Sleep(100); }
            }
        }

        /// <summary>
        /// Reads until the peer closes. A failed read after some data arrived keeps that data; the
        /// exception is rethrown only when nothing came.
        /// </summary>
        private static string ReadToEnd(TcpClient c)
        {
            MemoryStream all = new MemoryStream();
            try { c.GetStream().CopyTo(all); }
            catch (IOException) { if (all.Length == 0) throw; }
            return Encoding.ASCII.GetString(all.ToArray());
        }

        /// <summary>
        /// Keeps the output before the error plus "ERROR #NAME" and drops the detail. Output with
        /// no error comes back whole.
        /// </summary>
        private static string Err(string script)
        {
            string output = ScriptRunner.Run(script);
            int at = output.IndexOf("ERROR #");
            return at < 0 ? output : (output.Substring(0, at) + "ERROR " + output.Substring(at).Split(' ', '\n')[1]).Trim();
        }

        [Fact]
        public void TcpSocketServesAndConnectsOnLoopback()
        {
            string file = Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "file-data-123");
            int serverPort = FreePort();
            TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            int peerPort = ((IPEndPoint)peer.LocalEndpoint).Port;
            string got1 = null, got2 = null;
            // Follows the script's order: first a client of the script's listener, then the peer
            // the script connects to. Each side sends a few bytes and then expects the file the
            // script sends back.
            Task side = Task.Run(() =>
            {
                using (TcpClient c = ConnectWithRetry(serverPort))
                {
                    c.GetStream().Write(Encoding.ASCII.GetBytes("abc"), 0, 3);
                    got1 = ReadToEnd(c);
                }
                using (TcpClient c = peer.AcceptTcpClient())
                {
                    c.GetStream().Write(Encoding.ASCII.GetBytes("hello"), 0, 5);
                    got2 = ReadToEnd(c);
                }
            });
            try
            {
                string output = ScriptRunner.Run(
                    "$l = socketcreate(\"Stream\", \"ProtocolTcp\", \"AddressFamilyIPv4\");\n" +
                    "PRINT(listen($l, " + serverPort + "), \"|\");\n" +
                    "$c = SocketAccept($l);\n" +
                    "$r = socket.receive($c, 64);\n" +
                    "PRINT($r[0], \"|\", SocketHandle($c) > 0, \"|\", SocketSendFile($c, \"" + file + "\"), \"|\", socket.close($c, 2), socket.close($c), socket.close($l), \"\\n\");\n" +
                    "$s = socketcreate(\"Stream\", \"ProtocolTcp\", \"AddressFamilyIPv4\");\n" +
                    "PRINT(socketOpt($s, \"NoDelay\", 1), socketOpt($s, \"nodelay\"), \"|\", socketconnect($s, \"127.0.0.1\", " + peerPort + "), \"|\");\n" +
                    "$r = socket.receive($s);\n" +
                    "PRINT($r[0], \"|\", SocketSendFile($s, \"" + file + "\"), \"|\", socketShutdown($s, \"SHUTDOWN_SEND\"), socket.close($s), \"\\n\");\n" +
                    "$h = socketcreate(\"Stream\", \"ProtocolTcp\");\nPRINT(socketconnect($h, \"localhost\", " + peerPort + "));\n");
                Assert.True(side.Wait(30000));
                // First line: listen gives 1, 3 bytes are received, the handle is above 0, the
                // file is sent, and three closes give 1 each. Second line: setting NoDelay prints
                // 0 and reading it back as lower-case nodelay prints 1, then 5 bytes are received.
                // The last 1 is a connect from a socket made without an address family.
                Assert.Equal("1|3|1|1|111\n01|1|5|1|11\n1", output);
                Assert.Equal("file-data-123", got1);
                Assert.Equal("file-data-123", got2);
            }
            finally
            {
                peer.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void SocketStateSendAndSendToWithPeers()
        {
            TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Limits how long the side task waits for each datagram.
            udp.Client.ReceiveTimeout = 30000;
            string got = null, datagrams = "";
            Task side = Task.Run(() =>
            {
                using (TcpClient c = peer.AcceptTcpClient())
                {
                    c.GetStream().Write(Encoding.ASCII.GetBytes("hey"), 0, 3);
                    got = ReadToEnd(c);
                }
                IPEndPoint from = null;
                for (int i = 0; i < 2; i++)
                    datagrams += Encoding.ASCII.GetString(udp.Receive(ref from)) + ",";
            });
            try
            {
                // The While loops poll with sleep(10), at most 500 times, because data and the
                // close reach the socket only after the calls return.
                string output = ScriptRunner.Run(
                    "$s = socketcreate(\"Stream\", \"ProtocolTcp\", \"AddressFamilyIPv4\");\n" +
                    "PRINT(SocketIsBound($s), socket.connected($s), \"|\", socketconnect($s, \"127.0.0.1\", " + ((IPEndPoint)peer.LocalEndpoint).Port + "), \"|\");\n" +
                    "$w = 0; While (SocketAvailable($s) < 3 && $w < 500) { sleep(10); $w++; }\n" +
                    "PRINT(SocketIsBound($s), socket.connected($s), SocketAvailable($s), \"|\");\n" +
                    "$b = binarycreate(4, 66);\n" +
                    "PRINT(_socketsend($s, $b), _socketsend($s, $b, 2), _socketsend($s, $b, 3, \"NONE\"), _socketsend($s, $b, 9), \"|\");\n" +
                    "$r = socket.receive($s, 8);\n" +
                    "PRINT($r[0], SocketAvailable($s), socket.close($s, 1), \"|\");\n" +
                    "$w = 0; While (socket.connected($s) && $w < 500) { sleep(10); $w++; }\n" +
                    "$u = socketcreate(\"Datagram\", \"ProtocolUdp\", \"AddressFamilyIPv4\");\n" +
                    "$port = " + ((IPEndPoint)udp.Client.LocalEndPoint).Port + ";\n" +
                    "PRINT(socket.connected($s), \"|\", socket.sendTo($u, \"127.0.0.1\", $port, $b), socket.sendTo($u, \"127.0.0.1\", $port, $b, 2, \"None\"), SocketIsBound($u), \"|\", host_resolve(\"localhost\"));\n");
                Assert.True(side.Wait(30000));
                IPAddress[] local = Dns.GetHostAddresses("localhost");
                // _socketsend sends the whole 4-byte buffer, then 2, then 3, and 0 for a count of
                // 9 beyond the buffer. The peer therefore gets 4 + 2 + 3 = 9 B bytes (66). Receive
                // reports 3 bytes with 0 left available. host_resolve matches the last address the
                // system lists for localhost.
                Assert.Equal("00|1|113|4230|301|0|421|" + local[local.Length - 1], output);
                Assert.Equal("BBBBBBBBB", got);
                Assert.Equal("BBBB,BB,", datagrams);
            }
            finally
            {
                peer.Stop();
                udp.Close();
            }
        }

        [Fact]
        public void SocketFunctionsReportWrongArguments()
        {
            string sock = "$s = socketcreate(\"Stream\", \"ProtocolTcp\", \"AddressFamilyIPv4\");\n";
            Assert.Equal("ERROR #NONE", Err("socketcreate(\"Stream\", \"ProtocolTcp\", \"AddressFamilyNope\");"));
            Assert.Equal("ERROR #NONE", Err("socketcreate(\"Bogus\");"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err(sock + "socketconnect($s, 1);"));
            // An unresolvable name fails with NONE. A port nothing listens on, taken from
            // FreePort, fails with THROW.
            Assert.Equal("0\nERROR #NONE", Err(sock + "PRINT(socketconnect($s, \"no-address\", 80));"));
            Assert.Equal("0\nERROR #THROW", Err(sock + "PRINT(socketconnect($s, \"127.0.0.1\", " + FreePort() + "));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(listen(5, 80));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(SocketAccept(\"x\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err(sock + "PRINT(SocketSendFile($s, \"no-such-file.txt\"));"));
            Assert.Equal("0\nERROR #NONE", Err(sock + "PRINT(socketShutdown($s, \"sideways\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(socket.close(3));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err(sock + "socketOpt($s);"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(socket.connected(5));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(SocketAvailable(\"x\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(SocketIsBound(1));"));
            Assert.Equal("0\nERROR #NONE", Err(sock + "PRINT(socket.sendTo($s, \"no-address\", 80, binarycreate(2)));"));
            Assert.Equal("0\nERROR #NONE", Err(sock + "PRINT(socket.sendTo($s, \"127.0.0.1\", 80, binarycreate(2), 1, \"none\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err(sock + "PRINT(socket.sendTo($s, \"127.0.0.1\", 80, \"text\"));"));
            Assert.Equal("0\nERROR #NONE", Err(sock + "PRINT(_socketsend($s, binarycreate(2), 1, \"sideways\"));"));
            Assert.Equal("0\nERROR #THROW", Err(sock + "PRINT(_socketsend($s, binarycreate(2)));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("_socketsend(1);"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("host_resolve();"));
        }

        [Fact]
        public void HttpGetAndFileExistsAgainstLocalServer()
        {
            int port = FreePort();
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // Serves /page.txt with 200 and anything else with 404, and writes no body for HEAD.
            // GetContext throws once Stop is called, which ends the loop.
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = http.GetContext(); } catch { return; }
                    bool found = ctx.Request.Url.AbsolutePath == "/page.txt";
                    ctx.Response.StatusCode = found ? 200 : 404;
                    byte[] body = Encoding.ASCII.GetBytes(found ? "line one\nline two" : "not found");
                    if (ctx.Request.HttpMethod != "HEAD")
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                string url = "http://127.0.0.1:" + port + "/";
                // A 404 and an invalid URL both give an empty string. http-file-exists gives 1 for
                // the 200 page and 0 for the 404.
                Assert.Equal("line one\nline two|||10", ScriptRunner.Run(
                    "PRINT(HTTPGetString(\"" + url + "page.txt\"), \"|\", HTTPGetString(\"" + url + "missing.txt\"), \"|\", HTTPGetString(\"not a url\"), \"|\");\n" +
                    "PRINT(http-file-exists(\"" + url + "page.txt\"), http-file-exists(\"" + url + "missing.txt\"));\n"));
                Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("HTTPGetString();"));
                Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("http-file-exists(1, 2);"));
            }
            finally
            {
                http.Stop();
            }
        }

        [Fact]
        public void PingOfLoopback()
        {
            // Any loopback time of 0 or more passes, and an empty host gives 0.
            Assert.Equal("10", ScriptRunner.Run("PRINT(Ping(\"127.0.0.1\") >= 0, Ping(\"\"));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("Ping();"));
        }

        [Fact]
        public void ServerAndClientProgramsTalkOverLoopback()
        {
            int port = FreePort();
            // The iteration cap ends the loop even if an expected message never comes. WANT, PEER
            // and SHOW are replaced for each program.
            string receive = "$n = 0; $i = 0;\n" +
                "While ($n < WANT && $i < 2000000) {\n" +
                "\t$i += 1;\n" +
                "\t$m = __network_receive(PEER);\n" +
                "\tIf ($m != 0) { $n += 1; PRINT(SHOW); }\n" +
                "}\n";
            Task<string> server = Task.Run(() => ScriptRunner.Run(
                "$srv = SSListen(" + port + ", 4, \"TestApp\");\n" +
                receive.Replace("WANT", "3").Replace("PEER", "$srv").Replace("SHOW",
                    "$m[0], \" \", $m[2] > 0, \" \", $m[3], \" \", __network_client_status($srv, $m[1]), \"\\n\"")));
            // Returns once the server script accepts connections, so the clients below do not race
            // its start.
            ConnectWithRetry(port).Close();
            string client = "$c = ssconnect(\"127.0.0.1\", " + port + ", \"hello\", NAME);\n" +
                receive.Replace("PEER", "$c").Replace("SHOW", "$m[0], \" \", __network_client_status($c), \"\\n\"");
            // A client naming another application gets 256, then 4 with status 0. One naming
            // TestApp gets 4 with status 2. The server sees three messages from both clients
            // together.
            Assert.Equal("256 0\n4 0\n", ScriptRunner.Run(client.Replace("NAME", "\"Other\"").Replace("WANT", "2")));
            Assert.Equal("4 2\n", ScriptRunner.Run(client.Replace("NAME", "\"TestApp\"").Replace("WANT", "1")));
            Assert.True(server.Wait(60000));
            Assert.Equal("128 1 127.0.0.1 1\n4 1 127.0.0.1 2\n4 1 127.0.0.1 0\n", server.Result);
        }

        [Fact]
        public void ServerAndClientProgramsExchangeDataBothWays()
        {
            int port = FreePort();
            // Unlike the loop above, this one sleeps 10 ms after each empty receive and is capped
            // at 3000 rounds.
            string loop = "$n = 0; $i = 0;\n" +
                "While ($n < WANT && $i < 3000) {\n" +
                "\t$i += 1; $m = __network_receive(PEER);\n" +
                "\tIf ($m == 0) { sleep(10); } Else { $n += 1; PRINT($m[0], STATUS); BODY PRINT(\"\\n\"); }\n" +
                "}\n";
            // A hail of nope is answered by calling 50406 with "not you", which the first client
            // reads after 256. For message 1 the server reads fields of several widths, replies
            // with 6 times the next INT32 and ok, and drops the client with bye.
            Task<string> server = Task.Run(() => ScriptRunner.Run(
                "$srv = SSListen(" + port + ", 4, \"App\");\n" +
                loop.Replace("WANT", "5").Replace("PEER", "$srv").Replace("STATUS", "\" \", __network_client_status($srv, $m[1])").Replace("BODY",
                    "If ($m[0] == 128) { $h = substr(ssread($srv, \"ASCII\"), 1); PRINT(\" \", $h); If ($h == \"nope\") PRINT(\" \", call(\"50406\", $m[1], \"not you\")); }\n" +
                    "\tIf ($m[0] == 1) {\n" +
                    "\t\tPRINT(\" \", ssread($srv, \"INT32\"), ssread($srv, \"INT8\"), \" \", ssread($srv, \"INT64\"), \" \", BinaryLen(ssread($srv, \"UINT8\")));\n" +
                    "\t\t$b = SS.sendBufferCreate($srv);\n" +
                    "\t\tPRINT(\" \", call(\"50152\", $b, \"39624\", ssread($srv, \"INT32\") * 6), call(\"50152\", $b, \"50192\", \"ok\"), netSend($srv, $b, $m[1]), ss_drop($srv, $m[1], \"bye\"));\n" +
                    "\t}\n")));
            ConnectWithRetry(port).Close();
            string client = "$c = ssconnect(\"127.0.0.1\", " + port + ", HAIL, \"App\");\n" +
                loop.Replace("PEER", "$c").Replace("STATUS", "($m[0] == 4 ? \" \" . __network_client_status($c) : \"\")").Replace("BODY",
                    "If ($m[0] == 4 && __network_client_status($c) == 2) { $b = SS.sendBufferCreate($c); PRINT(\" \", call(\"50152\", $b, \"39624\", 7), call(\"50152\", $b, \"50189\", binarycreate(3, 65)), netSend($c, $b)); }\n" +
                    "\tIf ($m[0] == 1) PRINT(\" \", ssread($c, \"INT32\"), \" \", substr(ssread($c, \"ASCII\"), 5));\n" +
                    "\tIf ($m[0] == 256 || ($m[0] == 4 && __network_client_status($c) == 0)) PRINT(\" \", substr(ssread($c, \"ASCII\"), 1));\n");
            Assert.Equal("256 not you\n", ScriptRunner.Run(client.Replace("HAIL", "\"nope\"").Replace("WANT", "1")));
            // The client sends once status turns 2. The 42 it reads is 6 times the last INT32 the
            // server read, and bye arrives with the final 4 and status 0.
            Assert.Equal("4 2 111\n1 42 ok\n4 0 bye\n", ScriptRunner.Run(client.Replace("HAIL", "\"hello\"").Replace("WANT", "3")));
            Assert.True(server.Wait(60000));
            Assert.Equal("128 1 nope 1\n128 1 hello\n4 2\n1 2 77 12884901895 11 1111\n4 0\n", server.Result);
        }

        [Fact]
        public void MessagingFunctionsReportWrongArguments()
        {
            int port = FreePort();
            // Holds the port on all interfaces, so SSListen on it returns 0 instead of stopping
            // the script.
            TcpListener busy = new TcpListener(IPAddress.Any, port);
            busy.Start();
            try
            {
                Assert.Equal("0|0", ScriptRunner.Run("PRINT(SSListen(" + port + "), \"|\", ssconnect(\"no-address\", 1, \"x\"));"));
            }
            finally
            {
                busy.Stop();
            }
            string client = "$c = ssconnect(\"127.0.0.1\", " + FreePort() + ", \"x\");\n";
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("SSListen();"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("ssconnect(1, 2);"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(netSend(5));"));
            Assert.Equal("0\nERROR #FUNCTION_WRONG_PARAM_COUNT", Err(client + "PRINT(netSend($c));"));
            Assert.Equal("0\nERROR #FUNCTION_WRONG_PARAM_TYPE", Err(client + "PRINT(netSend($c, 1));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(__network_receive(1));"));
            Assert.Equal("0\nERROR #FUNCTION_WRONG_PARAM_COUNT", Err("$s = SSListen(" + FreePort() + ", 1, \"a\");\nPRINT(__network_client_status($s));"));
            Assert.Equal("0\nERROR #FUNCTION_WRONG_PARAM_COUNT", Err(client + "PRINT(__network_client_status($c, 1));"));
            string server = "$s = SSListen(" + FreePort() + ", 1, \"a\");\n";
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(SS.sendBufferCreate(5));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("SS.sendBufferCreate();"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_TYPE", Err(server + "call(\"50152\", SS.sendBufferCreate($s), \"nosuch\", 1);"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_TYPE", Err("call(\"50152\", 5, \"39624\", 1);"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(call(\"50406\", 5, \"x\"));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_TYPE", Err(server + "ss_drop($s, 5, \"x\");"));
            Assert.Equal("ERROR #OBJECT_NULL", Err("ss_drop(1, 2, 3);"));
            // Reads with no pending message give three zeros and an empty string, and the unknown
            // type FOO does not stop the script. Only a first argument that is not a server does.
            Assert.Equal("[000]0\nERROR #OBJECT_NULL", Err(server + "PRINT(\"[\", ssread($s, \"INT32\"), ssread($s, \"ASCII\"), ssread($s, \"FOO\"), ssread($s, \"INT8\"), \"]\");\nPRINT(ssread(1, \"ASCII\"));"));
        }

        [Fact]
        public void MySqlFunctionsReportWrongArguments()
        {
            // A failed connection returns 0 instead of stopping the script.
            Assert.Equal("0", ScriptRunner.Run("PRINT(MySQLConnect(\"127.0.0.1\", \"nobody\", \"wrong\"));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("MySQLConnect(\"127.0.0.1\");"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(mysql-fill(1, \"SELECT 1\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(MySQLFetch(1));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(MySQLFields(\"x\"));"));
            Assert.Equal("0\nERROR #OBJECT_NULL", Err("PRINT(mysql.close(1));"));
            Assert.Equal("ERROR #FUNCTION_WRONG_PARAM_COUNT", Err("MySQLFields();"));
        }
    }
}
