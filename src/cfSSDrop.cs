using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// drop a connection
    /// </summary>
    public sealed class cfSSDrop : COREFunction
    {
        #region Overrides
        public override string Name
        {
            get
            {
                return "ss_drop";
            }
        }

        /// <summary>
        /// The parameters are the server object, the connection and a message string. The call
        /// returns 1 after Disconnect, or 0 if evaluation or Disconnect throws.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 3)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 3 parameters");
                return;
            }
            SputnikValue o = Params[0].Evaluate(this, paramStack);                    // get object
            if (o.type == SVType.OBJECT)
            {
                if ( o.oref.objectKind == SVObjType.SERVER) {
                try
                {
                    SputnikServer t;
                    SputnikValue c = Params[1].Evaluate(this, paramStack);
                    string m = Params[2].Evaluate(this, paramStack).AsString();
                    // Only a connection object that wraps a Lidgren NetConnection is accepted. The
                    // message in m is handed to Disconnect as the reason for the drop.
                    if (c.type == SVType.OBJECT && c.oref.subObject is Lidgren.Network.NetConnection) {
                        t = (SputnikServer)o.oref.subObject;

                        // drop the connection
                        ((Lidgren.Network.NetConnection)c.oref.subObject).Disconnect(m, 0f);

                        // Set result Ok
                        RS.sv.iv = 1;
                        return;
                    }

                    mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.mykind + " Param 2 must be valid SSConnection");
                    return;
                }
                catch
                {
                    RS.sv.iv = 0;
                }
                return;
                }
            }
            // This is reached when param 1 is not an object, or is an object that is not a server.
            mystack.Error_Nice(STACKErrors.OBJECT_NULL, "Param 1 must be a valid server object");
        }
        #endregion
    } // eo cfSSDrop
}
