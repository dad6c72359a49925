/*
 * Implements socketShutdown, which disables sending, receiving or both on the socket wrapped by a
 * SOCKET object. An optional second argument names the direction and defaults to both. The result
 * is 1 once Shutdown returns and 0 otherwise, and each failure after the count check is also
 * pushed onto mystack.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Sputnik
{
    public sealed class cfSocketShutdown : COREFunction
    {
        public override string Name
        {
            get
            {
                return "socketShutdown";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Accepts the socket alone, or the socket followed by a mode string.
            if ((Params.Count != 2) && ( Params.Count != 1))
            {
                mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "socket, data expected.").ToString());
                return;
            }

            // Preset to 0 so an unknown mode, an exception or a non-socket argument all report
            // failure.
            RS.sv.i(0L);
            
            SputnikValue param = Params[0].Compute(paramStack);
            if (param.type == SVType.OBJECT)
            {
                if (param.r().oType == SVObjType.SOCKET)
                {
                    // With one argument the mode is "shutdown_both". Matching is done on the
                    // lowercased string, so "SHUTDOWN_SEND" selects Send.
                    String how = (Params.Count == 2) ? Params[1].Compute(paramStack).AsString() : "shutdown_both";
                    SputnikSocket sock = (SputnikSocket)(param.r().obj);
                    // Exceptions from Shutdown are caught from most to least specific, so each
                    // fault names its exception type and carries the full exception text.
                    try
                    {
                        switch (how.ToLower())
                        {
                            case "shutdown_both":
                                sock.socket.Shutdown(SocketShutdown.Both);
                                break;
                            case "shutdown_receive":
                                sock.socket.Shutdown(SocketShutdown.Receive);
                                break;
                            case "shutdown_send":
                                sock.socket.Shutdown(SocketShutdown.Send);
                                break;
                            default:
                                // An unknown mode pushes a Fault with the NONE code and returns
                                // before Shutdown is called, so the result stays 0.
                                mystack.push(STACKErrors.NONE, new Fault(this.Name, "invalid shutdown method provided: ", how.ToLower(), "socketsend").ToString());
                                return;
                            
                        }
                        RS.sv.i(1L);
                    }
                    catch (ArgumentNullException eN)
                    {
                        mystack.push(STACKErrors.THROW, new Fault(this.Name, "ArgumentNullException", eN.ToString()).ToString());
                    }
                    catch (SocketException e)
                    {
                        mystack.push(STACKErrors.THROW, new Fault(this.Name, "SocketException", e.ToString()).ToString());
                    }
                   catch (Exception e)
                    {
                        mystack.push(STACKErrors.THROW, new Fault(this.Name, "Exception", e.ToString()).ToString());
                    }
                    return;
                }
            }

            // Reached when the argument is not an object and also when it is an object of another
            // type.
            mystack.push(STACKErrors.OBJECT_NULL, new Fault(this.Name, "Socket object expected.").ToString());
            return;
        }
    }
}
