/*
 * Implements DLLStructGetVars, which describes the items of a DLL struct object. It returns an
 * array keyed by each item's name, and each value is a three-element list holding the array size,
 * the total bytes and the struct name. Any argument that is not a DLLSTRUCT object returns an
 * empty array and sets no error.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfDLLStructGetVars : COREFunction
    {
        public override string Name { get { return "DLLStructGetVars"; } }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr DLLCallDelegate(IntPtr structPTR, char sParamType, int nUseIndex, int iIndex);
        public static DLLCallDelegate DLLCall;

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 1 parameters: DLLStruct Object");
                return;
            }

            // The return value is emptied and reset to an array before the argument is checked, so
            // a wrong argument type still returns a valid empty array.
            U.Empty(RS.sv);
            SVList Result = U.getSVList(RS.sv);
            U.ResetARRAY(Result);

            SputnikValue SVDllStruct = U.asObjRef(Params[0], paramStack);
            if (U.getSVType(SVDllStruct) == SVType.OBJECT)
            {
                if (U.getObjType(U.getObject(SVDllStruct)) == SVObjType.DLLSTRUCT)
                {
                    DLLStruct STRUCT = (DLLStruct)U.getObjRef(U.getObject(SVDllStruct));

                    foreach (DLLStructItem DLLStruct in STRUCT.StructItems)
                    {
                        // Each item gets a fresh value whose list has a fixed order: element count
                        // at index 0, byte size at index 1, struct name at index 2.
                        SputnikValue EntrySV = new SputnikValue();
                        U.Empty(EntrySV);
                        SVList EntryList = U.getSVList(EntrySV);
                        U.ResetARRAY(EntryList);
                        EntryList.Add(U.newSV(DLLStruct.iArraySize));
                        EntryList.Add(U.newSV(DLLStruct.TotalBytes));
                        EntryList.Add(U.newSV(DLLStruct.StructName));

                        // The entry is stored under the item's name, so Result becomes a
                        // name-keyed map of item descriptions.
                        U.InsertItem(Result, DLLStruct.Name, EntrySV);
                    }
                }
            }
        }
    }
}
