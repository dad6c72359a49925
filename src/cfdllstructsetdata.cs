/*
 * Writes one value into a field of a native struct, given as the script function
 * dllstructsetdata(struct, path, value[, index]). Call checks the argument count and that the
 * first argument is a DLL struct. It then walks the dot-separated path one segment at a time
 * through GetStructItem, which adds up the byte offset and steps into nested struct definitions.
 * The value is converted according to the field's item type and written with Marshal at the
 * struct's base pointer plus that offset. With a fourth argument the write goes to one element of
 * an array field; with three it goes to the field's first slot, or fills the whole array for byte,
 * char and wide-char arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Reflection.Emit;

namespace Sputnik
{
    /// <summary>
    /// Script-callable core function; Name supplies both the lookup name and the prefix of every
    /// error message Call reports.
    /// </summary>
    public sealed class cfDLLStructSetData : COREFunction
    {
        
        public cfDLLStructSetData() : base()
        {

        }
                
        public override string Name
        {
            get { return "dllstructsetdata"; }
        }
        
        /// <summary>
        /// Params holds the struct, the field path, the value and an optional element index, in
        /// that order; errors are reported on mystack and the method returns without writing.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Scratch pointers shared by the pointer cases of the switch below.
            IntPtr ptr;
            IntPtr ptr2;
            if (Params.Count != 3 
                && Params.Count != 4)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " wrong param count.");
                return;
            }
           
            SputnikValue param1 = Params[0].Compute(paramStack);
            
            // Only a struct object is accepted; any other value, including a non-struct object,
            // ends with an OBJECT_NULL error.
            if (param1.getType() == SVType.OBJECT && param1.getSVO().Type == SVObjType.DLLSTRUCT)
            {

                DLLStruct sourceStruct = (DLLStruct)param1.getSVO().oVal;
                // myStruct starts as the given struct and is swapped for a nested definition each
                // time a path segment names a STRUCT item.
                DLLStruct myStruct = sourceStruct;
                
                string varName = Lib.getString(Params[1].Compute(paramStack));
                bool bFound = false;
                // iLocation is never reset between path segments, so it ends as the sum of the
                // offsets found at every nesting level.
                int iLocation = 0;
                int objSize = 0;
                bool bisArray = false;
                int arraySize = 0;

                string StructName = "";
                // Stays INT32 until GetStructItem finds a matching item and overwrites it.
                DLLStructItemType vTYPE = DLLStructItemType.INT32;

                // StringSplitOptions.None keeps empty segments, so "a..b" yields "a", "", "b" and
                // the empty segment must match an item whose name is empty.
                string[] varNames = varName.Split(new string[] { "." }, StringSplitOptions.None);

                // Worked offset for "a.b": if the outer struct holds x (4 bytes) before a, and a's
                // definition holds p (8 bytes) before b, iLocation ends at 4 + 8 = 12.
                foreach (string v in varNames)
                {
                    // Reset per segment because GetStructItem only ever sets bFound to true, so a
                    // stale true from the previous segment would hide a miss.
                    bFound = false; 

                    GetStructItem(Name, ref myStruct, ref RS, mystack, v, ref iLocation, ref objSize, ref bisArray, ref arraySize, ref vTYPE, ref bFound, ref StructName);

                    // GetStructItem reports an unknown nested struct name through the stack, so
                    // the walk stops here before any write.
                    if (mystack.bExceptionTriggered == true)
                    {
                        return;
                    }

                    if (bFound == false)
                    {
                        mystack.SetError(STACKErrors.OBJECT_NULL, 
                            Name + ": Data item '" + varName + "' not found.");
                        return;
                    }
                }

                // Split always returns at least one segment, so the loop runs and bFound here is
                // the result for the last segment.
                if (!bFound)
                {
                    mystack.SetError(STACKErrors.OBJECT_NULL, 
                        Name + ": Data item '" + varName + "' not found.");
                    return;
                }
                // The offsets add up from the start of the struct given, so the writes go there.
                myStruct = sourceStruct;

                int index = 0;
                // With a fourth argument the element index must lie in 0 to arraySize - 1; for
                // arraySize 5 the accepted indexes are 0 to 4, and any index fails when arraySize
                // is 0.
                if (Params.Count == 4)
                {
                    index = Lib.getInt(Params[3].Compute(paramStack));
                    if (index < 0 || index >= arraySize)
                    {
                        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                            Name + ": element '" + varName + "' index " + index + " is out of range.");
                        return;
                    }
                }
    
                // Each case converts the value to the field's item type; the indexed form writes
                // at iLocation + objSize * index, for example 12 + 4 * 3 = 24 for element 3 of a
                // 4-byte array starting at 12.
                switch (vTYPE)
                {
                    case DLLStructItemType.BYTE:
                        if (Params.Count == 4)
                        {
                            //SET2
                            sbyte v = Lib.getByte(Params[2].Compute(paramStack));
                            // Casting the signed byte keeps its bit pattern, so -1 is stored as
                            // 0xFF.
                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * index, (byte)v);
                        }
                        else if(bisArray == true)
                        {
                            SputnikValue A2 = Params[2].Compute(paramStack);

                            if (A2.getType() == SVType.OBJECT )
                            {
                                SVObject ao = A2.getSVO();
                                if (ao.Type == SVObjType.BINARY)
                                {
                                    byte[] bytes = (byte[])ao.oVal;
                                    int howLong = bytes.Length;
                                    // Exactly arraySize elements are written: a shorter binary is
                                    // zero-padded and a longer one is cut off, so arraySize 4 with
                                    // bytes {1, 2} gives 1, 2, 0, 0.
                                    for (int i = 0; i < arraySize; i++)
                                    {
                                        if (i < howLong)
                                        {
                                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * i,
                                                (byte)bytes[i]);
                                        }
                                        else
                                        {
                                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * i,
                                                (byte)0);
                                        }
                                    }
                                }
                                else
                                {
                                    // Wrong value types only set an error; the break after this
                                    // branch ends the call without writing anything.
                                    mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                                        Name + ": param is wrong type. Was expecting a binary object. Received "
                                            + ao.Type.ToString() + " instead.");
                                }
                            }
                            else
                            {
                                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                                        Name + ": param is wrong type. Was expecting an object. Received "
                                            + A2.getType().ToString() + " instead.");
                            }
                        }
                        else
                        {
                            //SET1

                            sbyte v = (sbyte)Lib.getByte(Params[2].Compute(paramStack));

                            // Three arguments on a non-array byte field write the single byte at
                            // the field's own offset.
                            Marshal.WriteByte(myStruct.structPTR, iLocation, (byte)v);
                        }

                        break;
                    case DLLStructItemType.UBYTE:
                        if (Params.Count == 4)
                        {
                            //SET2
                            byte v = Lib.getUByte(Params[2].Compute(paramStack));
                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * index, v);
                        }
                        else if (bisArray == true)
                        {
                            SputnikValue A2 = Params[2].Compute(paramStack);

                            if (A2.getType() == SVType.OBJECT)
                            {
                                SVObject ao = A2.getSVO();
                                if (ao.Type == SVObjType.BINARY)
                                {
                                    byte[] bytes = (byte[])ao.oVal;
                                    int howLong = bytes.Length;
                                    // Same fill rule as the signed byte array: arraySize elements,
                                    // zero-padded past the binary's length.
                                    for (int i = 0; i < arraySize; i++)
                                    {
                                        if (i < howLong)
                                        {
                                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * i, bytes[i]);
                                        }
                                        else
                                        {
                                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * i,
                                                (byte)0);
                                        }
                                    }
                                }
                                else
                                {
                                    mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                                        Name + ": param is wrong type. Was expecting a binary object. Received "
                                            + ao.Type.ToString() + " instead.");
                                }
                            }
                            else
                            {
                                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE,
                                        Name + ": param is wrong type. Was expecting an object. Received "
                                            + A2.getType().ToString() + " instead.");
                            }
                        }
                        else
                        {
                            //SET1

                            byte v = Lib.getUByte(Params[2].Compute(paramStack));

                            // Also used for an unsigned byte array with only three arguments and a
                            // non-binary value? No: arrays take the branch above, so this only
                            // writes plain fields.
                            Marshal.WriteByte(myStruct.structPTR, iLocation, v);
                        }
                        break;
                    case DLLStructItemType.PTRCHAR:
                        if (Params.Count == 4)
                        {
                            // The string is copied into newly allocated CoTaskMem as ANSI and only
                            // its address is stored in the struct; that memory must be released
                            // with Marshal.FreeCoTaskMem, since the struct does not own a copy.
                            ptr = Marshal.StringToCoTaskMemAnsi(Lib.getString(Params[2].Compute(paramStack)));

                            // The pointer slot is pointer-sized, so the written width follows the
                            // process bitness.
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation + objSize * index, ptr);
                        }
                        else
                        {
                            ptr = Marshal.StringToCoTaskMemAnsi(Lib.getString(Params[2].Compute(paramStack)));
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation, ptr);
                        }
                        break;
                    case DLLStructItemType.PTRWCHAR:
                        if (Params.Count == 4)
                        {
                            // Same as the ANSI case but the copy is UTF-16, still stored as a
                            // single address.
                            ptr = Marshal.StringToCoTaskMemUni(Lib.getString(Params[2].Compute(paramStack)));

                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation + objSize * index, ptr);
                        }
                        else
                        {
                            ptr = Marshal.StringToCoTaskMemUni(Lib.getString(Params[2].Compute(paramStack)));
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation, ptr);
                        }
                        break;
                    case DLLStructItemType.CHAR:
                        if (Params.Count == 4)
                        {
                            //SET2
                            byte v = (byte)Lib.getChar(Params[2].Compute(paramStack));
                            Marshal.WriteByte(myStruct.structPTR, iLocation + objSize * index, v);
                        }
                        else if (bisArray == true)
                        {
                            // z is the byte offset into the array and advances by one per
                            // character, independent of objSize.
                            int z = 0;
                            string s = Lib.getString(Params[2].Compute(paramStack));
                            // At most arraySize - 1 characters are copied to leave room for the
                            // terminating zero; arraySize 4 with "hello" stores 'h', 'e', 'l', 0.
                            for (int i = 0; i < s.Length && i < arraySize - 1; i++)
                            {
                                
                                char d = s[i];

                                byte v = (byte)d;
                                Marshal.WriteByte(myStruct.structPTR, iLocation + z, v);
                                z++;
                            }
                            // With arraySize 0 the loop copies nothing and no terminator is
                            // written either.
                            if (arraySize > 0)
                            {
                                Marshal.WriteByte(myStruct.structPTR, iLocation + z, 0);
                            }
                        }
                        else
                        {
                            //SET1

                            byte v = (byte)Lib.getChar(Params[2].Compute(paramStack));

                            Marshal.WriteByte(myStruct.structPTR, iLocation, v);
                        }
                        break;
                    case DLLStructItemType.WCHAR:
                        if (Params.Count == 4)
                        {
                            //SET2
                            short v = (short)Lib.getChar(Params[2].Compute(paramStack));
                            Marshal.WriteInt16(myStruct.structPTR, iLocation + objSize * index, v);
                        }
                        else if (bisArray == true)
                        {
                            // Wide-character arrays use two bytes per character, so z advances by
                            // 2.
                            int z = 0;
                            string s = Lib.getString(Params[2].Compute(paramStack));
                            // Same limit as the narrow case: arraySize 3 with "abc" stores 'a' at
                            // +0, 'b' at +2 and the zero at +4.
                            for (int i = 0; i < s.Length && i < arraySize - 1; i++)
                            {
                                char d = s[i];

                                short v = (short)d;
                                Marshal.WriteInt16(myStruct.structPTR, iLocation + z, v);
                                z = z + 2;
                            }
                            // The terminator is a 16-bit zero written right after the last copied
                            // character.
                            if (arraySize > 0)
                            {
                                Marshal.WriteInt16(myStruct.structPTR, iLocation + z, 0);
                            }
                        }
                        else
                        {
                            //SET1

                            short v = (short)Lib.getChar(Params[2].Compute(paramStack));

                            Marshal.WriteInt16(myStruct.structPTR, iLocation, v);
                        }
                        break;
                    case DLLStructItemType.INT16:
                        // The value is converted once before the branch; both branches write the
                        // same 16 bits.
                        short s1 = Lib.getInt16(Params[2].Compute(paramStack));

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt16(myStruct.structPTR, iLocation + objSize * index, s1);
                        }
                        else
                        {
                            Marshal.WriteInt16(myStruct.structPTR, iLocation, s1);
                        }
                        break;
                    case DLLStructItemType.INT32:
                        int i1 = Lib.getInt(Params[2].Compute(paramStack));

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation + objSize * index, i1);
                        }
                        else
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation, i1);
                        }
                        break;
                    case DLLStructItemType.INT64:

                        long l1 = Lib.getInt64(Params[2].Compute(paramStack));

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation + objSize * index, l1);
                        }
                        else
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation, l1);
                        }
                        break;
                    case DLLStructItemType.UINT16:
                        // The unsigned value is passed through its bytes to get a signed short
                        // with the same bit pattern, since WriteInt16 takes a short; 65535 becomes
                        // -1, which is still 0xFFFF in memory.
                        short u1 = BitConverter.ToInt16(BitConverter.GetBytes(Lib.getUInt16(Params[2].Compute(paramStack))), 0);

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt16(myStruct.structPTR, iLocation + objSize * index, u1);
                        }
                        else
                        {
                            Marshal.WriteInt16(myStruct.structPTR, iLocation, u1);
                        }
                        break;
                    case DLLStructItemType.UINT32:
                        // Same bit-preserving round trip for 32 bits: 4294967295 becomes -1 and is
                        // stored as 0xFFFFFFFF.
                        int j1 = BitConverter.ToInt32(BitConverter.GetBytes(Lib.getUInt32(Params[2].Compute(paramStack))), 0);

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation + objSize * index, j1);
                        }
                        else
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation, j1);
                        }
                        break;

                    case DLLStructItemType.UINT64:
                        // 64-bit version of the same round trip, so values above long.MaxValue
                        // keep their bits instead of overflowing.
                        long k1 = BitConverter.ToInt64(BitConverter.GetBytes(Lib.getUInt64(Params[2].Compute(paramStack))), 0);

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation + objSize * index, k1);
                        }
                        else
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation, k1);
                        }
                        break;
                    case DLLStructItemType.FLOAT:
                        // The value is narrowed to float and its IEEE bits are written as an int,
                        // so 1.0 is stored as 0x3F800000.
                        int f1 = BitConverter.ToInt32(BitConverter.GetBytes((float)Lib.getFloat(Params[2].Compute(paramStack))), 0);

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation + objSize * index, f1);
                        }
                        else
                        {
                            Marshal.WriteInt32(myStruct.structPTR, iLocation, f1);
                        }
                        break;
                    case DLLStructItemType.DOUBLE:
                        // Double bits are written as a long, keeping the full 64-bit IEEE pattern.
                        long d1 = BitConverter.ToInt64(BitConverter.GetBytes((double)Lib.getDouble(Params[2].Compute(paramStack))), 0);

                        if (Params.Count == 4)
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation + objSize * index, d1);
                        }
                        else
                        {
                            Marshal.WriteInt64(myStruct.structPTR, iLocation, d1);
                        }
                        break;
                    case DLLStructItemType.POINTER:
                        // The explicit long-to-IntPtr conversion throws OverflowException in a
                        // 32-bit process when the value does not fit in 32 bits.
                        ptr2 = (IntPtr)Lib.getInt64(Params[2].Compute(paramStack));

                        if (Params.Count == 4)
                        {
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation + objSize * index, ptr2);
                        }
                        else
                        {
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation, ptr2);
                        }
                        break;
                    case DLLStructItemType.UPOINTER:
                        // The unsigned value is reinterpreted as a signed long first, because the
                        // IntPtr constructor takes a signed value.
                        ptr = new IntPtr(BitConverter.ToInt64(BitConverter.GetBytes(Lib.getUInt64(Params[2].Compute(paramStack))), 0));

                        if (Params.Count == 4)
                        {
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation + objSize * index, ptr);
                        }
                        else
                        {
                            Marshal.WriteIntPtr(myStruct.structPTR, iLocation, ptr);
                        }
                        break;
                }
                
            }
            else
            {
                // Reached when the first argument is not a DLL struct object.
                mystack.SetError(STACKErrors.OBJECT_NULL, Name + " wrong param type for first param.");
                return;
            }
        }

        /// <summary>
        /// Finds one path segment in dllStruct by linear scan and reports its layout through the
        /// ref parameters; the first item whose name matches exactly wins, so a duplicate name
        /// later in the list is never reached. iLocation is increased by the TotalBytes of every
        /// item before the match and is never reset, which lets the caller add offsets across
        /// nesting levels. When nothing matches, bFound stays false, vTYPE and the other outputs
        /// keep their earlier values, and iLocation has grown by the struct's full size. A matching
        /// STRUCT item replaces dllStruct with the named definition from the interpreter's struct
        /// list, so the next segment is searched there; an unknown name sets a THROW error on
        /// mystack.
        /// </summary>
        public static void GetStructItem(string name, ref DLLStruct dllStruct, 
            ref ReturnStruct RS, STACK mystack, string varName, ref int iLocation, ref int objSize, 
            ref bool bisArray, ref int arraySize, ref DLLStructItemType vTYPE, ref bool bFound, ref string StructName)
        {
            foreach (DLLStructItem s in dllStruct.StructItems)
            {
                if (s.Name == varName)
                {
                    vTYPE = s.vTYPE;
                    objSize = s.ElementSize;
                    bisArray = s.isArray;
                    arraySize = s.iArraySize;
                    StructName = s.StructName;
                    bFound = true;

                    break;
                }

                // Only items before the match are added, so the offset points at the start of the
                // matched item.
                iLocation = iLocation + s.TotalBytes;
            }

            // Tested after the loop so the nested lookup uses the type just found; the next path
            // segment is then searched in that nested definition.
            if (vTYPE == DLLStructItemType.STRUCT)
            {
                dllStruct = mystack.myInterp.dllstructList.getObject(StructName);
               
                if (dllStruct == null)
                {
                    mystack.SetError(STACKErrors.THROW, name + ": " + StructName + " is not an existing struct.");
                    return;
                }
            }
        }

    }
}
