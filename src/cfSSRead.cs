using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfSSRead : COREFunction
    {
        public cfSSRead()
        {
        }

        public override string Name
        {
            get { return "ssread"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(SERVER/CLIENT,'STYLE')");
                return;
            }

            // Result defaults to 0 before any reading, so an unknown style, an empty buffer or a
            // swallowed exception all leave the script with 0 instead of an error.
            RS.sv.IntSet(0L);

            SputnikValue o = Params[0].Evaluate(paramStack);
            string ss = Computable.StringOf(Params[1].Evaluate(paramStack));

            if (o.type == SVType.OBJECT)
            {
                if (o.objectVar.type == SVObjType.SERVER)
                {
                    try
                    {
                        SputnikServer ssr = (SputnikServer)o.objectVar.oVal;

                        if (Params.Count > 1)
                            switch (ss)
                            {
                                case "UINT8":
                                    {
                                        // UINT8 returns the raw bytes of the last received
                                        // message, not a single number.
                                        byte[] ip = ssr.msgBuffer.ToArray();
                                        RS.sv.SetValueBinary(ip);
                                        break;
                                    }
                                case "UINT16":
                                    // BitConverter reads from offset 0 in the machine's byte
                                    // order, so on a little-endian host the bytes 01 00 give 1. A
                                    // message shorter than the type throws, and the catch below
                                    // turns that into the default 0.
                                    RS.sv.IntSet((long)BitConverter.ToUInt16(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT32":
                                    RS.sv.IntSet((long)BitConverter.ToUInt32(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT64":
                                    // UINT64 keeps its own setter because values above
                                    // long.MaxValue would not survive a cast to long.
                                    RS.sv.SetValueUINT64((UInt64)BitConverter.ToUInt64(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT8":
                                    // INT8 takes only the first byte of the message; any further
                                    // bytes are ignored.
                                    RS.sv.SetValueINT16((Int16)ssr.msgBuffer.ToArray()[0]);
                                    break;
                                case "INT16":
                                    RS.sv.IntSet((long)BitConverter.ToInt16(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT32":
                                    RS.sv.IntSet((long)BitConverter.ToInt32(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT64":
                                    RS.sv.IntSet((long)BitConverter.ToInt64(ssr.msgBuffer.ToArray(), 0));
                                    break;
                                case "ASCII":
                                    // Bytes outside the ASCII range decode as '?'.
                                    RS.sv.StringSet(Encoding.ASCII.GetString(ssr.msgBuffer.ToArray()));
                                    break;
                                default:
                                    break;
                            }
                    }
                    catch 
                    { 
                    }
                    return;
                }
                else if (o.objectVar.type == SVObjType.CLIENT)
                {
                    try
                    {
                        SputnikClient ssc = (SputnikClient)o.objectVar.oVal;

                        if (Params.Count > 1)
                            switch (ss)
                            {
                                case "UINT8":
                                    {
                                        // UINT8 hands back the whole byte array.
                                        byte[] ip = ssc.msgBuffer.ToArray();
                                        RS.sv.SetValueBinary(ip);
                                        break;
                                    }
                                case "UINT16":
                                    // Same byte-order and length rules as the server branch:
                                    // offset 0, host order, and a short buffer yields 0 through
                                    // the catch.
                                    RS.sv.IntSet((long)BitConverter.ToUInt16(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT32":
                                    RS.sv.IntSet((long)BitConverter.ToUInt32(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "UINT64":
                                    RS.sv.SetValueUINT64((UInt64)BitConverter.ToUInt64(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT8":
                                    RS.sv.SetValueINT16((Int16)ssc.msgBuffer.ToArray()[0]);
                                    break;
                                case "INT16":
                                    RS.sv.IntSet((long)BitConverter.ToInt16(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT32":
                                    RS.sv.IntSet((long)BitConverter.ToInt32(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "INT64":
                                    RS.sv.IntSet((long)BitConverter.ToInt64(ssc.msgBuffer.ToArray(), 0));
                                    break;
                                case "ASCII":
                                    RS.sv.StringSet(Encoding.ASCII.GetString(ssc.msgBuffer.ToArray()));
                                    break;
                                default:
                                    break;
                            }

                    }
                    catch 
                    { 
                    }
                    return;
                }
            }

            // This is reached when the first argument is not an object, or is an object that is
            // neither a SERVER nor a CLIENT.
            mystack.Error(STACKErrors.OBJECT_NULL, "Object needs to be a SERVER or CLIENT from isocket.");
            return;
        }
    }
}
