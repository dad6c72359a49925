/*
 * A dynamically typed script value: the vTYPE tag says how to read the boxed vDATA payload. The
 * payload is a boxed number, char or string, an SVList for ARRAY, an SVObject for OBJECT, or
 * another SputnikValue for REFERENCE. The SetValue family replaces the payload and releases an old
 * list or object through FreeEverything when the tag changes. Most setters, arithmetic operators
 * and list or object getters pass through a live REFERENCE to its target. Values are read through
 * the implicit cast operators, which switch on the tag and fall back to zero, '\0' or an empty
 * string for a null payload or for text that fails to parse. The arithmetic and bitwise operators
 * change their left operand and return it rather than building a new value, and comparisons first
 * pick a common type in GetComparisionType, then compare both sides cast to it.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Reflection;



#endregion

namespace Sputnik
{
    /// <summary>
    /// Dispose frees the payload, tags the value ERROR and sets bDisposed. ReInit and its aliases
    /// bring any value, disposed or not, back to INT64 zero, so one instance can be reused after
    /// disposal.
    /// </summary>
    public sealed class SputnikValue : IDisposable
	{
		#region private members
        /// <summary>
        /// Type tag; every reader switches on it and unboxes vDATA with a matching cast such as
        /// (Int32)vDATA, so it has to match the boxed type exactly: an INT32 tag over a boxed Int64
        /// makes those casts throw InvalidCastException.
        /// </summary>
        private SVType vTYPE;
        /// <summary>
        /// Payload: a boxed primitive or string for scalar tags, the SVList for ARRAY, the SVObject
        /// for OBJECT, and the linked SputnikValue for REFERENCE. It is null after Dispose or
        /// FreeEverything, and the casts then read it as zero or "".
        /// </summary>
        private object vDATA;
        /// <summary>
        /// Set by Dispose and DisposeWithReinit and cleared by ReInit. Most REFERENCE paths check
        /// this flag on the target and do not follow a disposed one.
        /// </summary>
        bool bDisposed;

        #endregion
        #region constructors
        /// <summary>
        /// Starts as INT64 zero, the same state ReInit restores.
        /// </summary>
        public SputnikValue()
        {
            this.vTYPE = SVType.INT64;
            this.vDATA = (Int64)0;
        }


        /// <summary>
        /// A bool is stored as BYTE 1 or 0 because there is no separate boolean tag, so true later
        /// reads back as the number 1 and as the string "1".
        /// </summary>
        public SputnikValue(bool iVal)
        {
            vTYPE = SVType.BYTE;
            if (iVal == true)
                vDATA = (byte)1;
            else
                vDATA = (byte)0;
        }
        public SputnikValue(char iVal)
        {
            this.vTYPE = SVType.CHAR;
            this.vDATA = iVal;
        }
        public SputnikValue(byte iVal)
        {
            vTYPE = SVType.BYTE;
            vDATA = iVal;
        }
        public SputnikValue(sbyte iVal)
        {
            vTYPE = SVType.SBYTE;
            vDATA = iVal;
        }
        public SputnikValue(Int16 iVal)
        {
            this.vTYPE = SVType.INT16;
            this.vDATA = iVal;
        }
        public SputnikValue(Int32 iVal)
        {
            this.vTYPE = SVType.INT32;
            this.vDATA = iVal;
        }
        public SputnikValue(Int64 iVal)
        {
            this.vTYPE = SVType.INT64;
            this.vDATA = iVal;
        }
        public SputnikValue(UInt16 iVal)
        {
            this.vTYPE = SVType.UINT16;
            this.vDATA = iVal;
        }
        public SputnikValue(UInt32 iVal)
        {
            this.vTYPE = SVType.UINT32;
            this.vDATA = iVal;
        }
        public SputnikValue(UInt64 iVal)
        {
            this.vTYPE = SVType.UINT64;
            this.vDATA = iVal;
        }
        /// <summary>
        /// FLOAT keeps single precision until arithmetic with a FLOAT or DOUBLE right operand turns
        /// it into DOUBLE.
        /// </summary>
        public SputnikValue(float iVal)
        {
            vTYPE = SVType.FLOAT;
            vDATA = iVal;
        }
        public SputnikValue(double iVal)
        {
            vTYPE = SVType.DOUBLE;
            vDATA = iVal;
        }
        /// <summary>
        /// A null string is stored as given; the casts read it as "" or zero because they test
        /// vDATA for null first.
        /// </summary>
        public SputnikValue(string iVal)
        {
            vTYPE = SVType.STRING;
            vDATA = iVal;
        }
        /// <summary>
        /// An error message: the function's name, the text and the exception's message.
        /// </summary>
        public SputnikValue(string name, string text, Exception e) : this(name + ": " + text + " " + e.Message) { }
        /// <summary>
        /// With bReference the new value links to iVal, so writes through it land in iVal. Without
        /// it CloneSV takes a snapshot, and a REFERENCE iVal is copied as its target's value.
        /// </summary>
        public SputnikValue(SputnikValue iVal, bool bReference)
        {
            if (bReference == true)
                SetValueREFERENCE(iVal);
            else
                CloneSV(iVal);
        }

        /// <summary>
        /// Wraps iVal in a new SVObject carrying iType, under the OBJECT tag.
        /// </summary>
        public SputnikValue(Object iVal, SVObjType iType)
        {
            vTYPE = SVType.OBJECT;
            vDATA = new SVObject(iType, iVal);
        }

        #endregion

        /// <summary>
        /// Clear, disposeSV, freeSV, Free, FreeMEM and Release are all the same call to ReInit.
        /// </summary>
        public void Clear() { ReInit(); }
        public void disposeSV() { ReInit(); }
        public static void freeSV(SputnikValue sv) { sv.ReInit(); }
        public void Free() { ReInit(); }
        public static void Free(SputnikValue sv) { sv.ReInit(); }
        public void FreeMEM() { ReInit(); }
        public void Release() { ReInit(); }
        /// <summary>
        /// Returns the value to INT64 zero and clears bDisposed so it can be used again. For OBJECT
        /// the tag is switched to INT64 before FreeEverything runs, so FreeObject sees no OBJECT
        /// and the SVObject is dropped without NullObject being called. An ARRAY list, by contrast,
        /// is emptied through FreeArray because its tag is still ARRAY at that point.
        /// </summary>
        public void ReInit()
        {
            bDisposed = false;
            if (vTYPE == SVType.OBJECT)
            {
                vTYPE = SVType.INT64;
                vDATA = (Int64)0;
                FreeEverything();
            }
            else
                FreeEverything();
            vTYPE = SVType.INT64;
            vDATA = (Int64)0;

        }

        /// <summary>
        /// Like Dispose, but an OBJECT value is retagged INT64 before freeing, which again skips
        /// NullObject, while other tags keep their tag with a null payload. A second call does
        /// nothing while bDisposed is set.
        /// </summary>
        public void DisposeWithReinit()
        {
            if (!bDisposed)
            {
                if (vTYPE == SVType.OBJECT)
                {
                    vTYPE = SVType.INT64;
                    vDATA = (Int64)0;
                }
                FreeEverything();
                // With vDATA null, the casts read this value as zero or "".
                vDATA = null;
                bDisposed = true;
            }
        }
        /// <summary>
        /// Frees the payload, then marks the value disposed with tag ERROR, and repeated calls do
        /// nothing. Afterwards the casts read 0 or "", isTrue is false, and REFERENCE values
        /// pointing here stop following it in the setters and operators.
        /// </summary>
        public void Dispose()
        {
            if (!bDisposed)
            {
                FreeEverything();
                vDATA = null;
                bDisposed = true;
                vTYPE = SVType.ERROR;
            }
        }
        public bool isDisposed()
        {
            return bDisposed;
        }
        /// <summary>
        /// A disposed value is empty: lists and tables do not store it.
        /// </summary>
        public bool IsEmpty() { return bDisposed; }
        /// <summary>
        /// Same flag as isDisposed, so a value that holds the empty string or zero is not IsNull.
        /// </summary>
        public bool IsNull { get { return IsEmpty(); } }

        /// <summary>
        /// All of these aliases go through TYPE(), which can free a managed ARRAY payload as a side
        /// effect; code in this class reads vTYPE directly where that side effect is not wanted.
        /// </summary>
        public SVType type { get { return TYPE(); } }
        public SVType getSVType() { return TYPE(); }
        public SVType GetSVType() { return TYPE(); }
        public SVType GetVType() { return TYPE(); }
        public SVType fastType() { return TYPE(); }
        public SVType getType() { return TYPE(); }
        public SVType OT { get { return TYPE(); } }
        public SVType ValType { get { return TYPE(); } }
        public SVType _type { get { return TYPE(); } }
        public SVType eType { get { return TYPE(); } }
        public SVType sv_type { get { return TYPE(); } }
        public SVType valueType { get { return TYPE(); } }
        public SVType Type { get { return TYPE(); } }
        public static SVType GetType(SputnikValue sv) { return sv.TYPE(); }
        /// <summary>
        /// Returns the tag, but first tidies ARRAY payloads. When the list is null or its
        /// IsManagedObject flag is set, FreeEverything runs, a managed list is cleared and the tag
        /// stays ARRAY. Reading the type is therefore not free of side effects, and
        /// GetComparisionType and the REFERENCE branches of the comparison operators call it.
        /// </summary>
        public SVType TYPE()
        {
            if (vTYPE == SVType.ARRAY)
            {
                if (vDATA == null)
                {
                    FreeEverything();
                }
                else if (vDATA is SVList)
                {
                    if (((SVList)vDATA).IsManagedObject == true)
                    {
                        FreeEverything();
                    }
                }
                else
                {
                    FreeEverything();
                }
            }
            else if (vTYPE == SVType.OBJECT)
            {
                if (vDATA == null)
                {
                    FreeEverything();
                }
                else if (vDATA is SVObject)
                {
                    SVObjType TT = ((SVObject)vDATA).Type;
                }
            }
            return vTYPE;
        }
        /// <summary>
        /// Appends iVal to this value in place. ARRAY onto ARRAY appends copies of iVal's indexed
        /// items, then its keyed pairs, to this list; a live REFERENCE passes the call to its
        /// target, and a dead one ignores it. Any other case, including an ARRAY with a non-array
        /// iVal, turns this value into a string and appends iVal's string form: INT32 5 with "a"
        /// gives "5a", and an array of two items with "x" gives "Array[2]{0}2]x".
        /// </summary>
        public void Concat(SputnikValue iVal)
        {
            // TYPE Array  -------------------------------------------------------------------------
            if (vTYPE == SVType.ARRAY)
            {
                if (iVal.vTYPE == SVType.ARRAY)
                {
                    // newArr is this value's own list taken straight from vDATA, so every holder
                    // of that SVList sees the appended items.
                    SVList newArr = ((SVList)vDATA);
                    foreach (SputnikValue value in ((SVList)iVal.vDATA).theList)
                    {
                        // Items are copied through the cloning constructor rather than shared with
                        // iVal's list.
                        newArr.Add(new SputnikValue(value, false));
                    }

                    // Keyed entries go in after the indexed ones, through SVList's keyed Add.
                    foreach (KeyValuePair<string, SputnikValue> kp in ((SVList)iVal.vDATA).GetHASH())
                    {
                        newArr.Add(kp.Key, new SputnikValue(kp.Value, false));
                    }
                    return;
                }
            }
            // TYPE REFERENCE ----------------------------------------------------------------------
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tReference = (SputnikValue)this.vDATA;
                    if (tReference != null)
                    {
                        if (tReference.isDisposed() == false)
                        {
                            tReference.Concat(iVal);
                        }
                    }
                }

            }


            // TYPE String (other types are turned into a string first) ----------------------------
            else
            {
                // ChangeToSTRING swaps the payload for its string form; for an ARRAY this drops
                // the list without clearing it.
                if (vTYPE != SVType.STRING) ChangeToSTRING();
                string nVal = (string)this.vDATA;
                // iVal goes through the implicit string cast, so a number is formatted with the
                // current culture and a disposed iVal adds nothing.
                nVal = nVal + (string)iVal;
                this.vDATA = nVal;
            }

        }


        /// <summary>
        /// Mirror of Concat. The array branch runs only when both sides are arrays; it appends
        /// iVal's indexed items last to first, so this [1] with iVal [a, b] becomes [1, b, a], and
        /// then adds the keyed pairs. The string branch puts iVal in front: "b" with "a" gives
        /// "ab".
        /// </summary>
        public void ConcatRear(SputnikValue iVal)
        {
            // TYPE Array  -------------------------------------------------------------------------
            if (vTYPE == SVType.ARRAY && iVal.vTYPE == SVType.ARRAY)
            {
                SVList newArr = ((SVList)vDATA);
                // Counting down from Count - 1 to 0 appends in reverse order; an empty list skips
                // the loop.
                for (int c = (((SVList)iVal.vDATA).theList.Count) - 1; c >= 0; c--)
                {
                    newArr.Add(new SputnikValue(((SVList)iVal.vDATA).theList[c], false));
                }
                foreach (KeyValuePair<string, SputnikValue> kp in ((SVList)iVal.vDATA).GetHASH())
                {
                    newArr.Add(kp.Key, new SputnikValue(kp.Value, false));
                }
            }
            // TYPE REFERENCE ----------------------------------------------------------------------
            else if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tReference = (SputnikValue)this.vDATA;
                    if (tReference != null)
                    {
                        if (tReference.isDisposed() == false)
                        {
                            tReference.ConcatRear(iVal);
                            return;
                        }
                    }
                }
            }


            // TYPE String (other types are turned into a string first) ----------------------------
            else
            {
                if (vTYPE != SVType.STRING) ChangeToSTRING();
                string nVal = (string)this.vDATA;
                nVal = ((string)iVal) + nVal;
                this.vDATA = nVal;
            }

        }

        /// <summary>
        /// True for every numeric tag and STRING, since a number can be shown as text. CHAR is not
        /// in the switch and gives false. A REFERENCE answers for its target when the target is a
        /// string; otherwise the REFERENCE tag falls to the default and gives false.
        /// </summary>
        public bool isVarString() { return IsString(); }
        public bool IsString()
        {
            if (vTYPE == SVType.ARRAY || vTYPE == SVType.OBJECT || vTYPE == SVType.ERROR)
                return false;
            else if (vTYPE == SVType.REFERENCE && ((SputnikValue)vDATA).IsString() == true)
                return true;

            switch (vTYPE)
            {
                case SVType.BYTE:
                case SVType.SBYTE:
                case SVType.INT16:
                case SVType.INT32:
                case SVType.INT64:
                case SVType.UINT16:
                case SVType.UINT32:
                case SVType.UINT64:
                case SVType.FLOAT:
                case SVType.DOUBLE:
                case SVType.STRING:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// A string is numeric when the IsNumeric string extension says so or double.Parse accepts
        /// it with the current culture, so forms such as "1e5" and " 2 " count. When both reject
        /// it, the switch below returns false for STRING. CHAR is never numeric.
        /// </summary>
        public bool IsNumeric()
        {
            if (vTYPE == SVType.ARRAY || vTYPE == SVType.OBJECT || vTYPE == SVType.ERROR)
            {
                return false;
            }

            if (vTYPE == SVType.STRING)
            {
                if (((string)vDATA).IsNumeric())
                {
                    return true;
                }
                // The parsed number is thrown away; only success matters, and the empty catch
                // turns any parse failure into a fall-through to the switch.
                try
                {
                    double d = double.Parse((string)vDATA);
                    return true;
                }
                catch { }
            }
            else if (vTYPE == SVType.REFERENCE && ((SputnikValue)vDATA).IsNumeric() == true)
            {
                return true;
            }

            switch (vTYPE)
            {
                case SVType.BYTE:
                case SVType.SBYTE:
                case SVType.INT16:
                case SVType.INT32:
                case SVType.INT64:
                case SVType.UINT16:
                case SVType.UINT32:
                case SVType.UINT64:
                case SVType.FLOAT:
                case SVType.DOUBLE:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Like IsNumeric, but a STRING is always false, even "42".
        /// </summary>
        public bool IsNumericONLY() // ONLY will return true if the type is a Number ONlY and not a string
        {
            if (vTYPE == SVType.ARRAY || vTYPE == SVType.OBJECT || vTYPE == SVType.ERROR)
            {
                return false;
            }
            else if (vTYPE == SVType.REFERENCE && ((SputnikValue)vDATA).IsNumericONLY() == true)
            {
                return true;
            }

            switch (vTYPE)
            {
                case SVType.BYTE:
                case SVType.SBYTE:
                case SVType.INT16:
                case SVType.INT32:
                case SVType.INT64:
                case SVType.UINT16:
                case SVType.UINT32:
                case SVType.UINT64:
                case SVType.FLOAT:
                case SVType.DOUBLE:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Every non-string numeric tag passes, FLOAT and DOUBLE included, so DOUBLE 1.5 counts as
        /// an integer here. Only a numeric STRING is inspected, and it counts when it has no '.',
        /// so "3" and "1e5" pass and "3.0" does not.
        /// </summary>
        public bool IsInteger()
        {
            if (vTYPE == SVType.ARRAY || vTYPE == SVType.OBJECT || vTYPE == SVType.ERROR)
            {
                return false;
            }
            else if (IsNumeric() == true)
            {
                if (vTYPE == SVType.STRING)
                {
                    if (((string)vDATA).Contains(".") == false)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The string test is the reverse of IsInteger: a numeric string is a float when it
        /// contains '.'. Every non-string numeric tag passes, INT32 included, which is why
        /// GetComparisionType gives DOUBLE for a STRING compared with any numeric tag.
        /// </summary>
        public bool isFloat()
        {
            if (vTYPE == SVType.ARRAY || vTYPE == SVType.OBJECT || vTYPE == SVType.ERROR)
            {
                return false;
            }
            else if (IsNumeric() == true)
            {
                if (vTYPE == SVType.STRING)
                {
                    if (((string)vDATA).Contains(".") == true)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }


        public bool Bool() { return isTrue(); }
        /// <summary>
        /// Numbers are true only when greater than zero, so -1 and -0.5 are false. CHAR is true
        /// above '\0', a STRING whenever it is not "" (so "0" and "false" are true), an ARRAY when
        /// Count() is above zero, and an OBJECT always. A live REFERENCE answers for its target,
        /// while a dead one, ERROR and unlisted tags give false.
        /// </summary>
        public bool isTrue()
        {
            switch (vTYPE)
            {
                case SVType.ARRAY: if (((SVList)vDATA).Count() > 0) return true; break;
                case SVType.CHAR: if ((char)vDATA > 0) return true; break;
                case SVType.BYTE: if ((byte)vDATA > 0) return true; break;
                case SVType.SBYTE: if ((sbyte)vDATA > 0) return true; break;
                case SVType.INT16: if ((Int16)vDATA > 0) return true; break;
                case SVType.INT32: if ((Int32)vDATA > 0) return true; break;
                case SVType.INT64: if ((Int64)vDATA > 0) return true; break;
                case SVType.UINT16: if ((UInt16)vDATA > 0) return true; break;
                case SVType.UINT32: if ((UInt32)vDATA > 0) return true; break;
                case SVType.UINT64: if ((UInt64)vDATA > 0) return true; break;
                case SVType.FLOAT: if ((float)vDATA > 0) return true; break;
                case SVType.DOUBLE: if ((double)vDATA > 0) return true; break;
                case SVType.STRING: if (((string)vDATA) != "") return true; break;
                case SVType.REFERENCE:
                    if (vDATA != null)
                    {
                        SputnikValue tSV = (SputnikValue)vDATA;
                        if (tSV != null && tSV.isDisposed() == false) return tSV.isTrue();
                    }
                    break;
                case SVType.OBJECT: return true;
            }
            return false;
        }








        /// <summary>
        /// Makes a positive value negative in place and leaves zero or negative values as they are,
        /// so applying it twice does not restore the value. Unsigned tags and CHAR wrap: BYTE 5
        /// becomes 251 and UINT16 5 becomes 65531. A STRING gains a leading '-' unless it is empty
        /// or already starts with one, so "abc" becomes "-abc"; a live REFERENCE negates its
        /// target.
        /// </summary>
        public void NegateValue()
        {
            switch (vTYPE)
            {
                case SVType.CHAR:
                    char tChar = (char)vDATA;
                    if (tChar > 0)
                    {
                        tChar = (char)(-tChar);
                        vDATA = tChar;
                    }
                    break;
                case SVType.SBYTE:
                    sbyte tSbyte = (sbyte)vDATA;
                    if (tSbyte > 0)
                    {
                        tSbyte = (sbyte)(-tSbyte);
                        vDATA = tSbyte;
                    }
                    break;

                case SVType.BYTE:
                    byte tByte = (byte)vDATA;
                    if (tByte > 0)
                    {
                        tByte = (byte)(-tByte);
                        vDATA = tByte;
                    }
                    break;
                case SVType.INT16:
                    short tInt16 = (short)vDATA;
                    if (tInt16 > 0)
                    {
                        tInt16 = (short)(-tInt16);
                        vDATA = tInt16;
                    }
                    break;
                case SVType.INT32:
                    int tInt32 = (int)vDATA;
                    if (tInt32 > 0)
                    {
                        tInt32 = (int)(-tInt32);
                        vDATA = tInt32;
                    }
                    break;
                case SVType.INT64:
                    Int64 tInt64 = (Int64)vDATA;
                    if (tInt64 > 0)
                    {
                        tInt64 = (Int64)(-tInt64);
                        vDATA = tInt64;
                    }
                    break;
                case SVType.UINT16:
                    UInt16 tUInt16 = (UInt16)vDATA;
                    if (tUInt16 > 0)
                    {
                        tUInt16 = (UInt16)(-tUInt16);
                        vDATA = tUInt16;
                    }
                    break;
                case SVType.UINT32:
                    UInt32 tUInt32 = (UInt32)vDATA;
                    if (tUInt32 > 0)
                    {
                        tUInt32 = (UInt32)(-tUInt32);
                        vDATA = tUInt32;
                    }
                    break;
                case SVType.UINT64:
                    UInt64 tUInt64 = (UInt64)vDATA;
                    if (tUInt64 > 0)
                    {
                        // Negation goes through Int64, so UINT64 5 becomes 18446744073709551611.
                        tUInt64 = (UInt64)(-(Int64)tUInt64);
                        vDATA = tUInt64;
                    }
                    break;
                case SVType.FLOAT:
                    float tFLOAT = (float)vDATA;
                    if (tFLOAT > 0)
                    {
                        tFLOAT = (float)(-tFLOAT);
                        vDATA = tFLOAT;
                    }
                    break;
                case SVType.DOUBLE:
                    double tDouble = (double)vDATA;
                    if (tDouble > 0)
                    {
                        tDouble = (double)(-tDouble);
                        vDATA = tDouble;
                    }
                    break;
                case SVType.STRING:
                    string tStrin = (string)vDATA;
                    if (tStrin.Length > 0)
                    {
                        if (tStrin[0] != '-')
                        {
                            vDATA = "-" + tStrin;
                        }
                    }
                    break;
                case SVType.REFERENCE:
                    if (vDATA != null)
                    {
                        SputnikValue tSV = (SputnikValue)vDATA;
                        if (tSV != null && tSV.isDisposed() == false)
                        {
                            tSV.NegateValue();
                        }
                    }
                    break;
                default: break;
            }
        }
        /// <summary>
        /// The one-line setters below forward to a SetValue method or to CloneSV and share its
        /// rules for REFERENCE forwarding and for freeing the old payload.
        /// </summary>
        public void IntSet(long iVal) { SetValueINT64(iVal); }
        public void SetInt(int iVal) { SetValueINT32(iVal); }
        public void SetInt64(long iVal) { SetValueINT64(iVal); }
        public void StringSet(string iVal) { SetValueSTRING(iVal); }
        /// <summary>
        /// Despite the name, this replaces the whole value with INT32 iVal; nothing is added.
        /// </summary>
        public void addInt(int iVal) { SetValueINT32(iVal); }
        /// <summary>
        /// SetValueAny picks the tag from iVal's runtime type, while the overload taking an
        /// SVObjType always stores an OBJECT.
        /// </summary>
        public void assign(object iVal) { SetValueAny(iVal); }
        public void assign(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        public void SetData(object iVal) { SetValueAny(iVal); }
        public void SetData(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        /// <summary>
        /// Builds a BINARY object of iSize bytes, each set to defaultByte.
        /// </summary>
        public void SetData(int iSize, byte defaultByte) { SetValueBinary(iSize, defaultByte); }
        public void setData(long iVal) { SetValueINT64(iVal); }
        public void setE(string iVal) { SetValueSTRING(iVal); }
        public void setE_long(long iVal) { SetValueINT64(iVal); }
        public void setInt(int iVal) { SetValueINT32(iVal); }
        public void setL(object iVal) { SetValueAny(iVal); }
        public void setLong(long iVal) { SetValueINT64(iVal); }
        public void i(long iVal) { SetValueINT64(iVal); }
        public static void int2sv(SputnikValue sv, object iVal) { sv.SetValueAny(iVal); }
        public static void setSV(SputnikValue sv, object iVal) { sv.SetValueAny(iVal); }
        /// <summary>
        /// Reading truncates through the Int64 cast (DOUBLE 2.9 gives 2, unparsable text gives 0);
        /// writing always stores INT64.
        /// </summary>
        public long LongVal { get { return (long)this; } set { SetValueINT64(value); } }
        public long LongValue { get { return (long)this; } set { SetValueINT64(value); } }
        public long _number { get { return (long)this; } set { SetValueINT64(value); } }
        public long sv_num { get { return (long)this; } set { SetValueINT64(value); } }
        public long intData { get { return (long)this; } set { SetValueINT64(value); } }
        public long u { get { return (long)this; } set { SetValueINT64(value); } }
        public long l { get { return (long)this; } set { SetValueINT64(value); } }
        public void set(object iVal) { SetValueAny(iVal); }
        /// <summary>
        /// Copy(SputnikValue) overwrites this value with a snapshot of iVal; Copy(bool) instead
        /// returns a new value that is either a snapshot or a link.
        /// </summary>
        public void Copy(SputnikValue iVal) { CloneSV(iVal); }
        public SputnikValue Copy(bool bReference) { return new SputnikValue(this, bReference); }
        public static void Copy(SputnikValue sv, object iVal) { sv.SetValueAny(iVal); }
        public static void Copy(SputnikValue sv, object iVal, SVObjType iType) { sv.SetValueOBJECT(iVal, iType); }
        public static void SetTo(SputnikValue sv, object iVal) { sv.SetValueAny(iVal); }
        public static void setval(SputnikValue sv, object iVal) { sv.SetValueAny(iVal); }
        /// <summary>
        /// Builds a new value of whatever type iVal maps to in SetValueAny, not only strings; null
        /// gives "".
        /// </summary>
        public static SputnikValue newstr(object iVal) { SputnikValue sv = new SputnikValue(); sv.SetValueAny(iVal); return sv; }
        /// <summary>
        /// Add replaces the whole value through SetValueAny and does not append to a list; the
        /// SVObjType overload stores an OBJECT.
        /// </summary>
        public void Add(object iVal) { SetValueAny(iVal); }
        public void Assign(object iVal) { SetValueAny(iVal); }
        public void Set(object iVal) { SetValueAny(iVal); }
        public void setValue(object iVal) { SetValueAny(iVal); }
        public void SetValue(object iVal) { SetValueAny(iVal); }
        public void Add(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        public void Set(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        /// <summary>
        /// Overwrites this value with a snapshot of iVal. The payload is freed first, so a list
        /// this value held is emptied for every holder. A REFERENCE on this side is not followed:
        /// its link is nulled, and the setters below then replace it. For the same reason, cloning
        /// a value into itself would lose its data, which SetValueAny guards against. A source tag
        /// without a case, such as ERROR after Dispose, leaves this value with its old tag and a
        /// null payload.
        /// </summary>
        public void CloneSV(SputnikValue iVal)
        {
            this.FreeEverything();

            switch (iVal.vTYPE)
            {
                // Scalar cases read iVal through the implicit cast matching its own tag, so the
                // value comes across unchanged.
                case SVType.CHAR: this.SetValueCHAR(iVal); break;
                case SVType.BYTE: this.SetValueBYTE(iVal); break;
                case SVType.SBYTE: this.SetValueSBYTE(iVal); break;
                case SVType.INT16: this.SetValueINT16(iVal); break;
                case SVType.INT32: this.SetValueINT32(iVal); break;
                case SVType.INT64: this.SetValueINT64(iVal); break;
                case SVType.UINT16: this.SetValueUINT16(iVal); break;
                case SVType.UINT32: this.SetValueUINT32(iVal); break;
                case SVType.UINT64: this.SetValueUINT64(iVal); break;
                case SVType.FLOAT: this.SetValueFLOAT((float)iVal); break;
                case SVType.DOUBLE: this.SetValueDOUBLE((double)iVal); break;
                case SVType.STRING: this.SetValueSTRING((string)iVal); break;
                // A copied reference gives a copy of its target's value, so the copy never writes
                // into the target.
                case SVType.REFERENCE: this.CloneSV((SputnikValue)iVal.vDATA); break;
                // The tag is set directly, with the payload taken from CloneList or CloneObject
                // instead of iVal's own vDATA.
                case SVType.ARRAY: this.vTYPE = SVType.ARRAY; SVList cArr = ((SVList)iVal.vDATA).CloneList(); vDATA = cArr; break;
                case SVType.OBJECT: this.vTYPE = SVType.OBJECT; SVObject cObj = ((SVObject)iVal.vDATA).CloneObject(); vDATA = cObj; break;
                default: break;
            }
        }
		#region DO ACTION ON SV
		/// <summary>
		/// EQ and Modify are the same entry point to DoActionOnSV, with this value as the target.
		/// </summary>
		public void EQ(SputnikValue b, SymEQType Action) { DoActionOnSV(this, b, Action); }
		public void Modify(SputnikValue b, SymEQType Action) { DoActionOnSV(this, b, Action); }
		/// <summary>
		/// Applies a compound assignment to a. The operators called here change their left operand
		/// in place and return it, so "a = a + b" updates the caller's value; the reassignment only
		/// rebinds the local parameter. Shifts and ** compute a plain number and store it back
		/// under a's own tag through SetValue.
		/// </summary>
		static public void DoActionOnSV(SputnikValue a, SputnikValue b, SymEQType Action)
		{
			switch(Action)
			{
                // A REFERENCE a receives the copy in the value it points to, so "=" through a link
                // writes into the linked variable; any other a is overwritten itself.
                case SymEQType.EQ: (a.vTYPE == SVType.REFERENCE ? (SputnikValue)a.vDATA : a).CloneSV(b); break;           				// {0} = {1}
                // Example: INT32 2 += DOUBLE 0.5 turns a into DOUBLE 2.5, while INT32 2 += STRING
                // "0.5" leaves 2, because the string is read as an integer, fails to parse and
                // counts as 0.
                case SymEQType.PlusEQ: a = a + b; break;							// {0} += {1}
                case SymEQType.MinusEQ: a = a - b; break;							// {0} -= {1}
                // "..=" and ".=." join strings or lists, unlike "+=", which is numeric.
                case SymEQType.AppendEQ: a.Concat(b); break;							// {0} ..= {1}
                case SymEQType.AppendBackEQ: a.ConcatRear(b); break;				// {0} .=. {1}
                case SymEQType.DivideEQ: a = a / b; break;								// {0} /= {1}
                case SymEQType.MultiplyEQ: a = a * b; break;						// {0} *= {1}
                case SymEQType.ModulusEQ: a = a % b; break;							// {0} %= {1}
                case SymEQType.BitwiseANDEQ: a = a & b; break;						// {0} &= {1}
                case SymEQType.BitwiseOREQ: a = a | b; break;							// {0} |= {1}
                // Both sides are cut to Int32 first, and C# masks the shift count to its low 5
                // bits. INT64 5 <<= 2 stores 20 back as INT64, and STRING "5" gives "20". Tags
                // SetValue has no case for, such as ARRAY, are left unchanged.
                case SymEQType.BitwiseShiftLEFTEQ: a.SetValue(a.vTYPE, (object)((int)a << (int)b)); break;	// {0} <<= {1}
                case SymEQType.BitwiseShiftRIGHTEQ: a.SetValue(a.vTYPE, (object)((int)a >> (int)b)); break;	// {0} >>= {1}
                case SymEQType.BitwiseExclusiveOREQ: a = a ^ b; break;				// {0} ^= {1}
                // The result is a double converted back to a's tag with System.Convert, which
                // rounds to nearest: INT32 2 **= 10 gives 1024, and INT32 2 **= 0.5 gives 1 (from
                // 1.414). For a CHAR a, Convert.ToChar rejects the double with
                // InvalidCastException.
                case SymEQType.ExponentsEQ: a.SetValue(a.vTYPE, Math.Pow((double)a, ((double)b))); break;  				// {0} **= {1}
			}
		}
		#endregion

        #region GetComparisionType
        /// <summary>
        /// Chooses the type both operands are compared in, from a table indexed first by a's tag
        /// and then by b's; it uses only its arguments. The table is not symmetric: BYTE 3 against
        /// STRING "3" picks INT64 (3 equals 3), INT32 against STRING picks DOUBLE, and CHAR on the
        /// left always compares as STRING. Pairs without an entry, such as a number against an
        /// ARRAY, end at the bottom with REFERENCE if either side is one and ERROR otherwise. For
        /// ERROR, ==, &lt;, &gt;, &lt;= and &gt;= all return false and != returns true.
        /// </summary>
        public SVType GetComparisionType(SputnikValue a, SputnikValue b)
        {
            switch (a.vTYPE)
            {
                // CHAR against anything compares as text, so 'A' == 65 is false because "A"
                // differs from "65". The reverse, 65 == 'A', uses the INT32 row and is true.
                case SVType.CHAR:
                    return SVType.STRING;
                case SVType.BYTE:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.BYTE;
                        case SVType.SBYTE: return SVType.BYTE;
                        case SVType.BYTE: return SVType.BYTE;
                        case SVType.INT16: return SVType.INT16;
                        case SVType.INT32: return SVType.INT32;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.UINT16;
                        case SVType.UINT32: return SVType.UINT32;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        // The BYTE, SBYTE and INT16 rows compare a STRING operand as INT64, so a
                        // decimal string fails Int64.Parse and reads as 0 ("3.5" counts as 0). The
                        // INT32 and wider rows use DOUBLE.
                        case SVType.STRING: return SVType.INT64;
                    }
                    break;
                case SVType.SBYTE:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.SBYTE;
                        case SVType.SBYTE: return SVType.SBYTE;
                        case SVType.BYTE: return SVType.SBYTE;
                        case SVType.INT16: return SVType.INT16;
                        case SVType.INT32: return SVType.INT32;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.UINT16;
                        case SVType.UINT32: return SVType.UINT32;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.INT64;
                    }
                    break;
                case SVType.INT16:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.INT16;
                        case SVType.SBYTE: return SVType.INT16;
                        case SVType.BYTE: return SVType.INT16;
                        case SVType.INT16: return SVType.INT16;
                        case SVType.INT32: return SVType.INT32;
                        case SVType.INT64: return SVType.INT64;
                        // INT16 with UINT16 widens to INT32 so both ranges fit, but the UINT16 row
                        // maps INT16 to UINT32, where INT16 -1 reads as 4294967295, so UINT16 5 >
                        // INT16 -1 is false.
                        case SVType.UINT16: return SVType.INT32;
                        case SVType.UINT32: return SVType.UINT32;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.INT64;
                    }
                    break;
                case SVType.INT32:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.INT32;
                        case SVType.SBYTE: return SVType.INT32;
                        case SVType.BYTE: return SVType.INT32;
                        case SVType.INT16: return SVType.INT32;
                        case SVType.INT32: return SVType.INT32;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.INT32;
                        case SVType.UINT32: return SVType.INT64;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.INT64:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.INT64;
                        case SVType.SBYTE: return SVType.INT64;
                        case SVType.BYTE: return SVType.INT64;
                        case SVType.INT16: return SVType.INT64;
                        case SVType.INT32: return SVType.INT64;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.INT64;
                        case SVType.UINT32: return SVType.INT64;
                        // INT64 with UINT64 compares as INT64, where UINT64 values above
                        // Int64.MaxValue wrap negative; the UINT64 row compares as UINT64, where a
                        // negative INT64 wraps large.
                        case SVType.UINT64: return SVType.INT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.UINT16:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.UINT16;
                        case SVType.SBYTE: return SVType.UINT16;
                        case SVType.BYTE: return SVType.UINT16;
                        case SVType.INT16: return SVType.UINT32;
                        case SVType.INT32: return SVType.INT32;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.UINT16;
                        case SVType.UINT32: return SVType.UINT32;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.UINT32:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.UINT32;
                        case SVType.SBYTE: return SVType.UINT32;
                        case SVType.BYTE: return SVType.UINT32;
                        case SVType.INT16: return SVType.UINT32;
                        case SVType.INT32: return SVType.UINT32;
                        case SVType.INT64: return SVType.INT64;
                        case SVType.UINT16: return SVType.UINT32;
                        case SVType.UINT32: return SVType.UINT32;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.UINT64:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.UINT64;
                        case SVType.SBYTE: return SVType.UINT64;
                        case SVType.BYTE: return SVType.UINT64;
                        case SVType.INT16: return SVType.UINT64;
                        case SVType.INT32: return SVType.UINT64;
                        case SVType.INT64: return SVType.UINT64;
                        case SVType.UINT16: return SVType.UINT64;
                        case SVType.UINT32: return SVType.UINT64;
                        case SVType.UINT64: return SVType.UINT64;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.FLOAT:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.FLOAT;
                        case SVType.SBYTE: return SVType.FLOAT;
                        case SVType.BYTE: return SVType.FLOAT;
                        case SVType.INT16: return SVType.FLOAT;
                        case SVType.INT32: return SVType.FLOAT;
                        case SVType.INT64: return SVType.FLOAT;
                        case SVType.UINT16: return SVType.FLOAT;
                        case SVType.UINT32: return SVType.FLOAT;
                        case SVType.UINT64: return SVType.FLOAT;
                        case SVType.FLOAT: return SVType.FLOAT;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                case SVType.DOUBLE:
                    switch (b.vTYPE)
                    {
                        case SVType.CHAR: return SVType.DOUBLE;
                        case SVType.SBYTE: return SVType.DOUBLE;
                        case SVType.BYTE: return SVType.DOUBLE;
                        case SVType.INT16: return SVType.DOUBLE;
                        case SVType.INT32: return SVType.DOUBLE;
                        case SVType.INT64: return SVType.DOUBLE;
                        case SVType.UINT16: return SVType.DOUBLE;
                        case SVType.UINT32: return SVType.DOUBLE;
                        case SVType.UINT64: return SVType.DOUBLE;
                        case SVType.FLOAT: return SVType.DOUBLE;
                        case SVType.DOUBLE: return SVType.DOUBLE;
                        case SVType.STRING: return SVType.DOUBLE;
                    }
                    break;
                // Two strings compare as text unless both are integer strings, so "10" > "9" is
                // numeric and true, while "1.5" == "1.50" is textual and false. Otherwise a '.' on
                // either side, or any non-string numeric b (isFloat is true for those), gives
                // DOUBLE. Two numeric values without either gives INT64, and anything else
                // compares as text.
                case SVType.STRING:
                    if (b.TYPE() == SVType.STRING && !(a.IsInteger() && b.IsInteger()))
                    {
                        return SVType.STRING;
                    }
                    else if (a.isFloat() || b.isFloat())
                    {
                        return SVType.DOUBLE;
                    }
                    else if (a.IsNumeric())
                    {
                        if (b.IsNumeric())
                        {
                            return SVType.INT64;
                        }
                    }
                    return SVType.STRING;
            }
            // Reached by non-scalar left operands (ARRAY, OBJECT, REFERENCE, ERROR) and by right
            // operands that a row has no entry for.
            if (a.TYPE() == SVType.REFERENCE || b.TYPE() == SVType.REFERENCE)
            {
                return SVType.REFERENCE;
            }
            return SVType.ERROR;
        } // GetComparisionType
        #endregion



        #region Free Memory functions
        /// <summary>
        /// Drops the payload: FreeArray empties a held list, FreeObject calls NullObject on a held
        /// object, and vDATA becomes null. The tag is left as it was, so callers set vTYPE
        /// themselves; until then the casts read the null payload as zero or "".
        /// </summary>
        public void FreeEverything()
        {
            // SVTYPE.ARRAY
            this.FreeArray();

            // SVTYPE.OBJECT
            this.FreeObject();

            vDATA = null;
        }
		/// <summary>
		/// The list is emptied through Clear before it is dropped, so anything
		/// else holding the same SVList sees it empty.
		/// </summary>
		public void FreeArray()
		{
			if(this.vTYPE==SVType.ARRAY)
			{
				if(this.vDATA!=null)
				{
					((SVList)vDATA).Clear();
					this.vDATA=null;
				}
			}
		}
        /// <summary>
        /// Acts only under the OBJECT tag, so a value that was retagged before freeing, as in
        /// ReInit, skips NullObject.
        /// </summary>
        public void FreeObject()
        {
            if (this.vTYPE == SVType.OBJECT)
            {
                if (this.vDATA != null)
                {
                    ((SVObject)vDATA).NullObject();
                    this.vDATA = null;
                }
            }
        }
        #endregion

        #region Set Value Methods
        /// <summary>
        /// Stores any .NET value under the type that matches it: another value is copied, a number
        /// or text keeps its own type, bytes become BINARY and anything else an OBJECT.
        /// </summary>
        public object this[int index] { set { SetValueAny(value); } }
        /// <summary>
        /// Picks the tag from iVal's runtime type. Null becomes the empty string, another
        /// SputnikValue is copied with CloneSV, a bool becomes BYTE 1 or 0 and an IntPtr becomes
        /// INT64. A DateTime becomes its OLE Automation date as DOUBLE, and a byte[] becomes a
        /// BINARY object holding a copy. Types without a case, such as decimal or a boxed enum,
        /// fall to the default and are held as an OBJECT.
        /// </summary>
        public void SetValueAny(object iVal)
        {
            switch (iVal)
            {
                case null: SetValueSTRING(""); break;
                // Cloning into itself would free the payload before reading it, so that case is
                // skipped and the value stays as it is.
                case SputnikValue sv: if (!ReferenceEquals(sv, this)) CloneSV(sv); break;
                case SputnikValueData data: SetValueAny(data.sv); break;
                case string s: SetValueSTRING(s); break;
                case char c: SetValueCHAR(c); break;
                case bool b: SetValueBYTE(b ? (byte)1 : (byte)0); break;
                case byte b: SetValueBYTE(b); break;
                case sbyte b: SetValueSBYTE(b); break;
                case short n: SetValueINT16(n); break;
                case int n: SetValueINT32(n); break;
                case long n: SetValueINT64(n); break;
                case ushort n: SetValueUINT16(n); break;
                case uint n: SetValueUINT32(n); break;
                case ulong n: SetValueUINT64(n); break;
                case float f: SetValueFLOAT(f); break;
                case double d: SetValueDOUBLE(d); break;
                case IntPtr p: SetValueINT64(p.ToInt64()); break;
                case DateTime t: SetValueDOUBLE(t.ToOADate()); break;
                case byte[] bytes: SetValueBinary(bytes); break;
                default: SetValueOBJECT(iVal, SVObjType.OBJECT); break;
            }
        }
        /// <summary>
        /// Converts iVal to the given tag with System.Convert, so strings are parsed and doubles
        /// rounded to nearest even: 2.5 gives INT32 2 and 3.5 gives 4. Out-of-range input or text
        /// that does not parse throws OverflowException or FormatException rather than falling back
        /// to zero as the casts do.
        /// </summary>
        public void SetValue(SVType xType, object iVal)
        {
            switch (xType)
            {
                case SVType.CHAR: SetValueCHAR(Convert.ToChar(iVal)); break;
                case SVType.BYTE: SetValueBYTE(Convert.ToByte(iVal)); break;
                case SVType.SBYTE: SetValueSBYTE(Convert.ToSByte(iVal)); break;
                case SVType.INT16: SetValueINT16(Convert.ToInt16(iVal)); break;
                case SVType.INT32: SetValueINT32(Convert.ToInt32(iVal)); break;
                case SVType.INT64: SetValueINT64(Convert.ToInt64(iVal)); break;
                case SVType.UINT16: SetValueUINT16(Convert.ToUInt16(iVal)); break;
                case SVType.UINT32: SetValueUINT32(Convert.ToUInt32(iVal)); break;
                case SVType.UINT64: SetValueUINT64(Convert.ToUInt64(iVal)); break;
                case SVType.FLOAT: SetValueFLOAT(Convert.ToSingle(iVal)); break;
                case SVType.DOUBLE: SetValueDOUBLE(Convert.ToDouble(iVal)); break;
                case SVType.STRING: SetValueSTRING(Convert.ToString(iVal)); break;
                // A reference passes the call on to its target, using the target's own type.
                // Types without a case are ignored.
                case SVType.REFERENCE: ((SputnikValue)this.vDATA).SetValue(((SputnikValue)this.vDATA).vTYPE, iVal); break;
                default: break;
            }
        }

        /// <summary>
        /// Pattern shared by the typed setters below except SetValueREFERENCE. A REFERENCE whose
        /// target is live passes the value on and returns, so writing through a link changes the
        /// linked variable. A REFERENCE with a null or disposed target falls through and is itself
        /// overwritten.
        /// </summary>
        public void SetValueCHAR(char iVal)
        {
            if (this.vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueCHAR(iVal);
                            return;
                        }
                    }
                }
            }
            // The old payload is freed only when the tag changes; under the same tag the boxed
            // value is simply replaced. Changing away from ARRAY empties the old list for every
            // holder.
            if (vTYPE != SVType.CHAR) FreeEverything();
            vTYPE = SVType.CHAR;
            vDATA = (char)iVal;
        }
        /// <summary>
        /// Also stores booleans, which the constructors and SetValueAny turn into 1 and 0.
        /// </summary>
        public void SetValueBYTE(byte iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueBYTE(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.BYTE) FreeEverything();
            vTYPE = SVType.BYTE;
            vDATA = iVal;
        }

        public void SetValueSBYTE(sbyte iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueSBYTE(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.SBYTE) FreeEverything();
            vTYPE = SVType.SBYTE;
            vDATA = iVal;
        }
        public void SetValueINT16(Int16 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueINT16(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.INT16) FreeEverything();
            vTYPE = SVType.INT16;
            vDATA = iVal;
        }
        /// <summary>
        /// Target of SetInt, setInt, addInt and the Int property.
        /// </summary>
        public void SetValueINT32(Int32 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueINT32(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.INT32) FreeEverything();
            vTYPE = SVType.INT32;
            vDATA = iVal;
        }
        /// <summary>
        /// Target of the long aliases such as IntSet, setLong, LongVal and num, and of arithmetic
        /// on integer strings.
        /// </summary>
        public void SetValueINT64(Int64 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueINT64(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.INT64) FreeEverything();
            vTYPE = SVType.INT64;
            vDATA = iVal;
        }
        public void SetValueUINT16(UInt16 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueUINT16(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.UINT16) FreeEverything();
            vTYPE = SVType.UINT16;
            vDATA = iVal;
        }
        public void SetValueUINT32(UInt32 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueUINT32(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.UINT32) FreeEverything();
            vTYPE = SVType.UINT32;
            vDATA = iVal;
        }
        public void SetValueUINT64(UInt64 iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueUINT64(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.UINT64) FreeEverything();
            vTYPE = SVType.UINT64;
            vDATA = iVal;
        }
        public void SetValueFLOAT(float iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueFLOAT(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.FLOAT) FreeEverything();
            vTYPE = SVType.FLOAT;
            vDATA = iVal;
        }
        /// <summary>
        /// Stores DateTime values from SetValueAny, the dValue property and the results of
        /// arithmetic on strings containing '.'.
        /// </summary>
        public void SetValueDOUBLE(double iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueDOUBLE(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.DOUBLE) FreeEverything();
            vTYPE = SVType.DOUBLE;
            vDATA = iVal;
        }
        public void SetStringValue(string iVal) { SetValueSTRING(iVal); }
        /// <summary>
        /// A null iVal is stored as given; SetValueAny maps null to "" before calling here.
        /// </summary>
        public void SetValueSTRING(string iVal)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueSTRING(iVal);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.STRING) FreeEverything();
            vTYPE = SVType.STRING;
            vDATA = iVal;
        }


        public void Assign_ptr(SputnikValue iVal) { SetValueREFERENCE(iVal); }
        /// <summary>
        /// Not forwarded: a REFERENCE is re-pointed rather than written through, and the old target
        /// is left untouched. Switching from another tag frees the old payload first, so an ARRAY
        /// turned into a link empties its list.
        /// </summary>
        public void SetValueREFERENCE(SputnikValue iVal)
        {
            if (vTYPE != SVType.REFERENCE) FreeEverything();
            vTYPE = SVType.REFERENCE;
            vDATA = iVal;
        }


        public void SetObject(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        public void SetObject(object iVal) { SetValueOBJECT(iVal, SVObjType.OBJECT); }
        public void setObject(object iVal, SVObjType iType) { SetValueOBJECT(iVal, iType); }
        public void setObject(object iVal) { SetValueOBJECT(iVal, SVObjType.OBJECT); }
        /// <summary>
        /// An existing OBJECT payload goes through FreeObject, so its NullObject runs before the
        /// new SVObject replaces it; other tags go through FreeEverything.
        /// </summary>
        public void SetValueOBJECT(Object iVal, SVObjType iType)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueOBJECT(iVal, iType);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.OBJECT) FreeEverything();
            else FreeObject();
            vTYPE = SVType.OBJECT;
            vDATA = new SVObject(iType, iVal);
        }

        /// <summary>
        /// Set() with no arguments makes an empty array, while Set(object) goes through
        /// SetValueAny.
        /// </summary>
        public void Set() { SetValueArray(); }
        public void MakeEmptyArray() { SetValueArray(); }
        public void SetArray() { SetValueArray(); }
        public void SetList() { SetValueArray(); }
        public void _val_list() { SetValueArray(); }
        public void BuildHASH() { SetValueArray(); }
        /// <summary>
        /// Always installs a new empty SVList. If the value was already an ARRAY, the old list is
        /// cleared first, so other holders of it see it empty too; through a live REFERENCE, the
        /// target becomes the array.
        /// </summary>
        public void SetValueArray()
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueArray();
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.ARRAY) FreeEverything();
            else FreeArray();
            vTYPE = SVType.ARRAY;
            vDATA = new SVList();
        }
        /// <summary>
        /// The bytes are copied into a new array with Buffer.BlockCopy, so later changes to the
        /// caller's array do not show in the value.
        /// </summary>
        public void SetValueBinary(byte[] bytes)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueBinary(bytes);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.OBJECT) FreeEverything();
            else FreeObject();
            vTYPE = SVType.OBJECT;
            byte[] xBytes = new byte[bytes.Length];
            Buffer.BlockCopy(bytes, 0, xBytes, 0, bytes.Length);
            vDATA = new SVObject(SVObjType.BINARY, xBytes);
        }
        /// <summary>
        /// Example: iSize 3 with defaultByte 0xFF gives three bytes of 255; iSize 0 gives an empty
        /// BINARY object.
        /// </summary>
        public void SetValueBinary(int iSize, byte defaultByte)
        {
            if (vTYPE == SVType.REFERENCE)
            {
                if (this.vDATA != null)
                {
                    SputnikValue tSV = (SputnikValue)this.vDATA;
                    if (tSV != null)
                    {
                        if (tSV.isDisposed() == false)
                        {
                            tSV.SetValueBinary(iSize, defaultByte);
                            return;
                        }
                    }
                }
            }
            if (vTYPE != SVType.OBJECT) FreeEverything();
            else FreeObject();
            vTYPE = SVType.OBJECT;
            byte[] bytes = new byte[iSize];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = defaultByte;
            }
            vDATA = new SVObject(SVObjType.BINARY, bytes);
        }


        #endregion

        #region Get Value Methods


        /// <summary>
        /// These aliases return null for a non-array. myList, getList, mklist and the SVList cast
        /// go through AsList instead, which turns a non-array into an empty array and loses its old
        /// value.
        /// </summary>
        public SVList GetList() { return GetArray(); }
        public SVList GetSVList() { return GetArray(); }
        public SVList ToList() { return GetArray(); }
        public SVList _list() { return GetArray(); }
        public SVList toSVList() { return GetArray(); }
        public SVList VAL { get { return GetArray(); } }
        public SVList ARR_SVLIST() { return GetArray(); }
        public SVList SVList() { return GetArray(); }
        public SVList values { get { return GetArray(); } }
        public SVList myList { get { return AsList(); } }
        public SVList LIST { get { return GetArray(); } }
        /// <summary>
        /// An explicit cast with a side effect: (SVList)x makes x an empty array when it was not
        /// one.
        /// </summary>
        public static explicit operator SVList(SputnikValue x) { return x.AsList(); }
        public SVList getList() { return AsList(); }
        /// <summary>
        /// The setter frees the old payload and installs value as is, without forwarding through a
        /// REFERENCE. Because FreeEverything clears the old list first, assigning the list the
        /// value already holds leaves it empty.
        /// </summary>
        public SVList arr { get { return GetArray(); } set { FreeEverything(); vTYPE = SVType.ARRAY; vDATA = value; } }
        /// <summary>
        /// The value's list; a value that is not an array becomes an empty one first.
        /// </summary>
        public SVList AsList()
        {
            // On a REFERENCE to a live non-array target, GetArray is null and SetValueArray passes
            // through, so the target becomes the empty array; a dead link is itself replaced by
            // one.
            if (GetArray() == null) SetValueArray();
            return GetArray();
        }
        public SVList mklist() { return AsList(); }
        /// <summary>
        /// Follows REFERENCE links recursively to a non-reference value. A null or disposed target
        /// ends the walk with null, as does any tag other than ARRAY.
        /// </summary>
        public SVList GetArray()
		{
			if(vTYPE==SVType.REFERENCE)
			{
				SputnikValue tSV = (SputnikValue)this.vDATA;
				if(tSV!= null)
				{
					if(tSV.isDisposed() == false)
					{
						return tSV.GetArray();
					}
				}
                return null;
			}	
			if(vTYPE!= SVType.ARRAY) return null;
			return (SVList)vDATA;
		}


        /// <summary>
        /// These go through objType, which reports ERROR when GetObject finds no SVObject, as for a
        /// non-OBJECT value or a dead link.
        /// </summary>
        public SVObjType GetObjType() { return objType; }
        public SVObjType ObjType { get { return objType; } }
        public SVObjType getObjectType() { return objType; }
        public SVObjType svo_getType() { return objType; }
        public static SVObjType getObjType(SputnikValue sv) { return sv.objType; }
        /// <summary>
        /// Takes the SVObject directly, so it can be used on GetObject's result; null gives ERROR.
        /// </summary>
        public static SVObjType getObjType(SVObject obj) { return obj == null ? SVObjType.ERROR : obj.Type; }
        // The object payload (SVObject converts to the object it holds).
        public SVObject GetObj() { return GetObject(); }
        public SVObject Object() { return GetObject(); }
        public SVObject getObject() { return GetObject(); }
        public SVObject getSVO() { return GetObject(); }
        public SVObject getVObject() { return GetObject(); }
        public SVObject r() { return GetObject(); }
        public SVObject OB { get { return GetObject(); } }
        public SVObject Obj { get { return GetObject(); } }
        public SVObject castObject { get { return GetObject(); } }
        public SVObject myObject { get { return GetObject(); } }
        public SVObject o { get { return GetObject(); } }
        public SVObject objValue { get { return GetObject(); } }
        public SVObject objectVar { get { return GetObject(); } }
        public SVObject oref { get { return GetObject(); } }
        public static SVObject GetObject(SputnikValue sv) { return sv.GetObject(); }
        public SVObject obj { get { return GetObject(); } }
        public SVObjType objType
        {
            get
            {
                SVObject obj = GetObject();
                return obj == null ? SVObjType.ERROR : obj.Type;
            }
        }
        /// <summary>
        /// Same link-following as GetArray: null for a non-OBJECT tag or a dead REFERENCE,
        /// otherwise the held SVObject itself.
        /// </summary>
        public SVObject GetObject()
        {
            if (vTYPE == SVType.REFERENCE)
            {
                SputnikValue tSV = (SputnikValue)this.vDATA;
                if (tSV != null)
                {
                    if (tSV.isDisposed() == false)
                    {
                        return tSV.GetObject();
                    }
                }
                return null;
            }
            if (vTYPE != SVType.OBJECT) return null;
            return (SVObject)vDATA;
        }
        /// <summary>
        /// The payload seen through a view; assigning to it stores the assigned value.
        /// </summary>
        public SputnikValueData value
        {
            // Each read builds a new SputnikValueData around this value.
            get { return new SputnikValueData(this); }
            // Copies value.sv in through SetValueAny, so the tag follows that value.
            set { SetValueAny(value.sv); }
        }
        /// <summary>
        /// Raw payload without conversion: for those tags it is the SVList, SVObject or linked
        /// SputnikValue instance itself, and it is null after Dispose.
        /// </summary>
        public Object GetDATA()
        {

            return vDATA;
        }
        /// <summary>
        /// Returns the payload boxed under its own CLR type and follows REFERENCE links; ARRAY,
        /// OBJECT and ERROR give null.
        /// </summary>
        public Object GetDATAObj()
        {
            switch (vTYPE)
            {
                case SVType.CHAR: return ((char)vDATA);
                case SVType.BYTE: return ((byte)vDATA);
                case SVType.SBYTE: return ((sbyte)vDATA);
                case SVType.INT16: return ((Int16)vDATA);
                case SVType.INT32: return ((Int32)vDATA);
                case SVType.INT64: return ((Int64)vDATA);
                case SVType.UINT16: return ((UInt16)vDATA);
                case SVType.UINT32: return ((UInt32)vDATA);
                case SVType.UINT64: return ((UInt64)vDATA);
                case SVType.FLOAT: return ((float)vDATA);
                case SVType.DOUBLE: return ((double)vDATA);
                case SVType.STRING: return ((string)vDATA);
                case SVType.REFERENCE: return ((SputnikValue)vDATA).GetDATAObj();
                default: return null;
            }
        }
        #endregion

        #region Change TYPE Methods
        /// <summary>
        /// Converts in place for scalar tags only. Asking for ARRAY, OBJECT, REFERENCE or ERROR
        /// does nothing, and so does asking for the current tag.
        /// </summary>
        public void ChangeToTYPE(SVType sTYPE)
        {
            if (this.vTYPE == sTYPE) return;
            switch (sTYPE)
            {
                case SVType.CHAR: ChangeToCHAR(); break;
                case SVType.BYTE: ChangeToBYTE(); break;
                case SVType.SBYTE: ChangeToSBYTE(); break;
                case SVType.INT16: ChangeToINT16(); break;
                case SVType.INT32: ChangeToINT32(); break;
                case SVType.INT64: ChangeToINT64(); break;
                case SVType.UINT16: ChangeToUINT16(); break;
                case SVType.UINT32: ChangeToUINT32(); break;
                case SVType.UINT64: ChangeToUINT64(); break;
                case SVType.FLOAT: ChangeToFLOAT(); break;
                case SVType.DOUBLE: ChangeToDOUBLE(); break;
                case SVType.STRING: ChangeToSTRING(); break;
                default: break;
            }
        }
        /// <summary>
        /// The ChangeTo methods read the value through the matching implicit cast and store the
        /// result under the new tag. A REFERENCE is thereby replaced by a snapshot of its target,
        /// leaving the target as it was. An ARRAY or OBJECT payload is dropped without
        /// FreeEverything, so a list is not cleared. A null payload becomes the type's zero.
        /// </summary>
        public void ChangeToCHAR()
        {
            if (vTYPE == SVType.CHAR) return;
            if (vDATA != null) vDATA = (char)this;
            else
            {
                const char defaultChar = '\0';
                vDATA = defaultChar;
            }
            vTYPE = SVType.CHAR;
        }
        public void ChangeToBYTE()
        {
            if (vTYPE == SVType.BYTE) return;
            // Example: INT32 300 becomes BYTE 44, and "-1" becomes BYTE 255 through the byte
            // cast's wrap.
            if (vDATA != null) vDATA = (byte)this;
            else
            {
                const byte defaultByte = 0;
                vDATA = defaultByte;
            }
            vTYPE = SVType.BYTE;
        }
        public void ChangeToSBYTE()
        {
            if (vTYPE == SVType.SBYTE) return;
            if (vDATA != null) vDATA = (sbyte)this;
            else
            {
                const sbyte defaultSByte = 0;
                vDATA = defaultSByte;
            }
            vTYPE = SVType.SBYTE;
        }
        public void ChangeToINT16()
        {
            if (vTYPE == SVType.INT16) return;
            if (vDATA != null) vDATA = (Int16)this;
            else
            {
                const Int16 defaultInt16 = 0;
                vDATA = defaultInt16;
            }
            vTYPE = SVType.INT16;
        }
        public void ChangeToINT32()
        {
            if (vTYPE == SVType.INT32) return;
            if (vDATA != null) vDATA = (Int32)this;
            else
            {
                const Int32 defaultInt32 = 0;
                vDATA = defaultInt32;
            }
            vTYPE = SVType.INT32;
        }
        public void ChangeToINT64()
        {
            if (vTYPE == SVType.INT64) return;
            // Text that Int64.Parse rejects, such as "1.5" or "abc", becomes 0.
            if (vDATA != null) vDATA = (Int64)this;
            else
            {
                const Int64 defaultInt64 = 0;
                vDATA = defaultInt64;
            }
            vTYPE = SVType.INT64;
        }
        public void ChangeToUINT16()
        {
            if (vTYPE == SVType.UINT16) return;
            if (vDATA != null) vDATA = (UInt16)this;
            else
            {
                const UInt16 defaultUInt16 = 0;
                vDATA = defaultUInt16;
            }
            vTYPE = SVType.UINT16;
        }
        public void ChangeToUINT32()
        {
            if (vTYPE == SVType.UINT32) return;
            if (vDATA != null) vDATA = (UInt32)this;
            else
            {
                const UInt32 defaultUInt32 = 0;
                vDATA = defaultUInt32;
            }
            vTYPE = SVType.UINT32;
        }
        public void ChangeToUINT64()
        {
            if (vTYPE == SVType.UINT64) return;
            if (vDATA != null) vDATA = (UInt64)this;
            else
            {
                const UInt64 defaultUInt64 = 0;
                vDATA = defaultUInt64;
            }
            vTYPE = SVType.UINT64;
        }
        public void ChangeToFLOAT()
        {
            if (vTYPE == SVType.FLOAT) return;
            if (vDATA != null) vDATA = (float)this;
            else
            {
                const float defaultFloat = 0.0f;
                vDATA = defaultFloat;
            }
            vTYPE = SVType.FLOAT;
        }
        public void ChangeToDOUBLE()
        {
            if (vTYPE == SVType.DOUBLE) return;
            // Text goes through the GetDouble string extension, so its accepted formats apply here
            // rather than Int64.Parse's.
            if (vDATA != null) vDATA = (double)this;
            else
            {
                const double defaultDouble = 0.0;
                vDATA = defaultDouble;
            }
            vTYPE = SVType.DOUBLE;
        }
        public void ChangeToSTRING()
        {
            if (vTYPE == SVType.STRING) return;
            // An ARRAY becomes its summary text, such as "Array[2]{0}2]", and an OBJECT its
            // description; the list or object itself is dropped.
            if (vDATA != null) vDATA = (string)this;
            else
            {
                const string defaultString = "";
                vDATA = defaultString;
            }
            vTYPE = SVType.STRING;
        }
        #endregion

        #region Operator Overloading
		// Operator Overloading -----------------------------------------------
#region OPERATOR !
        public static bool operator !(SputnikValue x)
        {
			// True when the Int64 reading is 0, which is not the negation of isTrue. !x is true
			// for "abc" and for DOUBLE 0.5 (both read as 0), and false for -1, which isTrue also
			// treats as false. A null x reads as 0, so !null is true.
			if(((Int64)x)==0){ return true; }
			else return false;
        }
#endregion
#region OPERATOR ==
		/// <summary>
		/// Defined as the negation of ==, so when GetComparisionType gives ERROR, as for a number
		/// against an ARRAY, != is true.
		/// </summary>
		public static bool operator !=(SputnikValue x, SputnikValue y)
		{
			if(x==y) return false;
			return true;
		}
        /// <summary>
        /// Two nulls are equal and one null is unequal; the object casts keep these checks from
        /// calling this operator again.
        /// </summary>
        public static bool operator ==(SputnikValue x,SputnikValue y)
        {	
			// X is NULL or Y is NULL
			if(((object)x)==null && ((object)y)==null) return true;
			if(((object)x)==null && ((object)y)!=null || ((object)x)!=null && ((object)y)==null ) return false;
			
			// Both sides are cast to the type GetComparisionType chooses, so equality is by value
			// after conversion: BYTE 3 equals STRING "3". Text is compared with string.Compare,
			// which is culture-sensitive.
			SVType returnType = x.GetComparisionType(x,y);

			switch(returnType)
			{
				case SVType.CHAR:	if((char)x==(char)y)		{return true;} return false;
				case SVType.BYTE:	if((byte)x==(byte)y)		{return true;} return false;
				case SVType.SBYTE:	if((sbyte)x==(sbyte)y)		{return true;} return false;
				case SVType.INT16:	if((Int16)x==(Int16)y)		{return true;} return false;
				case SVType.INT32:	if((Int32)x==(Int32)y)		{return true;} return false;
				case SVType.INT64:	if((Int64)x==(Int64)y)		{return true;} return false;
				case SVType.UINT16:	if((UInt16)x==(UInt16)y)	{return true;} return false;
				case SVType.UINT32:	if((UInt32)x==(UInt32)y)	{return true;} return false;
				case SVType.UINT64:	if((UInt64)x==(UInt64)y)	{return true;} return false;
				case SVType.FLOAT:	if((float)x==(float)y)		{return true;} return false;
				case SVType.DOUBLE:	if((double)x==(double)y)	{return true;} return false;
				case SVType.STRING:	if(string.Compare((string)x,(string)y)==0)	{return true;} return false;
				// Each side is resolved one link to its target and then compared with this same
				// operator, so the test is by value, not identity: a REFERENCE to INT32 5 equals
				// INT32 5. A disposed target makes the result false. A link with a null payload
				// leaves its side null, which this operator treats as unequal to a non-null side.
				case SVType.REFERENCE:
                    SputnikValue Xref = null;
                    SputnikValue Yref = null;
                        
                        if (x.TYPE() == SVType.REFERENCE)
                        {
                            if (x.vDATA != null)
                            {
                                Xref = (SputnikValue)x.vDATA;
                                if (Xref == null || Xref.isDisposed() == true) return false;
                            }
                        }
                        else
                        {
                            Xref = x;
                        }
                        if (y.TYPE() == SVType.REFERENCE)
                        {
                            if (y.vDATA != null)
                            {
                                Yref = (SputnikValue)y.vDATA;
                                if (Yref == null || Yref.isDisposed() == true) return false;
                            }
                        }
                        else
                        {
                            Yref = y;
                        }
                        
                        if (Xref == Yref) return true; 
                        return false;
				default: return false;
			}
        }
#endregion
#region OPERATOR >
        /// <summary>
        /// Same scheme as ==: both sides are cast to GetComparisionType's choice and compared,
        /// ERROR gives false, and REFERENCE sides are resolved one link and compared again with
        /// &gt;. So "10" &gt; "9" is true as INT64, and "b" &gt; "a" is true through
        /// string.Compare.
        /// </summary>
        public static bool operator >(SputnikValue x,SputnikValue y)
        {	
			SVType returnType = x.GetComparisionType(x,y);
			switch(returnType)
			{
				case SVType.CHAR:	if((char)x>(char)y)		{return true;} return false;
				case SVType.BYTE:	if((byte)x>(byte)y)		{return true;} return false;
				case SVType.SBYTE:	if((sbyte)x>(sbyte)y)		{return true;} return false;
				case SVType.INT16:	if((Int16)x>(Int16)y)		{return true;} return false;
				case SVType.INT32:	if((Int32)x>(Int32)y)		{return true;} return false;
				case SVType.INT64:	if((Int64)x>(Int64)y)		{return true;} return false;
				case SVType.UINT16:	if((UInt16)x>(UInt16)y)	{return true;} return false;
				case SVType.UINT32:	if((UInt32)x>(UInt32)y)	{return true;} return false;
				case SVType.UINT64:	if((UInt64)x>(UInt64)y)	{return true;} return false;
				case SVType.FLOAT:	if((float)x>(float)y)		{return true;} return false;
				case SVType.DOUBLE:	if((double)x>(double)y)	{return true;} return false;
				case SVType.STRING:	if(string.Compare((string)x,(string)y)>0)	{return true;} return false;
				case SVType.REFERENCE:
                    SputnikValue Xref = null;
                    SputnikValue Yref = null;
                            
                    if (x.TYPE() == SVType.REFERENCE)
                    {
                        if (x.vDATA != null)
                        {
                            Xref = (SputnikValue)x.vDATA;
                            if (Xref == null || Xref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Xref = x;
                    }
                    if (y.TYPE() == SVType.REFERENCE)
                    {
                        if (y.vDATA != null)
                        {
                            Yref = (SputnikValue)y.vDATA;
                            if (Yref == null || Yref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Yref = y;
                    }

                    if (Xref > Yref) return true;
                    return false;
				default: return false;
			}
			
        }
#endregion
#region OPERATOR <
        /// <summary>
        /// Mirror of &gt;. When there is no common type, as with an ARRAY operand, both &lt; and
        /// &gt; are false, so neither ordering holds.
        /// </summary>
        public static bool operator <(SputnikValue x,SputnikValue y)
        {	
			SVType returnType = x.GetComparisionType(x,y);
			switch(returnType)
			{
				case SVType.CHAR:	if((char)x<(char)y)		{return true;} return false;
				case SVType.BYTE:	if((byte)x<(byte)y)		{return true;} return false;
				case SVType.SBYTE:	if((sbyte)x<(sbyte)y)		{return true;} return false;
				case SVType.INT16:	if((Int16)x<(Int16)y)		{return true;} return false;
				case SVType.INT32:	if((Int32)x<(Int32)y)		{return true;} return false;
				case SVType.INT64:	if((Int64)x<(Int64)y)		{return true;} return false;
				case SVType.UINT16:	if((UInt16)x<(UInt16)y)	{return true;} return false;
				case SVType.UINT32:	if((UInt32)x<(UInt32)y)	{return true;} return false;
				case SVType.UINT64:	if((UInt64)x<(UInt64)y)	{return true;} return false;
				case SVType.FLOAT:	if((float)x<(float)y)		{return true;} return false;
				case SVType.DOUBLE:	if((double)x<(double)y)	{return true;} return false;
				case SVType.STRING:	if(string.Compare((string)x,(string)y)<0)	{return true;} return false;
				case SVType.REFERENCE:
                    SputnikValue Xref = null;
                    SputnikValue Yref = null;
                            
                    if (x.TYPE() == SVType.REFERENCE)
                    {
                        if (x.vDATA != null)
                        {
                            Xref = (SputnikValue)x.vDATA;
                            if (Xref == null || Xref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Xref = x;
                    }
                    if (y.TYPE() == SVType.REFERENCE)
                    {
                        if (y.vDATA != null)
                        {
                            Yref = (SputnikValue)y.vDATA;
                            if (Yref == null || Yref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Yref = y;
                    }

                    if (Xref < Yref) return true;
                    return false;
                default: return false;
			}			
        }
#endregion
#region OPERATOR >=
        /// <summary>
        /// &gt;= is its own table-driven test rather than the negation of &lt;; for an ERROR pair
        /// both are false.
        /// </summary>
        public static bool operator >=(SputnikValue x,SputnikValue y)
        {	
			SVType returnType = x.GetComparisionType(x,y);
			switch(returnType)
			{
				case SVType.CHAR:	if((char)x>=(char)y)		{return true;} return false;
				case SVType.BYTE:	if((byte)x>=(byte)y)		{return true;} return false;
				case SVType.SBYTE:	if((sbyte)x>=(sbyte)y)		{return true;} return false;
				case SVType.INT16:	if((Int16)x>=(Int16)y)		{return true;} return false;
				case SVType.INT32:	if((Int32)x>=(Int32)y)		{return true;} return false;
				case SVType.INT64:	if((Int64)x>=(Int64)y)		{return true;} return false;
				case SVType.UINT16:	if((UInt16)x>=(UInt16)y)	{return true;} return false;
				case SVType.UINT32:	if((UInt32)x>=(UInt32)y)	{return true;} return false;
				case SVType.UINT64:	if((UInt64)x>=(UInt64)y)	{return true;} return false;
				case SVType.FLOAT:	if((float)x>=(float)y)		{return true;} return false;
				case SVType.DOUBLE:	if((double)x>=(double)y)	{return true;} return false;
				case SVType.STRING:	if(string.Compare((string)x,(string)y)>=0)	{return true;} return false;
				case SVType.REFERENCE:
                    SputnikValue Xref = null;
                    SputnikValue Yref = null;
                            
                    if (x.TYPE() == SVType.REFERENCE)
                    {
                        if (x.vDATA != null)
                        {
                            Xref = (SputnikValue)x.vDATA;
                            if (Xref == null || Xref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Xref = x;
                    }
                    if (y.TYPE() == SVType.REFERENCE)
                    {
                        if (y.vDATA != null)
                        {
                            Yref = (SputnikValue)y.vDATA;
                            if (Yref == null || Yref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Yref = y;
                    }

                    if (Xref >= Yref) return true;
                    return false;
                default: return false;
			}	
        }
#endregion
#region OPERATOR <=
        /// <summary>
        /// Like &gt;=, this is table-driven; REFERENCE sides are resolved one link and compared
        /// again with &lt;=.
        /// </summary>
        public static bool operator <=(SputnikValue x,SputnikValue y)
        {	
			SVType returnType = x.GetComparisionType(x,y);
			switch(returnType)
			{
				case SVType.CHAR:	if((char)x<=(char)y)		{return true;} return false;
				case SVType.BYTE:	if((byte)x<=(byte)y)		{return true;} return false;
				case SVType.SBYTE:	if((sbyte)x<=(sbyte)y)		{return true;} return false;
				case SVType.INT16:	if((Int16)x<=(Int16)y)		{return true;} return false;
				case SVType.INT32:	if((Int32)x<=(Int32)y)		{return true;} return false;
				case SVType.INT64:	if((Int64)x<=(Int64)y)		{return true;} return false;
				case SVType.UINT16:	if((UInt16)x<=(UInt16)y)	{return true;} return false;
				case SVType.UINT32:	if((UInt32)x<=(UInt32)y)	{return true;} return false;
				case SVType.UINT64:	if((UInt64)x<=(UInt64)y)	{return true;} return false;
				case SVType.FLOAT:	if((float)x<=(float)y)		{return true;} return false;
				case SVType.DOUBLE:	if((double)x<=(double)y)	{return true;} return false;
				case SVType.STRING:	if(string.Compare((string)x,(string)y)<=0)	{return true;} return false;
				case SVType.REFERENCE:
                    SputnikValue Xref = null;
                    SputnikValue Yref = null;

                    if (x.TYPE() == SVType.REFERENCE)
                    {
                        if (x.vDATA != null)
                        {
                            Xref = (SputnikValue)x.vDATA;
                            if (Xref == null || Xref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Xref = x;
                    }
                    if (y.TYPE() == SVType.REFERENCE)
                    {
                        if (y.vDATA != null)
                        {
                            Yref = (SputnikValue)y.vDATA;
                            if (Yref == null || Yref.isDisposed() == true) return false;
                        }
                    }
                    else
                    {
                        Yref = y;
                    }

                    if (Xref <= Yref) return true;
                    return false;
                default: return false;
			}	
        }
#endregion
#region OPERATOR +
        /// <summary>
        /// Adds x2 into x and returns x itself; x2 is only read. A DOUBLE or FLOAT x2 first turns a
        /// non-DOUBLE, non-REFERENCE x into DOUBLE, so INT32 2 + DOUBLE 0.5 leaves x as DOUBLE 2.5,
        /// and even FLOAT + FLOAT gives DOUBLE. Otherwise x keeps its tag and x2 is cast to it, so
        /// INT32 2 + STRING "0.5" stays 2. CHAR, BYTE, SBYTE, ARRAY and OBJECT have no case and
        /// come back unchanged, so a boolean BYTE is not counted up by +.
        /// </summary>
        public static SputnikValue operator+(SputnikValue x,SputnikValue x2)
        {	
			if((x2.vTYPE==SVType.DOUBLE || x2.vTYPE == SVType.FLOAT))
			{
				if(x.vTYPE != SVType.REFERENCE && x.vTYPE != SVType.DOUBLE)
				{
					// isFloat is true for any FLOAT or DOUBLE tag, so this check passes whenever
					// the tag test above has.
					if(x2.isFloat())
					{
						x.ChangeToDOUBLE();
						// After the promotion x is DOUBLE, so the recursive call takes the DOUBLE
						// case and does not promote again.
						x = x + x2;
						return x;
					}
				}
			}

			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16	+= (short)x2;		x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32	+= (int)x2;			x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64	+= (Int64)x2;		x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16	+= (UInt16)x2;		x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32	+= (UInt32)x2;		x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64	+= (UInt64)x2;		x.vDATA = uint64;	break;
				case SVType.FLOAT:	float	flt		= (float)x;		flt		+= (float)x2;		x.vDATA = flt;		break;
				case SVType.DOUBLE:	double	dbl		= (double)x;	dbl		+= (double)x2;		x.vDATA = dbl;		break;
				// A STRING x is replaced by a number. With a '.' it is read as double and stored
				// as DOUBLE; otherwise it goes through Int64.Parse (0 on failure) and is stored as
				// INT64. So "7" + "3" gives INT64 10 and "abc" + 5 gives 5; joining text is
				// Concat's job.
				case SVType.STRING:
                    if (x.isFloat() == true)
                    {
                        double sflt = (double)x;
                        sflt += (double)x2;
                        x.SetValueDOUBLE(sflt);
                    }
                    else
                    {
                        Int64 sint = (Int64)x;
                        sint += (Int64)x2;
                        x.SetValueINT64(sint);
                    }
                    break;
				// Adds into the live target, while x itself stays the link and is what is
				// returned; the assignment only rebinds a local, since + has already changed the
				// target.
				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef + x2;} break;
				default: break;
			}
			return x;
        }
#endregion
#region OPERATOR -
		/// <summary>
		/// Same promotion and string rules as +: STRING "10" - 4 gives INT64 6, and INT32 5 -
		/// DOUBLE 0.5 gives DOUBLE 4.5.
		/// </summary>
		public static SputnikValue operator-(SputnikValue x,SputnikValue x2)
		{
			if((x2.vTYPE==SVType.DOUBLE || x2.vTYPE == SVType.FLOAT))
			{
				if(x.vTYPE != SVType.REFERENCE && x.vTYPE != SVType.DOUBLE)
				{
					if(x2.isFloat())
					{
						x.ChangeToDOUBLE();
						x = x - x2;
						return x;
					}
				}
			}

			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16	-= (short)x2;		x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32	-= (int)x2;			x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64	-= (Int64)x2;		x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16	-= (UInt16)x2;		x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32	-= (UInt32)x2;		x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64	-= (UInt64)x2;		x.vDATA = uint64;	break;
				case SVType.FLOAT:	float	flt		= (float)x;		flt		-= (float)x2;		x.vDATA = flt;		break;
				case SVType.DOUBLE:	double	dbl		= (double)x;	dbl		-= (double)x2;		x.vDATA = dbl;		break;

				case SVType.STRING:
                    if (x.isFloat() == true)
                    {
                        double sflt = (double)x;
                        sflt -= (double)x2;
                        x.SetValueDOUBLE(sflt);
                    }
                    else
                    {
                        Int64 sint = (Int64)x;
                        sint -= (Int64)x2;
                        x.SetValueINT64(sint);
                    }
                    break;
				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef - x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR *
		/// <summary>
		/// Same rules as +: INT32 3 * DOUBLE 1.5 gives DOUBLE 4.5, while INT32 3 * STRING "1.5"
		/// gives INT32 0, because the string fails integer parsing and reads as 0.
		/// </summary>
		public static SputnikValue operator*(SputnikValue x,SputnikValue x2)
		{
			if((x2.vTYPE==SVType.DOUBLE || x2.vTYPE == SVType.FLOAT))
			{
				if(x.vTYPE != SVType.REFERENCE && x.vTYPE != SVType.DOUBLE)
				{
					if(x2.isFloat())
					{
						x.ChangeToDOUBLE();
						x = x * x2;
						return x;
					}
				}
			}

			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16	*= (short)x2;		x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32	*= (int)x2;			x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64	*= (Int64)x2;		x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16	*= (UInt16)x2;		x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32	*= (UInt32)x2;		x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64	*= (UInt64)x2;		x.vDATA = uint64;	break;
				case SVType.FLOAT:	float	flt		= (float)x;		flt		*= (float)x2;		x.vDATA = flt;		break;
				case SVType.DOUBLE:	double	dbl		= (double)x;	dbl		*= (double)x2;		x.vDATA = dbl;		break;
				case SVType.STRING:
                    if (x.isFloat() == true)
                    {
                        double sflt = (double)x;
                        sflt *= (double)x2;
                        x.SetValueDOUBLE(sflt);
                    }
                    else
                    {
                        Int64 sint = (Int64)x;
                        sint *= (Int64)x2;
                        x.SetValueINT64(sint);
                    }
                    break;
				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef * x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR /
		/// <summary>
		/// Integer tags divide with truncation, so INT32 7 / 2 gives 3. An integer zero divisor,
		/// including text that fails to parse, throws DivideByZeroException. A DOUBLE divisor
		/// promotes x first, so 7 / 2.0 gives 3.5.
		/// </summary>
		public static SputnikValue operator/(SputnikValue x,SputnikValue x2)
		{
			if((x2.vTYPE==SVType.DOUBLE || x2.vTYPE == SVType.FLOAT))
			{
				if(x.vTYPE != SVType.REFERENCE && x.vTYPE != SVType.DOUBLE)
				{
					if(x2.isFloat())
					{
						x.ChangeToDOUBLE();
						x = x / x2;
						return x;
					}
				}
			}

			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16	/= (short)x2;		x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32	/= (int)x2;			x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64	/= (Int64)x2;		x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16	/= (UInt16)x2;		x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32	/= (UInt32)x2;		x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64	/= (UInt64)x2;		x.vDATA = uint64;	break;
				case SVType.FLOAT:	float	flt		= (float)x;		flt		/= (float)x2;		x.vDATA = flt;		break;
				case SVType.DOUBLE:	double	dbl		= (double)x;	dbl		/= (double)x2;		x.vDATA = dbl;		break;

				case SVType.STRING:
                    if (x.isFloat() == true)
                    {
                        double sflt = (double)x;
                        sflt /= (double)x2;
                        x.SetValueDOUBLE(sflt);
                    }
                    else
                    {
                        Int64 sint = (Int64)x;
                        sint /= (Int64)x2;
                        x.SetValueINT64(sint);
                    }
                    break;
				case SVType.REFERENCE: if(x.vDATA!=null)  { 
						SputnikValue xSVRef = (SputnikValue)x.vDATA;  
						if(xSVRef!=null && xSVRef.isDisposed() == false) 
						{
							xSVRef = xSVRef / x2;
						}
					} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR %
		/// <summary>
		/// There is no floating promotion here: the divisor is cast to x's tag, so INT32 7 % DOUBLE
		/// 2.5 uses 2 and gives 1, while DOUBLE 7 % 2.5 gives 2.
		/// </summary>
		public static SputnikValue operator%(SputnikValue x,SputnikValue x2)
		{
			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16		= (short)x;		int16	%= (short)x2;	x.vDATA = int16;	break;
				case SVType.INT32:	int		int32		= (int)x;		int32	%= (int)x2;		x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64		= (Int64)x;		int64	%= (Int64)x2;	x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16		= (UInt16)x;	uint16	%= (UInt16)x2;	x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32		= (UInt32)x;	uint32	%= (UInt32)x2;	x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64		= (UInt64)x;	uint64	%= (UInt64)x2;	x.vDATA = uint64;	break;
				case SVType.FLOAT:	float	flt		= (float)x;		flt		%= (float)x2;	x.vDATA = flt;		break;
				case SVType.DOUBLE:	double	dbl		= (double)x;	dbl		%= (double)x2;	x.vDATA = dbl;		break;

				case SVType.STRING:
                    if (x.isFloat() == true)
                    {
                        double sflt = (double)x;
                        sflt %= (double)x2;
                        x.SetValueDOUBLE(sflt);
                    }
                    else
                    {
                        Int64 sint = (Int64)x;
                        sint %= (Int64)x2;
                        x.SetValueINT64(sint);
                    }
                    break;
				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef % x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR ^
		/// <summary>
		/// Integer tags XOR as usual, and CHAR, BYTE and SBYTE come back unchanged. FLOAT and
		/// DOUBLE XOR their truncated integer values and then reinterpret the result as raw bits
		/// rather than converting it: FLOAT 3.0 ^ 1 gives the float whose bit pattern is 2, about
		/// 2.8e-45. A STRING becomes INT64.
		/// </summary>
		public static SputnikValue operator^(SputnikValue x,SputnikValue x2)
		{
			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16^=(short)x2;	x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32^=(int)x2;		x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64^=(Int64)x2;	x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16^=(UInt16)x2;	x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32^=(UInt32)x2;	x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64^=(UInt64)x2;	x.vDATA = uint64;	break;
				case SVType.FLOAT:	Int32		flt		= (Int32)x;			flt^=(Int32)x2;			x.vDATA = BitConverter.ToSingle(BitConverter.GetBytes(flt), 0);		break;
				case SVType.DOUBLE:	Int64		dbl		= (Int64)x;			dbl^=(Int64)x2;			x.vDATA = BitConverter.Int64BitsToDouble(dbl);		break;
				case SVType.STRING:	Int64	sint	= (Int64)x;		sint^=(Int64)x2;	x.SetValueINT64(sint); break;

				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef ^ x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR &
		/// <summary>
		/// Same shape as ^: INT32 6 &amp; 3 gives 2, and FLOAT 6.0 &amp; 3 gives bit pattern 2
		/// reinterpreted as a float, not 2.0.
		/// </summary>
		public static SputnikValue operator&(SputnikValue x,SputnikValue x2)
		{
			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16	&= (short)x2;	x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32	&= (int)x2;		x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64	&= (Int64)x2;	x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16	&= (UInt16)x2;	x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32	&= (UInt32)x2;	x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64	&= (UInt64)x2;	x.vDATA = uint64;	break;
				case SVType.FLOAT:	Int32		flt		= (Int32)x;			flt		&= (Int32)x2;			x.vDATA = BitConverter.ToSingle(BitConverter.GetBytes(flt), 0);		break;
				case SVType.DOUBLE:	Int64		dbl		= (Int64)x;			dbl		&= (Int64)x2;			x.vDATA = BitConverter.Int64BitsToDouble(dbl);		break;
				case SVType.STRING:	Int64	sint	= (Int64)x;		sint	&= (Int64)x2;	x.SetValueINT64(sint); break;
				case SVType.REFERENCE: if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef & x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region OPERATOR |
		/// <summary>
		/// Same shape as ^ and &amp;: STRING "4" | 1 gives INT64 5.
		/// </summary>
		public static SputnikValue operator|(SputnikValue x,SputnikValue x2)
		{
			switch(x.vTYPE)
			{
				case SVType.INT16:	short	int16	= (short)x;		int16 |= (short)x2;	x.vDATA = int16;	break;
				case SVType.INT32:	int		int32	= (int)x;		int32 |= (int)x2;		x.vDATA = int32;	break;
				case SVType.INT64:	Int64	int64	= (Int64)x;		int64 |= (Int64)x2;	x.vDATA = int64;	break;
				case SVType.UINT16:	UInt16	uint16	= (UInt16)x;	uint16 |= (UInt16)x2;	x.vDATA = uint16;	break;
				case SVType.UINT32:	UInt32	uint32	= (UInt32)x;	uint32 |= (UInt32)x2;	x.vDATA = uint32;	break;
				case SVType.UINT64:	UInt64	uint64	= (UInt64)x;	uint64 |= (UInt64)x2;	x.vDATA = uint64;	break;
				case SVType.FLOAT:	Int32		flt		= (Int32)x;			flt		|= (Int32)x2;			x.vDATA = BitConverter.ToSingle(BitConverter.GetBytes(flt), 0);		break;
				case SVType.DOUBLE:	Int64		dbl		= (Int64)x;			dbl		|= (Int64)x2;			x.vDATA = BitConverter.Int64BitsToDouble(dbl);		break;
				case SVType.STRING:	Int64	sint	= (Int64)x;		sint |= (Int64)x2;		x.SetValueINT64(sint);	break;

				case SVType.REFERENCE:if(x.vDATA!=null)  { SputnikValue xSVRef = (SputnikValue)x.vDATA;  if(xSVRef!=null && xSVRef.isDisposed() == false) xSVRef = xSVRef | x2;} break;
				default: break;
			}
			return x;
		}
#endregion
#region Cast OPERATORS
		#region CHAR
		/// <summary>
		/// The char and numeric casts share a layout. Null or a null payload gives zero; each
		/// scalar tag is cast across; text is read inside a try, with failures giving zero; a
		/// REFERENCE reads its target; and ARRAY, OBJECT and other tags give zero. For char, a
		/// STRING gives its first character ("" gives '\0'), and FLOAT or DOUBLE are truncated
		/// first.
		/// </summary>
		public static implicit operator char (SputnikValue x)
		{
			// x==null goes through the overloaded ==, whose object-level checks handle null.
			if(x==null || x.vDATA==null) return '\0';									
			char returnVal = '\0';

			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(char)x.vDATA; return returnVal;
				case SVType.SBYTE:	returnVal=(char)((sbyte)x.vDATA) ;return returnVal;
				case SVType.BYTE:	returnVal=(char)((byte)x.vDATA);return returnVal;
				case SVType.INT16:	returnVal=(char)((Int16)x.vDATA);return returnVal;
				case SVType.INT32:	returnVal=(char)((Int32)x.vDATA);return returnVal;
				case SVType.INT64:	returnVal=(char)((Int64)x.vDATA);return returnVal;
				case SVType.UINT16:	returnVal=(char)((UInt16)x.vDATA);return returnVal;
				case SVType.UINT32:	returnVal=(char)((UInt32)x.vDATA);return returnVal;
				case SVType.UINT64:	returnVal=(char)((UInt64)x.vDATA);return returnVal;
				case SVType.FLOAT:	returnVal=(char)(Int32)((float)x.vDATA);return returnVal;
				case SVType.DOUBLE:	returnVal=(char)(Int64)((double)x.vDATA);return returnVal;
				case SVType.STRING:
                    string tmpString = ((string)x.vDATA);
                    if (tmpString.Length > 0)
                    {
                        returnVal = tmpString[0];
                    } return returnVal;

				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (char)(SputnikValue)x.vDATA;
                    }
                    catch { }
                    
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
	
			}
		}
		#endregion
		#region BYTE
		/// <summary>
		/// Integral values keep only their low byte: INT32 300 gives 44 and INT32 -1 gives 255.
		/// Text is parsed as Int64 after removing '\0' characters and then truncated the same way,
		/// so "300" gives 44 and "1.5" gives 0.
		/// </summary>
		public static implicit operator byte (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			byte returnVal = 0; 
		
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(byte)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(byte)(sbyte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(byte)(short)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(byte)(int)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(byte)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(byte)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(byte)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(byte)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(byte)(int)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(byte)(Int64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        // Int64.Parse accepts surrounding white space and a leading sign in the
                        // current culture; out-of-range text throws OverflowException, which the
                        // catch also turns into 0.
                        returnVal = (byte)Int64.Parse(((string)x.vDATA).Replace("\0", ""));
                    } 
                    catch {}
                    return returnVal;

				case SVType.REFERENCE:
                    try
                    {
                        returnVal=(byte)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region SBYTE
		/// <summary>
		/// Same as the byte cast but signed: INT32 200 gives -56.
		/// </summary>
		public static implicit operator sbyte (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			sbyte returnVal = 0; 
		
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(sbyte)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(sbyte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(sbyte)(byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(sbyte)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(sbyte)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(sbyte)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(sbyte)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(sbyte)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(sbyte)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(sbyte)(int)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(sbyte)(Int64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (sbyte)Int64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }   
                    return returnVal;

				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (sbyte)(SputnikValue)x.vDATA;
                    } 
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region INT16
		/// <summary>
		/// Narrowing keeps the low 16 bits: INT32 70000 gives 4464.
		/// </summary>
		public static implicit operator Int16 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			Int16 returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(Int16)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(Int16)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(Int16)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(Int16)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(Int16)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(Int16)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(Int16)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(Int16)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(Int16)(Int32)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(Int16)(Int64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (Int16)Int64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }
                    return returnVal;

				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (Int16)(SputnikValue)x.vDATA;
                    }
                    catch 
                    {}
                    
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region INT32
		/// <summary>
		/// DOUBLE goes through Int64 before narrowing, so 3.9 gives 3 and -3.9 gives -3; FLOAT is
		/// cast directly.
		/// </summary>
		public static implicit operator Int32 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;		
			Int32 returnVal = 0; 

			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(Int32)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(Int32)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(Int32)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(Int32)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(Int32)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(Int32)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(Int32)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(Int32)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(Int32)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(Int32)(Int64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (Int32)Int64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }   
                    return returnVal;

				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (Int32)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region INT64
		/// <summary>
		/// The widest signed cast; UINT64 values above Int64.MaxValue wrap negative. Text without a
		/// decimal point is parsed exactly, while "1.5" gives 0.
		/// </summary>
		public static implicit operator Int64 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			Int64 returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(Int64)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(Int64)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(Int64)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(Int64)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(Int64)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(Int64)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(Int64)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(Int64)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(Int64)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(Int64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = Int64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch
                    {}   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (Int64)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region UINT16
		/// <summary>
		/// Text is parsed with UInt64.Parse, so "-1" gives 0 here, though the signed casts read it
		/// as -1.
		/// </summary>
		public static implicit operator UInt16 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;
			UInt16 returnVal = 0; 

			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(UInt16)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(UInt16)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(UInt16)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(UInt16)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(UInt16)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(UInt16)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(UInt16)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(UInt16)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(UInt16)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(UInt16)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (UInt16)UInt64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (UInt16)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region UINT32
		/// <summary>
		/// INT32 -1 gives 4294967295, while "-1" gives 0 for the same reason as in the UInt16 cast.
		/// </summary>
		public static implicit operator UInt32 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			UInt32 returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(UInt32)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(UInt32)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(UInt32)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(UInt32)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(UInt32)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(UInt32)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(UInt32)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(UInt32)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(UInt32)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (UInt32)UInt64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (UInt32)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region UINT64
		/// <summary>
		/// A negative INT64 wraps to a large value: -1 gives 18446744073709551615.
		/// </summary>
		public static implicit operator UInt64 (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			UInt64 returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(UInt64)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(UInt64)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(UInt64)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(UInt64)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(UInt64)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(UInt64)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(UInt64)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(UInt64)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = UInt64.Parse(((string)x.vDATA).Replace("\0", ""));
                    }
                    catch { }   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (UInt64)(SputnikValue)x.vDATA;
                    } catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region FLOAT
		/// <summary>
		/// Text goes through the GetDouble string extension and is narrowed to float; a throwing
		/// parse gives 0.
		/// </summary>
		public static implicit operator float (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;									
			float returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(float)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(float)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(float)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(float)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(float)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(float)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(float)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(float)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(float)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(float)(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = (float)((string)x.vDATA).GetDouble();
                    }
                    catch { }   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (float)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion
		#region DOUBLE
		/// <summary>
		/// Number-reading aliases: the int ones truncate through the Int32 cast and the long ones
		/// through Int64.
		/// </summary>
		public double ToDouble() { return (double)this; }
		public int GetInt() { return (int)this; }
		public int getInt() { return (int)this; }
		public static int getInt(SputnikValue sv) { return (int)sv; }
		public static int SvToInt(SputnikValue sv) { return (int)sv; }
		public int toInt() { return (int)this; }
		public long ToLong() { return (long)this; }
		public long getLong() { return (long)this; }
		public long svGetLong() { return (long)this; }
		public string svGetString() { return (string)this; }
		public long toNative() { return (long)this; }
		public double numberValue { get { return (double)this; } }
		/// <summary>
		/// num, iv and Int write back under a fixed tag, INT64 or INT32, whatever the value held
		/// before.
		/// </summary>
		public long num { get { return (long)this; } set { SetValueINT64(value); } }
		public double dValue { get { return (double)this; } set { SetValueDOUBLE(value); } }
		public long iv { get { return (long)this; } set { SetValueINT64(value); } }
		public int Int { get { return (int)this; } set { SetValueINT32(value); } }
		/// <summary>
		/// DEREF_SV, Deref and getVar all return c.GetSV(mystack) unchanged.
		/// </summary>
		public static SputnikValue DEREF_SV(Computable c, STACK mystack) { return c.GetSV(mystack); }
		public static SputnikValue Deref(Computable c, STACK mystack) { return c.GetSV(mystack); }
		public int GetInteger() { return (int)this; }
		public static int getint(SputnikValue sv) { return (int)sv; }
		public static string getstr(SputnikValue sv) { return (string)sv; }
		public static SputnikValue getVar(Computable c, STACK mystack) { return c.GetSV(mystack); }
		/// <summary>
		/// Integral tags convert exactly up to 2^53; text goes through GetDouble, with failures
		/// giving 0.
		/// </summary>
		public static implicit operator double (SputnikValue x)
		{
			if(x==null || x.vDATA==null) return 0;		
			double returnVal = 0; 
			
			switch(x.vTYPE)
			{
				case SVType.CHAR:	returnVal=(double)(char)x.vDATA;return returnVal;
				case SVType.SBYTE:	returnVal=(double)(SByte)x.vDATA;return returnVal;
				case SVType.BYTE:	returnVal=(double)(Byte)x.vDATA;return returnVal;
				case SVType.INT16:	returnVal=(double)(Int16)x.vDATA;return returnVal;
				case SVType.INT32:	returnVal=(double)(Int32)x.vDATA;return returnVal;
				case SVType.INT64:	returnVal=(double)(Int64)x.vDATA;return returnVal;
				case SVType.UINT16:	returnVal=(double)(UInt16)x.vDATA;return returnVal;
				case SVType.UINT32:	returnVal=(double)(UInt32)x.vDATA;return returnVal;
				case SVType.UINT64:	returnVal=(double)(UInt64)x.vDATA;return returnVal;
				case SVType.FLOAT:	returnVal=(double)(float)x.vDATA;return returnVal;
				case SVType.DOUBLE:	returnVal=(double)x.vDATA;return returnVal;
				case SVType.STRING:
                    try
                    {
                        returnVal = ((string)x.vDATA).GetDouble();
                    }
                    catch { }   
                    return returnVal;
                    
				case SVType.REFERENCE:
                    try
                    {
                        returnVal = (double)(SputnikValue)x.vDATA;
                    }
                    catch{}
                    return returnVal;
				case SVType.ARRAY:return returnVal;
				case SVType.OBJECT:return returnVal;
				default:return returnVal;
			}
		}
		#endregion

		#region STRING
        /// <summary>
        /// ToString, and so string.Format and interpolation, use the implicit string cast, so an
        /// ARRAY prints as its summary and a disposed value as "".
        /// </summary>
        public override string ToString() { return (string)this; }
        public string StringValue { get { return (string)this; } }
        /// <summary>
        /// s and sValue store a STRING on write.
        /// </summary>
        public string s { get { return (string)this; } set { SetValueSTRING(value); } }
        public string AsString() { return (string)this; }
        public string ConvertToString() { return (string)this; }
        public string GetString() { return (string)this; }
        public static string GetString(SputnikValue sv) { return (string)sv; }
        public string GetStringValue() { return (string)this; }
        public string GetVarString() { return (string)this; }
        public string STRVAL() { return (string)this; }
        public string cast_string() { return (string)this; }
        public string getString() { return (string)this; }
        public string str() { return (string)this; }
        public string toStr() { return (string)this; }
        public string toString() { return (string)this; }
        public string stringValue { get { return (string)this; } }
        public string sv_string { get { return (string)this; } }
        public string sValue { get { return (string)this; } set { SetValueSTRING(value); } }
        public string _val_string() { return (string)this; }
        public void _val_string(string iVal) { SetValueSTRING(iVal); }
        public string String() { return (string)this; }
        public string Str() { return (string)this; }
        /// <summary>
        /// Read-only, and despite the name an Int32 through the int cast: "abc" gives 0 and DOUBLE
        /// 2.9 gives 2.
        /// </summary>
        public int number { get { return (int)this; } }
        /// <summary>
        /// Numbers use ToString() with the current culture, so a DOUBLE 1.5 can print as "1,5",
        /// while IsInteger and isFloat look only for '.'. A REFERENCE prints its target.
        /// </summary>
        public static implicit operator string(SputnikValue x)
        {
			if(x==null || x.vDATA==null) return "";							
						
			switch(x.vTYPE)
			{
				case SVType.CHAR:	char	vchar	= (char)x.vDATA;			return vchar.ToString();
				case SVType.SBYTE:	sbyte	vsbyte	= (sbyte)x.vDATA;		return vsbyte.ToString();
				case SVType.BYTE:	byte	vbyte	= (byte)x.vDATA;		return vbyte.ToString();
				case SVType.INT16:	Int16	vint16	= (Int16)x.vDATA;		return vint16.ToString();
				case SVType.INT32:	Int32	vint32	= (Int32)x.vDATA;		return vint32.ToString();
				case SVType.INT64:	Int64	vint64	= (Int64)x.vDATA;		return vint64.ToString();
				case SVType.UINT16:	UInt16	vuint16	= (UInt16)x.vDATA;		return vuint16.ToString();
				case SVType.UINT32:	UInt32	vuint32	= (UInt32)x.vDATA;		return vuint32.ToString();
				case SVType.UINT64:	UInt64	vuint64	= (UInt64)x.vDATA;		return vuint64.ToString();
				case SVType.FLOAT:	float	vfloat	= (float)x.vDATA;		return vfloat.ToString();
				case SVType.DOUBLE:	double	vdouble	= (double)x.vDATA;		return vdouble.ToString();
				case SVType.STRING:	return ((string)x.vDATA);
				// A REFERENCE prints its target's text; a link whose target is null prints "".
				case SVType.REFERENCE:  string rStr = ""; try { rStr = (string)(SputnikValue)x.vDATA; } catch { }  return rStr;
				// The format is "Array[" + indexed count + "]{" + keyed count + "}" + their sum +
				// "]". Example: counts 2 and 3 give "Array[2]{3}5]".
				case SVType.ARRAY:		return "Array["+((SVList)x.vDATA).Count()+"]{"+((SVList)x.vDATA).HashCount()+"}"+(((SVList)x.vDATA).Count()+((SVList)x.vDATA).HashCount())+"]";
				// Each OBJECT kind has its own description, and a kind without a branch gives "".
				case SVType.OBJECT:
					if(((SVObject)x.vDATA).Type == SVObjType.BINARY)
					{
						// A BINARY object prints only its byte count, for example "[BINARY Object:
						// 3]" for three bytes.
						return "[BINARY Object: "+((byte[])((SVObject)x.vDATA).oVal).Length+"]";
					}
					else if((byte)((SVObject)x.vDATA).Type == 0)
					{
						// An SVObjType whose numeric value is 0 prints as a NULL object with its
						// ID.
						return "[NULL Object: "+((SVObject)x.vDATA).ID+"]";
					}
					else if(((SVObject)x.vDATA).Type == SVObjType.ASSEMBLY)
					{
						Assembly tmpassembly = (Assembly)((SVObject)x.vDATA).oVal;
						if(tmpassembly==null)
						{
							return "[ASSEMBLY Object:NULL]";
						}
						else
						{
							// GetType here returns the runtime class of the Assembly object, not a
							// type inside the assembly.
							return "[ASSEMBLY Object: namespace="+tmpassembly.GetName()+", ["+tmpassembly.GetType().ToString()+"]]";
						}
					}
					else if(((SVObject)x.vDATA).Type == SVObjType.METHOD)
					{
						CallMethod tmpmethod = (CallMethod)((SVObject)x.vDATA).oVal;
						if(tmpmethod==null)
						{
							return "[METHOD Object:NULL]";
						}
						else
						{
							// Prints the CallMethod's nSpace, nClass and nMethod joined with dots.
							return "[METHOD Object: "+tmpmethod.nSpace+"."+tmpmethod.nClass+"."+tmpmethod.nMethod+"]";
						}
					}
					else if(((SVObject)x.vDATA).Type == SVObjType.GUIOBJECT)
					{
						GUIObject tmpGUIObj = (GUIObject)((SVObject)x.vDATA).oVal;
						if(tmpGUIObj==null)
						{
							return "[GUIOBJECT Object:NULL]";
						}
						else
						{
							return "[GUIOBJECT Object: ["+tmpGUIObj.ToString()+"]]";
						}
					}
					else if(((SVObject)x.vDATA).Type == SVObjType.DLLSTRUCT)
					{
                        return "[DLLSTRUCT Object: SIZE=" + ((DLLStruct)((SVObject)x.vDATA).oVal).TotalBytes + ", PTR=" + ((DLLStruct)((SVObject)x.vDATA).oVal).structPTR + "]";
					}
                    else if (((SVObject)x.vDATA).Type == SVObjType.SOCKET)
                    {
                        SputnikSocket tmpSocket = (SputnikSocket)((SVObject)x.vDATA).oVal;
                        return "[SOCKET Object: IP=" + tmpSocket.AF + ", PORT=" + tmpSocket.PT + ", TYPE=" + tmpSocket.ST + "]";
                    }
                    else if (((SVObject)x.vDATA).Type == SVObjType.STREAM)
                    {
                        // The payload is cast to MemoryStream; reading Length and Position leaves
                        // the stream where it was.
                        System.IO.MemoryStream tmpStream = (System.IO.MemoryStream)((SVObject)x.vDATA).oVal;
                        return "[STREAM Object: LEN=" + tmpStream.Length + ", POS=" + tmpStream.Position + "]";
                    }
                    else if (((SVObject)x.vDATA).Type == SVObjType.OBJECT)
					{
                        // Names only the held object's runtime class, not its contents.
                        return "[CLASS "+((SVObject)x.vDATA).oVal.GetType().Name+"]]";
					}
                    else if (((SVObject)x.vDATA).Type == SVObjType.MYSQL)
                    {
                        return "[MYSQL Connection Object]";
                    }
                    else if (((SVObject)x.vDATA).Type == SVObjType.MYSQLDATA)
                    {
                        return "[MYSQL DATA Object]";
                    }
                    else if (((SVObject)x.vDATA).Type == SVObjType.FILE)
                    {
                        return "[FILE Object]";
                    }
                    	return "";
				default:return "";
			}
		}
		#endregion
		#endregion
		// End Operator Overloading -----------------------------------------------
        #endregion
	}
}
