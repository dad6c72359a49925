using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Singletons;

namespace Sputnik
{
      #region Send Buffer Append

    /// <summary>
    /// Appends one value to a Lidgren NetBuffer, choosing the write overload from a type-name
    /// string. Returns 1 when a value was written and 0 if a conversion or write throws. Wrong
    /// arity, an unknown type name or a non-buffer first argument report an error instead.
    /// </summary>
    public sealed class cfSSSendBufferAppend : COREFunction
    {
        public override string Name => StringPool.ReadString(50152);

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        /*### [45] send_buf_append #*/
        /*### Takes: buffer, type, var.              #*/
        /*### Appends a value of the given type to the send buffer. #*/
        {
            if (Params.Count != 3)
            {
                mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + StringPool.ReadString(2974));
                return;
            }

            try
            {
                SputnikValue rvar1 = paramStack.deref(Params[0]);
                // Lower-cased so the type name matches regardless of the case the script used.
                string Type = paramStack.deref(Params[1]).ToString().ToLower();
                SputnikValue rvarT = paramStack.deref(Params[2]);

                if (rvar1.Type == SVType.OBJECT && rvar1.getObject().oVal is Lidgren.Network.NetBuffer)
                {
                    Lidgren.Network.NetBuffer thisbuf = (Lidgren.Network.NetBuffer)rvar1.getObject().oVal;
                    // Binary data needs an object that really holds binary; any other value with
                    // this type name falls through to the later checks and, matching none, is
                    // reported as an unknown type.
                    if (Type == StringPool.ReadString(50189) && rvarT.Type == SVType.OBJECT && rvarT.getObject().Type == SVObjType.BINARY)
                    {
                        byte[] TheseBytes = (byte[])rvarT.getObject();
                        // The length goes first as an int so a reader knows how many bytes follow.
                        // For example, 3 bytes are written as the int 3 and then 3 single bytes, 7
                        // bytes in all before any padding the buffer adds.
                        thisbuf.Write(TheseBytes.Length);
                        for (int i = 0; i < TheseBytes.Length; i ++)
                            thisbuf.Write(TheseBytes[i]);
                    }
                    else if (Type == StringPool.ReadString(11648))
                        thisbuf.Write(rvarT.isTrue());
                    else if (Type == StringPool.ReadString(39624))
                        thisbuf.Write((int)rvarT);
                    else if (Type == StringPool.ReadString(49299))
                        thisbuf.Write((uint)rvarT);
                    else if (Type == StringPool.ReadString(9448))
                        thisbuf.Write((long)rvarT);
                    else if (Type == StringPool.ReadString(49302))
                        thisbuf.Write((ulong)rvarT);
                    else if (Type == StringPool.ReadString(39627))
                        thisbuf.Write((Int16)rvarT);
                    else if (Type == StringPool.ReadString(49305))
                        thisbuf.Write((UInt16)rvarT);
                    else if (Type == StringPool.ReadString(49308))
                        thisbuf.Write((float)rvarT);
                    else if (Type == StringPool.ReadString(11654))
                        thisbuf.Write((double)rvarT);
                    else if (Type == StringPool.ReadString(50192))
                        thisbuf.Write((string)rvarT);
                    else
                    {
                        mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, Name + StringPool.ReadString(50195) + Type + StringPool.ReadString(50246));
                        return;
                    }
                }
                else
                {
                    mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, Name + StringPool.ReadString(50323));
                    return;
                }
                // Set only after a successful write, so the catch below leaves 0 whenever a cast
                // or write throws.
                RS.sv.setInt(1);
            }
            catch
            {
                RS.sv.setInt(0);
            }
        }
    }


    #endregion

    #region Disapprove

    /// <summary>
    /// Rejects a pending connection with a script-supplied reason, then disconnects it with the
    /// same text. Returns 1 only if both calls complete.
    /// </summary>
    public sealed class cfSSDisapprove : COREFunction
    {
        public override string Name => StringPool.ReadString(50406);

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        /*### [391] disapprove @fh ref_string #*/
        /*###  Takes: a connection handle and an error string. #*/
        /*###  Disapproves the user based on the passed string.  (Returns 1 on success, 0 otherwise) #*/
        {
            if (Params.Count != 2)
            {
                mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + StringPool.ReadString(3352));
                return;
            }
            // Preset to 0 so the non-connection branch, which reports an error, still leaves a
            // defined result.
            RS.sv.setInt(0);
            SputnikValue rvar = paramStack.deref(Params[0]);
            string Err = paramStack.deref(Params[1]).ToString();
            if (rvar.Type == SVType.OBJECT && rvar.getObject().oVal is Lidgren.Network.NetConnection)
            {
                try
                {
                    Lidgren.Network.NetConnection LNC = (Lidgren.Network.NetConnection)rvar.getObject().oVal;
                    LNC.Disapprove(Err);
                    // The second argument is the delay in seconds before the connection is
                    // dropped.
                    LNC.Disconnect(Err, 1f);
                    RS.sv.setInt(1);
                }
                catch
                {
                    RS.sv.setInt(0);
                }
            }
            else
                mystack.handleError(STACKErrors.OBJECT_NULL, StringPool.ReadString(49157));
        }
    }

    #endregion
}
