/*
 * Implements two script functions for native structure layouts. The first returns a struct's
 * definition text, taken either from a struct object passed in or from a registered struct found
 * by name in the interpreter's struct list. The second either clones a registered struct or parses
 * a semicolon-separated definition through CreateStruct, then allocates unmanaged memory of the
 * struct's total byte size. CreateStruct turns each field into an item with a kind, an element
 * size, an array count and a byte total. On the first bad field it reports DLLSTRUCT_DEF_INVALID
 * on the stack and returns null, and callers must check the exception flag before using the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Sputnik
{
    public sealed class cfDLLStructGetDef : COREFunction
    {
        public cfDLLStructGetDef() { }
        public override string Name { get { return "dllstructgetdef"; } }

        /// <summary>
        /// Takes exactly one argument. A struct object yields its stored DefString. Any other value
        /// is converted to a string, stripped of double quotes and looked up by name, so the result
        /// is the definition text or 0.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                STACK.Stack_Error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "Ś…");
                return;
            }
            SputnikValue p1 = Params[0].Evaluate(paramStack);
            // Struct objects are checked first. Every other value, numbers included, is treated as
            // a registered struct name.
            if (SUPER.GetSVType(p1) == SVType.OBJECT && SUPER.GetSV_ObjType(p1) == SVObjType.DLLSTRUCT)
            {
                DLLStruct t1 = (DLLStruct)SUPER.GetSV_Obj(p1);
                SputnikValue.Copy(RS.sv, t1.DefString);
            }
            else
            {
                string sItemNameStr = SUPER.RemoveDQs(SUPER.Array2String(p1));
                DLLStruct tmp = SUPER.DLLStructFindByName(mystack.myInterp.dllstructList, sItemNameStr);
                if (tmp != null)
                {
                    SputnikValue.Copy(RS.sv, tmp.DefString);
                }
                else
                {
                    // 0 is the result for a name that matches no registered struct, so callers can
                    // tell it apart from a definition string.
                    SputnikValue.Copy(RS.sv, 0);
                }
            }
        }
    }

    public sealed class cfDLLStructCreate : COREFunction
    {
        public cfDLLStructCreate() { }
        public override string Name { get { return "dllstructcreate"; } }
        /// <summary>
        /// Takes one definition or registered name and returns a new struct value that owns a
        /// freshly allocated unmanaged block. Nothing is returned if parsing reported an error.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                STACK.Stack_Error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "Ś…");
                return;
            }
            // Single quotes are removed and semicolons are trimmed from both ends. A trailing
            // separator therefore does not produce an empty last field, which CreateStruct would
            // reject as BAD_FORMAT.
            string str2 = SUPER.RemoveSQs(SUPER.Array2String(Params[0].Evaluate(paramStack))).Trim(new Char[] { ';' });

            DLLStruct ddd = null;

            // A registered name takes precedence over parsing. The registered struct is cloned,
            // and structPTR is set on the clone, not on the registered entry.
            DLLStruct theItem = SUPER.DLLStructFindByName(mystack.myInterp.dllstructList, SUPER.RemoveDQs(str2));
            if (theItem != null)
            {
                ddd = DLLStruct.Clone(theItem);
            }
            else
            {
                ddd = CreateStruct(str2, this.Name, ref RS, mystack);
            }

            // CreateStruct signals failure by raising the stack error and returning null. Checking
            // the exception flag here keeps ddd from being dereferenced after a failed parse.
            if (str2 != null && !mystack.bExceptionTriggered)
            {
                // The block is sized to the struct's TotalBytes and is not freed in this method.
                // It travels with the struct value placed in RS.sv.
                ddd.structPTR = Marshal.AllocHGlobal(ddd.TotalBytes);
                SputnikValue.Copy(RS.sv, ddd, SVObjType.DLLSTRUCT);
            }

        }


        /// <summary>
        /// Parses defStr field by field into a new DLLStruct whose DefString keeps the text as
        /// given and whose Name is empty. The name argument is used only as the prefix of error
        /// messages. Returns null after reporting an error, otherwise a struct with at least one
        /// item and a positive byte total.
        /// </summary>
        public static DLLStruct CreateStruct(string defStr, string name, ref ReturnStruct RS, STACK mystack)
        {
            DLLStruct newStruct = null;
            string[] arr1 = defStr.Split(new char[] { ';' });
            newStruct = new DLLStruct();
            newStruct.DefString = defStr;
            newStruct.Name = "";

            foreach (string a in arr1)
            {
                // Each field must match the pattern as a whole: optional whitespace, a type,
                // whitespace, then a bracketed part. Group 1 becomes the type and group 2 the item
                // name. A field without brackets fails with BAD_FORMAT.
                GroupCollection grps = SUPER.GetMatchingGroups(a, "\\s*([^[\\s]+)\\s+\\[(.*)\\]");
                // A successful match has three groups: the whole match plus the type and item
                // captures. Anything else is reported as BAD_FORMAT below.
                if (grps != null && grps.Count == 3)
                {
                    // A non-empty result from SUPER.SubStr marks the field as an array. That text
                    // is then evaluated as an expression to get the element count.
                    string sCountStr = SUPER.SubStr(1, a, "]");
                    int myCount = 0;
                    bool bIsArray = false;
                    string sStructType = "";

                    if (sCountStr != "")
                    {
                        bIsArray = true;
                        try
                        {

                            // The count runs through the interpreter's math parser and its numeric
                            // result is converted to an int. Any exception during evaluation is
                            // reported as an invalid array definition.
                            bool bRes2 = mystack.myInterp.mathParser.Evaluate(SUPER.RemoveSQs(sCountStr), mystack);
                            myCount = SUPER.Double2Int(mystack.myInterp.mathParser.Result);
                        }
                        catch
                        {
                            STACK.Stack_Error(mystack, STACKErrors.DLLSTRUCT_DEF_INVALID, string.Concat(name, "Ś", defStr, "…Array…"));
                            return null;
                        }
                        // An element count of zero or below is rejected. Scalars keep myCount at 0
                        // because they never enter this block.
                        if (myCount <= 0)
                        {
                            STACK.Stack_Error(mystack, STACKErrors.DLLSTRUCT_DEF_INVALID, string.Concat(name, "Ś", defStr, "…Zero_or_Neg_Int…"));
                            return null;
                        }
                    }
                    string a2 = SUPER.RemoveDQs(SUPER.Array2String(grps[1]));
                    string a3 = SUPER.RemoveDQs(SUPER.Array2String(grps[2]));

                    // These defaults are always replaced, since each switch branch either sets
                    // both values or returns null.
                    DLLStructItemType struct_itItem = DLLStructItemType.INT32;
                    int iElSize = 0;

                    // Maps the type name to an item kind and a per-element byte size, with aliases
                    // such as int16/short sharing a branch. The ptr and wptr types use
                    // IntPtr.Size, which is 4 or 8 depending on the running process.
                    switch (a2)
                    {
                        case "ubyte":
                            {
                                struct_itItem = DLLStructItemType.UBYTE;
                                iElSize = sizeof(byte);
                                break;
                            }
                        case "byte":
                            {
                                struct_itItem = DLLStructItemType.BYTE;
                                iElSize = sizeof(byte);
                                break;
                            }
                        case "ptr":
                            {
                                struct_itItem = DLLStructItemType.PTRCHAR;
                                IntPtr tmp = IntPtr.Zero;
                                iElSize = IntPtr.Size;
                                break;
                            }

                        case "wptr":
                            {
                                struct_itItem = DLLStructItemType.PTRWCHAR;
                                IntPtr tmpx = IntPtr.Zero;
                                iElSize = IntPtr.Size;
                                break;
                            }

                        case "char":
                            {
                                struct_itItem = DLLStructItemType.CHAR;
                                iElSize = sizeof(byte);
                                break;
                            }
                        case "wchar":
                            {
                                struct_itItem = DLLStructItemType.WCHAR;
                                // wchar elements take two bytes, the size of a short.
                                iElSize = (short)sizeof(short);
                                break;
                            }

                        case "int16":
                        case "short":
                            {

                                struct_itItem = DLLStructItemType.INT16;
                                iElSize = (short)sizeof(short);
                                break;
                            }
                        case "int":
                        case "int32":
                            {
                                struct_itItem = DLLStructItemType.INT32;
                                iElSize = (int)sizeof(int);
                                break;
                            }
                        case "int64":
                        case "long":
                            {
                                struct_itItem = DLLStructItemType.INT64;
                                iElSize = (int)sizeof(long);
                                break;
                            }

                        case "uint16":
                        case "ushort":
                            {
                                struct_itItem = DLLStructItemType.UINT16;
                                iElSize = (int)sizeof(ushort);
                                break;
                            }
                        case "uint":
                        case "uint32":
                            {
                                struct_itItem = DLLStructItemType.UINT32;
                                iElSize = (int)sizeof(uint);
                                break;
                            }
                        case "uint64":
                        case "ulong":
                            {
                                struct_itItem = DLLStructItemType.UINT64;
                                iElSize = (int)sizeof(ulong);
                                break;
                            }

                        case "float":
                            {
                                struct_itItem = DLLStructItemType.FLOAT;
                                iElSize = (int)sizeof(float);
                                break;
                            }
                        case "double":
                            {
                                struct_itItem = DLLStructItemType.DOUBLE;
                                iElSize = (int)sizeof(double);
                                break;
                            }
                        case "ptr64":
                            {
                                struct_itItem = DLLStructItemType.POINTER;
                                IntPtr tmpy = IntPtr.Zero;
                                // Marshal.SizeOf of an IntPtr equals the pointer size of the
                                // running process, 4 or 8 bytes.
                                iElSize = Marshal.SizeOf(tmpy);
                                break;
                            }

                        case "uptr64":
                            {
                                struct_itItem = DLLStructItemType.UPOINTER;
                                UIntPtr tmpz = UIntPtr.Zero;
                                iElSize = Marshal.SizeOf(tmpz);
                                break;
                            }
                        // Any other type name must be a registered struct. Its TotalBytes becomes
                        // the element size, and its name is recorded in StructName for later
                        // nested access.
                        default:
                            {
                                DLLStruct find2 = SUPER.DLLStructFindByName(mystack.myInterp.dllstructList, SUPER.RemoveDQs(a2));
                                if (find2 != null)
                                {
                                    struct_itItem = DLLStructItemType.STRUCT;
                                    iElSize = find2.TotalBytes;
                                    sStructType = SUPER.RemoveDQs(a2);
                                }
                                else
                                {
                                    // An unknown type aborts the whole definition, and the error
                                    // text includes the offending type name.
                                    STACK.Stack_Error(mystack, STACKErrors.DLLSTRUCT_DEF_INVALID, string.Concat(new string[] { name, "Ś", defStr, "…BAD_STRUCT_TYPE=", a2, "…" }));
                                    return null;
                                }

                                break;
                            }
                    }

                    DLLStructItem tmpStructItem = new DLLStructItem();

                    tmpStructItem.Name = a3;
                    tmpStructItem.StructName = sStructType;
                    tmpStructItem.isArray = bIsArray;
                    tmpStructItem.iArraySize = myCount;
                    tmpStructItem.vTYPE = struct_itItem;
                    tmpStructItem.ElementSize = iElSize;

                    // Arrays take element size times count and scalars take one element. For
                    // example, a four-element int32 array gives 4 * 4 = 16 bytes, and a scalar
                    // double gives 8.
                    if (tmpStructItem.isArray == true)
                    {
                        tmpStructItem.TotalBytes = tmpStructItem.ElementSize * tmpStructItem.iArraySize;
                    }
                    else
                    {
                        tmpStructItem.TotalBytes = tmpStructItem.ElementSize;
                    }

                    // Fields are added in definition order, so the struct's item order follows the
                    // order of the semicolon-separated parts.
                    newStruct.AddItem(tmpStructItem);
                }
                else
                {
                    STACK.Stack_Error(mystack, STACKErrors.DLLSTRUCT_DEF_INVALID, string.Concat(name, "Ś", defStr, "…BAD_FORMAT="));
                    return null;
                }
            }

            // A final guard rejects a struct whose item list is empty or whose total byte size is
            // not positive.
            if (newStruct.StructItems.Count == 0 || newStruct.TotalBytes <= 0)
            {
                STACK.Stack_Error(mystack, STACKErrors.DLLSTRUCT_DEF_INVALID, string.Concat(name, "Ś", defStr, "…EMPTY_DEFINITION="));
                return null;
            }

            return newStruct;

        }
    }
}
