/*
 * Implements the script function SSListen, which starts a network server on a given port and
 * returns it to the script as a SERVER object. It takes an optional connection limit (default 32)
 * and an optional application name (default "Sputnik"). SputnikServer holds the server's settings,
 * the started Lidgren-based server and the buffers and message state that other server functions
 * share. Any failure while reading the arguments or starting the server gives 0 instead.
 */
#region

using System.Collections.Generic;
using Lidgren.Network;

#endregion

namespace Sputnik
{
    public sealed class cfSSListen : COREFunction
    {
        public cfSSListen() { }
        public override string Name => "SSListen";
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            // Only 1, 2 or 3 arguments are accepted. Each extra argument overrides one default, in
            // the order limit, then name.
            if ((Params.Count != 1) && (Params.Count != 2) && (Params.Count != 3))
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    CV.ShowName(this, "SSListen() requires between 1 and 3 arguments"));
                return;
            }
            try
            {
                int PORT = SputnikValue.getInt(SputnikValue.Deref(Params[0], paramStack));
                string name = "Sputnik";
                int maxconnect = 32;
                if (Params.Count > 1)
                    maxconnect = SputnikValue.getInt(SputnikValue.Deref(Params[1], paramStack));
                if (Params.Count > 2)
                    name = SputnikValue.GetString(SputnikValue.Deref(Params[2], paramStack));
                // The object is tagged as SERVER so that later type checks can recognise it.
                RS.sv.SetValueOBJECT(
                    SputnikOPeration.InitiateServer(PORT, maxconnect, name), SVObjType.SERVER);
            }
            catch
            {
                SputnikValue.int2sv(RS.sv, 0);
            }
        }
    }

    /// <summary>
    /// Keeps one listening server and the state that goes with it: reusable buffers, the type of
    /// the last message and the connection it came from.
    /// </summary>
    public sealed class SputnikServer
    {
        public int PORT, MAXCONNECT;
        public string NAME;
        public NetBuffer sendBuffer, msgBuffer;
        public eNetserver netServer;
        public NetMessageType msgType;
        public NetConnection msgSender;

        /// <summary>
        /// Configures and starts the server at once, so a new instance is already listening. The
        /// name is used as the configuration's application identifier. A bind failure throws out of
        /// the constructor, which SSListen's catch turns into 0.
        /// </summary>
        public SputnikServer(int PORT, int MAXCONNECT, string NAME)
        {
            this.PORT = PORT;
            this.MAXCONNECT = MAXCONNECT;
            this.NAME = NAME;
            NetConfiguration config = new NetConfiguration(NAME);
            config.MaximumConnections = MAXCONNECT;
            config.Port = PORT;
            netServer = new eNetserver(config);
            netServer.Configuration.MaximumConnections = MAXCONNECT;
            // Connection approval messages are switched on, so incoming connections show up as
            // messages and are not accepted silently.
            netServer.SetMessageTypeEnabled(NetMessageType.ConnectionApproval, true);
            netServer.Start();
            // The buffers are created from the server after Start. msgType begins as None until a
            // message has been read.
            msgBuffer = netServer.CreateBuffer();
            msgType = NetMessageType.None;
            sendBuffer = netServer.CreateBuffer();
        }
    }
}
