/*
 * Implements the script function dllfunction, which calls a function in a native library through a
 * dispatcher reached via the static DLLCall delegate. Call reduces the first four script arguments
 * to a library name, a function name, a return-type code and a definition string. It then walks
 * the definition one character at a time, converts each following argument to the matching
 * primitive and appends it to a list for that type. The lists go to the dispatcher as arrays, one
 * per type, together with the definition. The text the dispatcher returns is parsed back into the
 * requested return type, and the whole sequence runs under one static lock shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Sputnik
{
    /*
	 *    dllfunction("dllname","functionname","returntype","definition",params...)*/
    public sealed class cfDLLCall : COREFunction
    {
        /// <summary>
        /// Call dereferences theDLL outside the try block while DLLCallPTR is still null, so this
        /// has to be assigned before the first call.
        /// </summary>
        public static UnmanagedLibrary theDLL = null;
        /// <summary>
        /// Invoked inside the try block, so if it is null the resulting exception is caught and
        /// reported as FUNCTION_EXCEPTION with a zero result.
        /// </summary>
        public static DLLCallDelegate DLLCall = null;
        /// <summary>
        /// Resolved from theDLL under the lock on the first Call and kept for all later calls.
        /// </summary>
        public static DLLCallPTRDelegate DLLCallPTR = null;
        /// <summary>
        /// Cdecl signature of the dispatcher: call type, names, return code, argument count and
        /// definition, then one array for strings and one for each primitive kind; it returns a
        /// pointer to the result as ANSI text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr DLLCallDelegate(int calltype,string dllname,string fname,char retdefinition,int paramcount,string definition,string[] strings,short[] int16s,int[] int32s,long[] int64s,ushort[] uint16s,uint[] uint32s,ulong[] uint64s,float[] floats,double[] doubles, sbyte[] sbytes,byte[] bytes);
        /// <summary>
        /// Static, so calls from every instance and thread are serialized, which also covers the
        /// lazy DLLCallPTR lookup and the shared delegates.
        /// </summary>
        public static readonly object myLock = new object();
        /// <summary>
        /// Also used as the prefix of every error message this function reports.
        /// </summary>
        public override string Name
        {
            get
            {
                return "dllfunction";
            }
        }

 


        /// <summary>
        /// Bound to the native export "ReleaseStructPTR"; it takes no arguments and returns a
        /// pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr DLLCallPTRDelegate();
        /// <summary>
        /// Writes the result into RS.sv. Validation errors go through mystack.SetError and return
        /// before the native call, leaving RS untouched.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            lock (myLock)
            {
                if (DLLCallPTR == null)
                {
                    DLLCallPTR = theDLL.GetUnmanagedFunction<DLLCallPTRDelegate>("ReleaseStructPTR");
                }

                // The four fixed arguments are required; how many more are read is decided by the
                // definition string, not by Params.Count.
                if (Params.Count<4)
                {
                    mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name+" expected at least 4 Parameters");
                    return;
                }

                string dllname = ComputableToString(ReduceComputable(Params[0], paramStack));
                string fname = ComputableToString(ReduceComputable(Params[1], paramStack));
                string returnType = ComputableToString(ReduceComputable(Params[2], paramStack));

                string definition = ComputableToString(ReduceComputable(Params[3], paramStack));
                // These stay at 0 and ERROR when the return type is empty, so neither result
                // switch below sets RS.
                char retdefinition=(char)0;
                SVType retType=SVType.ERROR;


                int calltype = 0;
                // A prefix of C"C= switches to call type 1; Remove(0, 4) strips those four
                // characters, so "C\"C=i" leaves "i" as the return code.
                if (returnType.StartsWith("C\"C="))
                {
                    returnType = returnType.Remove(0, 4);
                    calltype = 1;
                }
                // Maps the single-character return code to the script type used for parsing and
                // the code sent to the dispatcher; lowercase codes are signed and uppercase codes
                // unsigned, with "p" meaning text.
                switch(returnType)
                {
                    // An empty code means the caller wants no return value.
                    case "":

                        break;
                    case "c":
                        retType=SVType.CHAR;
                        retdefinition='c';
                        break;
                    case "C":
                        retType = SVType.BYTE;
                        retdefinition = 'C';
                        break;
                    case "a":
                        retType = SVType.SBYTE;
                        retdefinition = 'c';
                        break;
                    case "S":
                        retType = SVType.UINT16;
                        retdefinition = 'S';
                        break;
                    case "I":
                        retType = SVType.UINT32;
                        retdefinition = 'I';
                        break;
                    case "L":
                        retType = SVType.UINT64;
                        retdefinition = 'L';
                        break;
                    case "s":
                        retType = SVType.INT16;
                        retdefinition = 's';
                        break;
                    case "i":
                        retType = SVType.INT32;
                        retdefinition = 'i';
                        break;
                    case "l":
                        retType = SVType.INT64;
                        retdefinition = 'l';
                        break;
                    case "f":
                        retType = SVType.FLOAT;
                        retdefinition = 'f';
                        break;
                    case "d":
                        retType = SVType.DOUBLE;
                        retdefinition = 'd';
                        break;
                    case "p":
                        retType = SVType.STRING;
                        retdefinition = 'p';
                        break;
                    
                    // Any other code, including multi-character ones such as "ii", is rejected
                    // before any argument is converted.
                    default:
                        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.Name + " (" + dllname + ":" + fname + ") expected a string output type char - output type -" + returnType + " hold <b> <expression>");
                        return;
                }

                // Values land in the list for their type in definition order. For "iSi", int32s
                // holds the first and third arguments and uint16s the second.
                List<string> strings = new List<string>();
                List<short> int16s = new List<short>();
                List<int> int32s = new List<int>();
                List<long> int64s = new List<long>();
                List<ushort> uint16s = new List<ushort>();
                List<uint> uint32s = new List<uint>();
                List<ulong> uint64s = new List<ulong>();
                List<float> floats = new List<float>();
                List<double> doubles = new List<double>();
                List<byte> bytes = new List<byte>();
                List<sbyte> sbytes = new List<sbyte>();

                // paramcount counts consumed definition characters; paramIndex points at the next
                // script argument, starting right after the four fixed ones.
                int paramcount = 0;
                int paramIndex = 4;
                for(int index = 0; index<definition.Length; index++)
                {
                    char def =definition[index];
                        // Checked before reading, so a definition asking for more values than were
                        // passed stops here. For example, "ii" with one extra argument reaches
                        // index 1 with paramIndex 5 equal to Count 5. The '*' character is exempt
                        // because it consumes nothing.
                        if (paramIndex == Params.Count && def != '*')
                        {
                            mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " (" + dllname + ":" + fname + ") too many parameters");
                            return;
                        }
                        switch (def)
                        {

                            // Skips the rest of the loop body, so neither counter advances; "i*i"
                            // consumes exactly two arguments.
                            case '*':

                                continue;
                            // Takes an argument slot and counts toward paramcount, but the
                            // argument is never reduced and nothing is added to any list.
                            case 'n':
                                //skip next cell
                                break;
                            // A DLLSTRUCT object is passed by its structure pointer widened to
                            // long, sharing the int64 array with 'l' arguments; any other value is
                            // converted to long directly.
                            case 't':

                                SputnikValue sed = ReduceComputable(Params[paramIndex], paramStack);
                                if(sed.type==SVType.OBJECT)
                                {
                                    if(sed.objType==SVObjType.DLLSTRUCT)
                                    {

                                        DLLStruct ds=(DLLStruct)sed.GetObject().oVal;
                                        int64s.Add((long)ds.structPTR);
                                        break;
                                    }
                                }
                                int64s.Add((long)sed);
                                break;
                            // Each case reduces only its own argument and converts it with
                            // SputnikValue's explicit cast to the named width.
                            case 'b':
                                SputnikValue sb = ReduceComputable(Params[paramIndex], paramStack);
                                sbytes.Add((sbyte)sb);
                                break;
                            case 'B':
                                SputnikValue sB = ReduceComputable(Params[paramIndex], paramStack);
                                bytes.Add(((byte)sB));
                                break;
                            case 'S':
                                SputnikValue sS = ReduceComputable(Params[paramIndex], paramStack);
                                uint16s.Add(((ushort)sS));
                                break;
                            case 'I':
                                SputnikValue sI = ReduceComputable(Params[paramIndex], paramStack);
                                uint32s.Add(((uint)sI));
                                break;
                            case 'L':
                                SputnikValue sL = ReduceComputable(Params[paramIndex], paramStack);
                                uint64s.Add(((ulong)sL));
                                break;
                            case 's':
                                SputnikValue s = ReduceComputable(Params[paramIndex], paramStack);
                                int16s.Add(((short)s));
                                break;
                            case 'i':
                                SputnikValue i = ReduceComputable(Params[paramIndex], paramStack);
                                int32s.Add(((int)i));
                                break;
                            case 'l':
                                SputnikValue l = ReduceComputable(Params[paramIndex], paramStack);
                                int64s.Add(((long)l));
                                break;
                            case 'f':
                                //floats
                                SputnikValue f = ReduceComputable(Params[paramIndex], paramStack);
                                // Narrowed through double first, so the value follows
                                // SputnikValue's double conversion before the float cast.
                                floats.Add((float)(double)f);
                                break;
                            case 'd':
                                //doubles
                                SputnikValue d = ReduceComputable(Params[paramIndex], paramStack);
                                doubles.Add((double)d);
                                break;
                            case 'p':
                                //strings
                                SputnikValue p = ReduceComputable(Params[paramIndex], paramStack);
                                // Text arguments are converted with ComputableToString, the same
                                // way as the four fixed arguments.
                                strings.Add(ComputableToString(p));
                                break;
                            
                            // An unknown character aborts before any native call, and the lists
                            // filled so far are discarded.
                            default:
                                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.Name + " (" + dllname + ":" + fname + ") had a techinical error Id=" + def.ToString() + " hold <b> <expression>");
                                return;
                        }
                        // Reached only for characters other than '*', and after a value has been
                        // consumed or skipped.
                        paramcount++;
                        paramIndex++;
                }
                // Compares against the definition length without '*'. For "i*p", the expected
                // count is 2.
                if (paramcount != definition.Replace("*", "").Length)
                {
                    mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " (" + dllname + ":" + fname + ") Wrong number of parameters.  Expected " + definition.Length + ":-" + definition.Length + ".");
                    return;
                }
                #region callingdll
                try
                {
                    // The definition string travels with the arrays because it carries the order
                    // in which the typed arrays were filled.
                    IntPtr ptr = DLLCall(calltype,dllname,fname,retdefinition,paramcount, definition,
                       strings.ToArray(),
                       int16s.ToArray(),
                       int32s.ToArray(),
                       int64s.ToArray(),
                       uint16s.ToArray(),
                       uint32s.ToArray(),
                       uint64s.ToArray(),
                       floats.ToArray(),
                       doubles.ToArray(),
                    sbytes.ToArray(),
                        bytes.ToArray());
                    // The text is copied into a managed string before FreeHGlobal releases the
                    // buffer, so the dispatcher must allocate it in a way FreeHGlobal can free.
                    string str = Marshal.PtrToStringAnsi(ptr);
                    Marshal.FreeHGlobal(ptr);
                    // Parses the text with Convert for the requested type. "42" with INT32 gives
                    // 42. "300" with BYTE throws OverflowException and lands in the catch block.
                    // CHAR needs exactly one character.
                    switch (retType)
                    {
                        case SVType.BYTE:
                            RS.sv.SetValueAny(Convert.ToByte(str)); break;
                        case SVType.SBYTE:
                            RS.sv.SetValueAny(Convert.ToSByte(str)); break;
                        case SVType.CHAR:
                            RS.sv.SetValueAny(Convert.ToChar(str)); break;
                        case SVType.INT16:
                            RS.sv.SetValueAny(Convert.ToInt16(str)); break;
                        case SVType.INT32:
                            RS.sv.SetValueAny(Convert.ToInt32(str)); break;
                        case SVType.INT64:
                            RS.sv.SetValueAny(Convert.ToInt64(str)); break;
                        case SVType.UINT16:
                            RS.sv.SetValueAny(Convert.ToUInt16(str)); break;
                        case SVType.UINT32:
                            RS.sv.SetValueAny(Convert.ToUInt32(str)); break;
                        case SVType.UINT64:
                            RS.sv.SetValueAny(Convert.ToUInt64(str)); break;
                        case SVType.FLOAT:
                            RS.sv.SetValueAny(Convert.ToSingle(str)); break;
                        case SVType.DOUBLE:
                            RS.sv.SetValueAny(Convert.ToDouble(str)); break;
                        case SVType.STRING:
                            RS.sv.SetValueAny(str); break;
                    }


                }catch
                {
                    // The untyped catch takes any exception, from the native call, the pointer
                    // handling or parsing, and sets a zero or empty value of the requested type;
                    // with no return type nothing is set.
                    switch (retType)
                    {
                        case SVType.BYTE:
                           RS.sv.SetValueAny((byte)0); break;
                        case SVType.SBYTE:
                            RS.sv.SetValueAny((sbyte)0); break;
                        case SVType.CHAR:
                            RS.sv.SetValueAny((Char)0); break;
                        case SVType.INT16:
                            RS.sv.SetValueAny((Int16)0); break;
                        case SVType.INT32:
                            RS.sv.SetValueAny((Int32)0); break;
                        case SVType.INT64:
                            RS.sv.SetValueAny((Int64)0); break;
                        case SVType.UINT16:
                            RS.sv.SetValueAny((UInt16)0); break;
                        case SVType.UINT32:
                            RS.sv.SetValueAny((UInt32)0); break;
                        case SVType.UINT64:
                            RS.sv.SetValueAny((UInt64)0); break;
                        case SVType.FLOAT:
                            RS.sv.SetValueAny((Single)0); break;
                        case SVType.DOUBLE:
                            RS.sv.SetValueAny((Double)0); break;
                        case SVType.STRING:
                            RS.sv.SetValueAny(""); break;
                    }
                    // Raised after the fallback value is set, so the script sees both the zero
                    // result and the error.
                    mystack.SetError(STACKErrors.FUNCTION_EXCEPTION, this.Name+"Caused an Exception");
                    return;
                }
                   

                 #endregion 
            }
        }
    }
}
