using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfSSSendBufferCreate : COREFunction
    {
        public cfSSSendBufferCreate()
        {
        }
        public override string Name
        {
            get
            {
                return "SS.sendBufferCreate";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " not supplied with required parameters");
                return;
            }
            // The result stays 0 when creating the message fails for a server or client.
            RS.sv.SetValueINT32(0);
            SputnikValue sockObj = Params[0].solve(paramStack);
            // Servers are checked before clients; each branch returns, so the throw below is only
            // reached for non-object values or other object types.
            if(sockObj._type == SVType.OBJECT)
            {
                if(sockObj.objType == SVObjType.SERVER)
                {
                    try
                    {
                        SputnikServer theServer = (SputnikServer)sockObj.GetObject().oVal;
                        // The message is stored with the generic OBJECT type, so later calls
                        // cannot tell whether it came from a server or a client.
                        RS.sv.SetValueOBJECT(theServer.netServer.CreateMessage(), SVObjType.OBJECT);
                    }
                    catch
                    {

                    }
                    return;
                }
            }

            if(sockObj._type == SVType.OBJECT)
            {
                if(sockObj.objType == SVObjType.CLIENT)
                {
                    try
                    {
                        SputnikClient theClient = (SputnikClient)sockObj.GetObject().oVal;
                        RS.sv.SetValueOBJECT(theClient.netClient.CreateMessage(), SVObjType.OBJECT);
                    }
                    catch
                    {

                    }
                    return;
                }
            }
            mystack.Throw(STACKErrors.OBJECT_NULL, "SS.sendBufferCreate supplied object is not valid");
        }
    }
}
