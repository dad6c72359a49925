/*
 * Implements the script function DLLStructGetPtr, which returns a numeric address inside a native
 * structure. With one argument it returns the structure's base address. With an item name it walks
 * the struct's items in order and adds up the byte sizes of those before the named one to get that
 * item's offset. With an index as well, it moves on by whole elements within that item. The
 * address is built as a plain integer from the base pointer, so the result is only as current as
 * the structure's pointer.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Sputnik
{
    public sealed class cfDLLStructGetPtr : COREFunction
    {
        public cfDLLStructGetPtr() { }
        public override string Name => "DLLStructGetPtr";

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            if ((Params.Count != 1) && (Params.Count != 2) && (Params.Count != 3))
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    CV.ShowName(this, "DLLStructGetPtr() requires between 1 and 3 parameters"));
                return;
            }
            SputnikValue sv1 = SputnikValue.Deref(Params[0], paramStack);

            // Preset 0 so that any path that throws or falls through still leaves a defined
            // result.
            SputnikValue.int2sv(RS.sv, 0);
            if ((SputnikValue.GetType(sv1) == SVType.OBJECT) && (SputnikValue.getObjType(SputnikValue.GetObject(sv1)) == SVObjType.DLLSTRUCT))
            {
                DLLStruct Struct = (DLLStruct)SputnikValue.GetObject(sv1).oVal;
                // One argument gives the base address with no offset.
                if (Params.Count == 1)
                {
                    SputnikValue.int2sv(RS.sv, NativeCV.intPtr2Int(ref Struct.structPTR));
                }
                else
                {
                    string ItemName = SputnikValue.GetString(SputnikValue.Deref(Params[1], paramStack));
                    bool found = false;
                    int TotalSize = 0;
                    int ElementSize = 0;
                    // The offset is the sum of TotalBytes of every item before the first one whose
                    // name matches exactly, so a later item with the same name is never reached;
                    // e.g. items A (8 bytes) then B (element size 4) give an offset of 8 for B.
                    foreach (DLLStructItem Item in Struct.StructItems)
                        if (Item.Name == ItemName)
                        {
                            ElementSize = Item.ElementSize;
                            found = true;
                            break;
                        }
                        else
                            TotalSize = TotalSize + Item.TotalBytes;
                    // An unknown name throws and leaves the result at 0.
                    if (found == false)
                    {
                        mystack.ThrowException(STACKErrors.OBJECT_NULL,
                            CV.ShowName(this, "Object does not contain structure item", ItemName,
                                "DLLStructGetPtr()"));
                        return;
                    }
                    else
                    {
                        if (Params.Count == 3)
                        {
                            // The index is scaled by the item's element size, so B with index 2 in
                            // the example above yields base + 8 + 2*4 = base + 16.
                            int DesiredIndex = SputnikValue.getInt(SputnikValue.Deref(Params[2], paramStack));
                            SputnikValue.int2sv(RS.sv, NativeCV.intPtr2Int(ref Struct.structPTR) + TotalSize +
                                             DesiredIndex * ElementSize);
                        }
                        else if (Params.Count == 2)
                            SputnikValue.int2sv(RS.sv, NativeCV.intPtr2Int(ref Struct.structPTR) + TotalSize);
                    }
                }
            }
            else
                mystack.ThrowException(STACKErrors.OBJECT_NULL,
                    CV.ShowName(this, "DLLStructGetPtr() requires structure"));
        }
    }
}
