/*
 * Implements netSend, which sends a Lidgren NetBuffer on the ReliableInOrder1 channel, either from
 * a server to one connection or from a client. The object type of the first argument picks the
 * branch and fixes the argument count: three for a server, two for a client. The result is 1 once
 * a send is issued and 0 otherwise. Argument faults go onto mystack, while exceptions thrown
 * during evaluation or sending are swallowed and leave 0.
 */
using System;
using System.Collections.Generic;


namespace Sputnik
{
    public sealed class cfSSSend : COREFunction
    {
        public override string Name
        {
            get
            {
                return "netSend";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Only the first argument's presence is checked here; the exact count is checked in
            // each branch once the object type is known.
            if (Params.Count < 1)
            {
                mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "client/server object expected.").ToString());
                return;
            }

            // Preset to 0 so every early return and every caught exception reports failure.
            RS.sv.i(0L);

            SputnikValue objParam1 = Params[0].Compute(paramStack);
            // A SERVER object expects (server, message, connection), as in netSend(srv, buf,
            // conn).
            if (objParam1.type == SVType.OBJECT && objParam1.r().oType == SVObjType.SERVER)
            {
                if (Params.Count != 3)
                {
                    mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "NetMessage and client expected for server").ToString());
                    return;
                }
                // The second and third arguments are evaluated inside the try, so an exception
                // while computing them is swallowed and the result stays 0.
                try
                {
                    SputnikValue p2 = Params[1].Compute(paramStack);
                    SputnikValue p3 = Params[2].Compute(paramStack);

                    if (p2.type == SVType.OBJECT && p2.r().obj is Lidgren.Network.NetBuffer)
                    {
                        // If a SERVER-typed object does not wrap a SputnikServer, this cast throws
                        // and the catch below leaves 0.
                        SputnikServer srv = (SputnikServer)objParam1.r().obj;
                        Lidgren.Network.NetBuffer message = (Lidgren.Network.NetBuffer)p2.r().obj;
                        // The message is checked before the connection, so when both are wrong
                        // only the NetBuffer error is reported.
                        if (p3.type == SVType.OBJECT && p3.r().obj is Lidgren.Network.NetConnection)
                        {
                            Lidgren.Network.NetConnection client = (Lidgren.Network.NetConnection)p3.r().obj;
                            srv.netServer.SendMessage(message, client, Lidgren.Network.NetChannel.ReliableInOrder1);
                            RS.sv.i(1L);
                            return;
                        }
                        else
                        {
                            mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, new Fault(this.Name, "NetClient expected.").ToString());
                            return;
                        }
                    }
                    else
                    {
                        mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, new Fault(this.Name, "NetBuffer message expected.").ToString());
                        return;
                    }
                }
                catch
                {
                    RS.sv.i(0L);
                }
                return;

            }
            else
            {
                // A CLIENT object expects (client, message), and no target connection is passed to
                // the send.
                if (objParam1.type == SVType.OBJECT && objParam1.r().oType == SVObjType.CLIENT)
                {
                    if (Params.Count != 2)
                    {
                        mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "NetMessage expected").ToString());
                        return;
                    }
                    try
                    {
                        SputnikValue p2 = Params[1].Compute(paramStack);

                        if (p2.type == SVType.OBJECT && p2.r().obj is Lidgren.Network.NetBuffer)
                        {
                            Lidgren.Network.NetBuffer message = (Lidgren.Network.NetBuffer)p2.r().obj;
                            // As in the server branch, a wrapped object of another type throws
                            // here and is caught, yielding 0.
                            SputnikClient client = (SputnikClient)(objParam1.r().obj);
                            client.netClient.SendMessage(message, Lidgren.Network.NetChannel.ReliableInOrder1);
                            RS.sv.i(1L);
                            return;
                        }
                        else
                        {
                            mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, new Fault(this.Name, "NetBuffer message expected.").ToString());
                            return;
                        }
                    }
                    catch
                    {
                        RS.sv.i(0L);
                    }
                    return;
                }
                else
                {
                    // This error is pushed as a plain string rather than a formatted Fault.
                    mystack.push(STACKErrors.OBJECT_NULL, "Server or Client object expected.");
                    return;
                }
            }
        }

       
        }
}
