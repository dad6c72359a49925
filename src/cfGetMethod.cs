/*
 * Implements the gmthd function, which turns an assembly or an existing method handle, plus a
 * namespace, a type name, a method name and a compact signature string, into a CallMethod handle
 * stored in RS.sv. Call checks the five arguments, reads the signature one character at a time
 * into MethodParamType values, and maps those to CLR Type objects. It then resolves the method
 * through FindMethod, which also handles null (wildcard) positions. A constructor and a receiver
 * are then taken from the passed handle or built from the type's public parameterless constructor.
 * Problems with the arguments are reported on mystack; lookup or construction failures instead set
 * a null script value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace Sputnik
{
    /// <summary>
    /// Stateless: every call works only from its arguments, so one instance can serve any number of
    /// calls.
    /// </summary>
    public sealed class cfGetMethod : COREFunction
    {
        public cfGetMethod() { }
        public override string Name { get { return "gmthd"; } }

        /// <summary>
        /// The result goes only into RS.sv, and myObject is not read. When the argument shape is
        /// wrong, an error is raised on mystack and RS is left untouched. When a lookup fails,
        /// RS.sv is set to null and no error is raised.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //Get a method at the given location
            //gmthd(assembly, Namespace, Type, Method, [separated in ( and ) by n for null, o for object, b for byte etc for all types, use '*' for array, and '%' for list])


            //Verify param count, anything not taking in correct params should return an invalid method
            if (Params.Count != 5)
            {
                // Exactly five arguments are required. The signature string cannot be left out; an
                // empty string is how a parameterless method is requested.
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STACKErrorText.InBuiltFunctionError(this, "has the wrong number of parameters"));
                return;
            }

            // All five values are fetched through GetParam before any of them is checked, so
            // argument 0 is validated only after the others have been read.
            SputnikValue asmSV = GetParam(Params, paramStack, 0), namespaceSV = GetParam(Params, paramStack, 1), typeSV = GetParam(Params, paramStack, 2), methodNameSV = GetParam(Params, paramStack, 3),
                paramsSV = GetParam(Params, paramStack, 4);

            //Check asm and method sv
            if (asmSV.Type != SVType.OBJECT || (asmSV.ObjType != SVObjType.ASSEMBLY && asmSV.ObjType != SVObjType.METHOD))
            {
                // A value that is not an object and an object of any other kind are both reported
                // under OBJECT_NULL.
                mystack.Error(STACKErrors.OBJECT_NULL, "first parameter should be an assembly or method");
                return;
            }

            Assembly asm = null;
            CallMethod ourCM = null;
            bool callCM = false;

            //Get asm
            if (asmSV.ObjType == SVObjType.METHOD)
            {
                // When the first argument is a method handle, its assembly is used for the type
                // lookup. Its constructor and receiver are also reused, so the new handle targets
                // the same instance instead of a new one. callCM records this choice for the
                // constructor and responder steps below.
                ourCM = (CallMethod)asmSV.GetObject().oVal;
                asm = ourCM.assembly;
                callCM = true;
            }
            else
            {
                asm = (Assembly)asmSV.GetObject().oVal;
            }
            
            string namespaceStr = (string)getString(namespaceSV), typeStr = (string)getString(typeSV), methodStr = (string)getString(methodNameSV),
                paramsStr = getString(paramsSV);

            MethodInfo mi = null;
            ConstructorInfo ci = null;
            Type t = null;
            object responder = null;

            //Get type and method
            try
            {
                //Get parameters types
                List<MethodParamType> methodParams = new List<MethodParamType>();

                //Get our class
                t = asm.GetType(namespaceStr + "." + typeStr);

                //Get number of params to use 
                if (paramsStr == "")
                {
                    //No params
                    Type[] ourTypeList = new Type[0];
                    // Assembly.GetType returns null for an unknown name, so this call then throws
                    // and the catch turns the result into null. An empty Type array selects the
                    // overload that takes no parameters.
                    mi = t.GetMethod(methodStr, ourTypeList);

                    // In method mode the stored constructor is kept whatever type name was passed.
                    // Otherwise the type's public parameterless constructor is looked up, which
                    // gives null when the type has none.
                    if (callCM)
                    {
                        ci = ourCM.Constructor;
                    }
                    else
                    {
                        ci = t.GetConstructor(Type.EmptyTypes);
                    }

                }
                else
                {
                    // parameterNumber counts the declared parameters. isArray and isList carry a
                    // '*' or '%' prefix forward to the next type letter only, because every type
                    // case clears both flags.
                    int parameterNumber = 0;

                    //In case we have an array or a list
                    bool isArray = false, isList = false;

                    //Get parameter list
                    foreach (char c in paramsStr)
                    {
                        // Each character is either a prefix or one type letter. For example,
                        // "*i%pn" yields ARRAY_INT32, LIST_STRING and NULL, which become int[],
                        // List<string> and a null entry further down.
                        switch (c)
                        {
                            // A prefix directly after another prefix is rejected, so "**i" and
                            // "*%i" both fail with a parameter-count error before any lookup
                            // happens.
                            case '*':
                                if (isArray || isList)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STACKErrorText.InBuiltFunctionError(this, "too many array and list declarations"));
                                    return;
                                }

                                isArray = true;
                                break;
                            case '%':
                                if (isArray || isList)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STACKErrorText.InBuiltFunctionError(this, "too many array and list declarations"));
                                    return;
                                }

                                isList = true;
                                break;
                            // 'n' takes no prefix because a null position has no element type;
                            // "*n" and "%n" are rejected.
                            case 'n':
                                if (isArray || isList)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STACKErrorText.InBuiltFunctionError(this, "too many array and list declarations"));
                                    return;
                                }

                                methodParams.Add(MethodParamType.NULL);

                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'o':
                                // Any pending prefix picks the array, list or plain form of the
                                // same element type. Case separates signed from unsigned: b/B are
                                // sbyte/byte, s/S are short/ushort, i/I are int/uint and l/L are
                                // long/ulong. 'p' stands for string and 'o' for object.
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_OBJECT);
                                else if (isList) methodParams.Add(MethodParamType.LIST_OBJECT);
                                else methodParams.Add(MethodParamType.OBJECT);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'b':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_SBYTE);
                                else if (isList) methodParams.Add(MethodParamType.LIST_SBYTE);
                                else methodParams.Add(MethodParamType.SBYTE);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'B':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_BYTE);
                                else if (isList) methodParams.Add(MethodParamType.LIST_BYTE);
                                else methodParams.Add(MethodParamType.BYTE);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'S':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_UINT16);
                                else if (isList) methodParams.Add(MethodParamType.LIST_UINT16);
                                else methodParams.Add(MethodParamType.UINT16);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'I':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_UINT32);
                                else if (isList) methodParams.Add(MethodParamType.LIST_UINT32);
                                else methodParams.Add(MethodParamType.UINT32);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'L':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_UINT64);
                                else if (isList) methodParams.Add(MethodParamType.LIST_UINT64);
                                else methodParams.Add(MethodParamType.UINT64);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 's':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_INT16);
                                else if (isList) methodParams.Add(MethodParamType.LIST_INT16);
                                else methodParams.Add(MethodParamType.INT16);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'i':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_INT32);
                                else if (isList) methodParams.Add(MethodParamType.LIST_INT32);
                                else methodParams.Add(MethodParamType.INT32);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'l':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_INT64);
                                else if (isList) methodParams.Add(MethodParamType.LIST_INT64);
                                else methodParams.Add(MethodParamType.INT64);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'f':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_FLOAT);
                                else if (isList) methodParams.Add(MethodParamType.LIST_FLOAT);
                                else methodParams.Add(MethodParamType.FLOAT);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'd':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_DOUBLE);
                                else if (isList) methodParams.Add(MethodParamType.LIST_DOUBLE);
                                else methodParams.Add(MethodParamType.DOUBLE);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            case 'p':
                                if (isArray) methodParams.Add(MethodParamType.ARRAY_STRING);
                                else if (isList) methodParams.Add(MethodParamType.LIST_STRING);
                                else methodParams.Add(MethodParamType.STRING);
                                parameterNumber++;
                                isArray = false;
                                isList = false;
                                break;
                            // Any other character, including spaces, commas or parentheses, aborts
                            // the call. The string must therefore hold nothing but prefixes and
                            // type letters.
                            default:
                                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, STACKErrorText.InBuiltFunctionError(this, "has an unknown parameter declaration '" + c + "'"));
                                return;
                        }
                    }

                    //Check types with params
                    if (parameterNumber != paramsStr.Replace("*", "").Replace("%", "").Length)
                    {
                        // '*' and '%' are stripped before the comparison because they describe the
                        // next parameter rather than adding one of their own.
                        mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, STACKErrorText.InBuiltFunctionError(this, "number " +
                            "of parameters in string " + paramsStr.Length + " does not equal number of parameters declared in call " + parameterNumber +
                            " (string length " + paramsStr.Length + ")"));
                        return;
                    }

                    //Create our param array
                    Type[] pTypesList = new Type[methodParams.Count];

                    // count moves through pTypesList in step with methodParams, so position i of
                    // the signature becomes position i of the Type array.
                    int count = 0;

                    //Create out type array
                    foreach (MethodParamType x in methodParams)
                    {
                        // NULL, and any value not listed here, falls to the default and leaves a
                        // null entry, which FindMethod treats as a wildcard.
                        switch (x)
                        {
                            case MethodParamType.CHAR: pTypesList[count] = typeof(char); break;
                            case MethodParamType.UINT16: pTypesList[count] = typeof(ushort); break;
                            case MethodParamType.INT16: pTypesList[count] = typeof(short); break;
                            case MethodParamType.UINT32: pTypesList[count] = typeof(uint); break;
                            case MethodParamType.UINT64: pTypesList[count] = typeof(ulong); break;
                            case MethodParamType.INT32: pTypesList[count] = typeof(int); break;
                            case MethodParamType.INT64: pTypesList[count] = typeof(long); break;
                            case MethodParamType.BYTE: pTypesList[count] = typeof(byte); break;
                            case MethodParamType.SBYTE: pTypesList[count] = typeof(sbyte); break;
                            case MethodParamType.FLOAT: pTypesList[count] = typeof(float); break;
                            case MethodParamType.DOUBLE: pTypesList[count] = typeof(double); break;
                            case MethodParamType.STRING: pTypesList[count] = typeof(string); break;
                            case MethodParamType.OBJECT: pTypesList[count] = typeof(object); break;
                            //Lists
                            case MethodParamType.LIST_CHAR: pTypesList[count] = typeof(List<char>); break;
                            case MethodParamType.LIST_UINT16: pTypesList[count] = typeof(List<ushort>); break;
                            case MethodParamType.LIST_INT16: pTypesList[count] = typeof(List<short>); break;
                            case MethodParamType.LIST_UINT32: pTypesList[count] = typeof(List<uint>); break;
                            case MethodParamType.LIST_UINT64: pTypesList[count] = typeof(List<ulong>); break;
                            case MethodParamType.LIST_INT32: pTypesList[count] = typeof(List<int>); break;
                            case MethodParamType.LIST_INT64: pTypesList[count] = typeof(List<long>); break;
                            case MethodParamType.LIST_BYTE: pTypesList[count] = typeof(List<byte>); break;
                            case MethodParamType.LIST_SBYTE: pTypesList[count] = typeof(List<sbyte>); break;
                            case MethodParamType.LIST_FLOAT: pTypesList[count] = typeof(List<float>); break;
                            case MethodParamType.LIST_DOUBLE: pTypesList[count] = typeof(List<double>); break;
                            case MethodParamType.LIST_STRING: pTypesList[count] = typeof(List<string>); break;
                            case MethodParamType.LIST_OBJECT: pTypesList[count] = typeof(List<object>); break;
                            //Arrays
                            case MethodParamType.ARRAY_CHAR: pTypesList[count] = typeof(char[]); break;
                            case MethodParamType.ARRAY_UINT16: pTypesList[count] = typeof(ushort[]); break;
                            case MethodParamType.ARRAY_INT16: pTypesList[count] = typeof(short[]); break;
                            case MethodParamType.ARRAY_UINT32: pTypesList[count] = typeof(uint[]); break;
                            case MethodParamType.ARRAY_UINT64: pTypesList[count] = typeof(ulong[]); break;
                            case MethodParamType.ARRAY_INT32: pTypesList[count] = typeof(int[]); break;
                            case MethodParamType.ARRAY_INT64: pTypesList[count] = typeof(long[]); break;
                            case MethodParamType.ARRAY_BYTE: pTypesList[count] = typeof(byte[]); break;
                            case MethodParamType.ARRAY_SBYTE: pTypesList[count] = typeof(sbyte[]); break;
                            case MethodParamType.ARRAY_FLOAT: pTypesList[count] = typeof(float[]); break;
                            case MethodParamType.ARRAY_DOUBLE: pTypesList[count] = typeof(double[]); break;
                            case MethodParamType.ARRAY_STRING: pTypesList[count] = typeof(string[]); break;
                            case MethodParamType.ARRAY_OBJECT: pTypesList[count] = typeof(object[]); break;
                            //Null or other classes
                            default: pTypesList[count] = null; break;
                        }

                        count++;
                    }
                    // GetMethod does an exact lookup by name and parameter types (a null entry
                    // matches any reference parameter); if it throws, the catch below turns the
                    // result into null.
                    mi = FindMethod(t, methodStr, pTypesList);

                    // The constructor is chosen by the same rule as in the parameterless branch:
                    // the passed handle's constructor, or else the public parameterless one.
                    if (callCM)
                    {
                        ci = ourCM.Constructor;
                    }
                    else ci = t.GetConstructor(Type.EmptyTypes);

                }

                //See if we got constructor
                if (ci == null)
                {
                    // A missing constructor ends the call with a null result. A missing method
                    // does not, because mi can still be null when the CallMethod is built below.
                    SVHelp.Null(RS.sv);
                    return;
                }

                //Get our responder
                if (callCM)
                {
                    // The receiver is taken from the passed handle as it is. Without a handle,
                    // every gmthd call creates a new instance by invoking the parameterless
                    // constructor with no arguments.
                    responder = ourCM.responder;
                }
                else
                {
                    responder = ci.Invoke(null);

                }

                //Check we have a responder
                if (responder == null)
                {
                    // A null receiver, such as one stored in the passed handle, also ends the call
                    // with a null result rather than building a handle.
                    SVHelp.Null(RS.sv);
                    return;
                }

                //Create our method
                CallMethod cm = new CallMethod(asm, namespaceStr, typeStr, methodStr, responder, mi, ci, methodParams);

                //Callmethod
                SVHelp.SVSet(RS.sv, cm, SVObjType.METHOD);

            }
            catch
            {
                // Any exception in the type lookup, the method search or the constructor ends up
                // here, including the one thrown when t is null. The script then receives null,
                // and no error is raised on mystack.
                t = null;
                mi = null;
                ci = null;
                responder = null;

                //Revert to default type
                SVHelp.Null(RS.sv);
            }
        }

        /// <summary>
        /// Resolves a method by name and parameter types. When no entry is null, it relies on
        /// Type.GetMethod for an exact public match. Otherwise it scans the public methods and
        /// returns the first one whose name and parameter count agree and whose parameters all
        /// match: a null entry accepts any reference type or Nullable&lt;T&gt;, and a non-null
        /// entry needs the exact same type.
        /// </summary>
        private static MethodInfo FindMethod(Type t, string name, Type[] types)
        {
            if (Array.IndexOf(types, null) < 0) return t.GetMethod(name, types);
            // Example: types {string, null} matches Foo(string, object) and Foo(string, int?), but
            // not Foo(string, int), because int is a non-nullable value type. If several overloads
            // fit, the order returned by GetMethods decides which one wins.
            foreach (MethodInfo m in t.GetMethods())
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != types.Length) continue;
                bool match = true;
                // The && match condition stops the scan at the first position that does not fit,
                // so later parameters are not inspected.
                for (int i = 0; i < ps.Length && match; i++)
                {
                    Type pt = ps[i].ParameterType;
                    if (types[i] == null) match = !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null;
                    else match = pt == types[i];
                }
                if (match) return m;
            }
            // A null here becomes mi in Call, and the handle is still created as long as a
            // constructor and a receiver exist.
            return null;
        }
    }
}
