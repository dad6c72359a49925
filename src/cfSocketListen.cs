/*
 * Implements the script function that binds an existing socket object to a port on every local
 * address and starts listening on it. The result is 1 on success. Bind or listen failures become
 * script errors carrying the exception text and leave the result at 0, and a first argument that
 * is not a socket object raises an OBJECT_NULL error.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

//----------- BEGIN CLASS cfSocketListen ------------------
namespace Sputnik
{
    public sealed class cfSocketListen : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.throw2(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "(Sock,Port)' Illegal number of output parameters!  This function requires 2 statements)");
                return;
            }

            // Set first so every exit that does not reach a successful listen leaves 0 as the
            // result.
            RS.sv.setInt(0);
            SputnikValue svObj = (Params[0].Compute(paramStack));

            // Both the value type and the object kind must match before the cast below, and the
            // port expression is only evaluated once they do.
            if (svObj.type == SVType.OBJECT)
            {
                if (svObj.objType == SVObjType.SOCKET)
                {
                    Int32 svPort = (Params[1].Compute(paramStack)).toInt();
                    SputnikSocket svSocket = (SputnikSocket)svObj.GetObject();

                    try
                    {
                        // The backlog passed to Listen is the numeric value of the
                        // SocketOptionName.MaxConnections enum member, cast to int.
                        svSocket.socket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Any, svPort)); svSocket.socket.Listen((int)SocketOptionName.MaxConnections);
                        RS.sv.setInt(1);
                    }
                    catch (ArgumentNullException e)
                    {
                        mystack.throw2(STACKErrors.THROW, Name + ": Listen() Error: " + e);
                    }
                    catch (SocketException e)
                    {
                        mystack.throw2(STACKErrors.THROW, Name + ": Listen() Error: " + e);
                    }
                    catch (Exception e)
                    {
                        mystack.throw2(STACKErrors.THROW, Name + ": Listen() Error: " + e);
                    }
                    return;
                }
            }

            // Reached when the first argument is not an object or is an object of another kind.
            mystack.throw2(STACKErrors.OBJECT_NULL, Name + "(Sock,Port)' object type isn't a socket!");

        }

        public override string Name
        {
            get
            {
                return "listen";
            }
        }
    }
}
//----------- END CLASS cfSocketListen ------------------
