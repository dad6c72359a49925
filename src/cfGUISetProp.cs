/*
 * Implements a script function that assigns a public, writable property on the Windows Forms
 * object wrapped by a GUI object, converting the script value to the property's .NET type. Call
 * checks for three arguments and evaluates the target. Only when the target is a GUI object does
 * it evaluate the property name and value, look the property up by reflection and pass the
 * conversion to SetOjectDataFromSV. That helper picks a branch by the property's exact type and
 * returns false when no branch handles it. The script result is set to 0 before the lookup and to
 * 1 only after a set succeeds. Each failure the code detects pushes an error onto the stack.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;
using System.Reflection;

using Sputnik;


namespace Sputnik
{
    /// <summary>
    /// Represents the GUI_SetProp Internal Function.
    /// </summary>
    public sealed class cfGUISetProp : COREFunction
    {

        public cfGUISetProp() : base() { }
        /// <summary>
        /// The script-visible name comes from the English locale table and is also used as the
        /// prefix of every error message pushed by Call.
        /// </summary>
        public override string Name { get { return Compatibility.getEnglishLocale().GUI_SET_PROP_NAME; } }

        /// <summary>
        /// Executes the Internal Function.
        /// </summary>
        /// <param name="myObject">Sputnik.NonPrimitiveDataObject object.</param>
        /// <param name="RS">The Sputnik.ReturnStruct object holding return data.</param>
        /// <param name="Params">A generic list of Sputnik.Computable objects.</param>
        /// <param name="paramStack">A Sputnik.Stack object containing param temp vars.</param>
        /// <param name="mystack">A Sputnik.Stack object.</param>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // The argument order is target object, property name, then new value. Any other count
            // pushes an error and returns before the result is touched.
            if (Params.Count != 3)
            {
                mystack.pushError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + Compatibility.getEnglishLocale().GUI_SET_PROP_NAME);
                return;
            }
            // Only the first argument is evaluated here. The name and value expressions run later,
            // and only once the target has been confirmed as a GUI object, so any side effects
            // they have happen only on that path.
            SputnikValue opA = Params[0].Execute(paramStack);
            SVObject svo = opA.value.value.svobject;
            RS.sv.value.value.svlong = 0;
            if (opA.type == SVType.OBJECT)
            {
                // A plain wrapped object, or any other object kind, falls through to the error at
                // the end of the method.
                if (svo.objtype == SVObjType.GUIOBJECT)
                {
                    GUIObject ob = (GUIObject)svo;

                    // Properties are looked up and set on the wrapped Windows Forms object rather
                    // than on the script-side GUI wrapper.
                    Object thisobj = ob.myObj;
                    string propName = Params[1].Execute(paramStack).value.value.svstr;
                    SputnikValue propValue = Params[2].Execute(paramStack);
                    Type myType = thisobj.GetType();
                    // The lookup covers public instance members only and uses the default
                    // case-sensitive match. A script asking for "text" therefore will not find a
                    // property named "Text".
                    PropertyInfo
                    pi = ((myType).GetProperty(propName, BindingFlags.Instance | BindingFlags.Public));

                    bool foundProp = false;
                    if ((object)pi != null && pi.CanWrite)
                    {
                        // A false result means SetOjectDataFromSV had no conversion for the
                        // property's type, or had one but could not use the supplied value, as
                        // with an unknown cursor name. Exceptions thrown by the reflection setter
                        // are not caught here.
                        bool didSetData = SetOjectDataFromSV(pi, thisobj, propValue);
                        if (!didSetData) { mystack.pushError(STACKErrors.FUNCTION_EXCEPTION, Name + " the property " + propName + " cannot be assigned " + " of type:" + pi.PropertyType.ToString() + "."); return; }

                        RS.sv.value.value.svlong = 1;
                        return;

                    }
                    if (!foundProp) { mystack.pushError(STACKErrors.OBJECT_NULL, Name + " the property " + propName + " does not have a field for this object.\n"); }
                    return;
                }
            }
            // Reached when the first argument is not an object or is an object of a kind other
            // than a GUI object.
            mystack.pushError(STACKErrors.OBJECT_NULL, Name + ".");

        }
        /// <summary>
        /// Converts a script value into the type of prop and assigns it on a. The general case is
        /// tried first: a wrapped .NET object whose runtime type equals the property type. After
        /// that, branches are chosen by the property's exact declared type. Every branch that
        /// matches the type reaches the final return of true, even when the value it was given
        /// leads it to store nothing. A property type with no branch returns false.
        /// </summary>
        public static bool SetOjectDataFromSV(PropertyInfo prop, Object a, SputnikValue value)
        {

            // check general cases first
            if ((value.type == SVType.OBJECT))
            {
                if ((value.value.value.svobject.objtype == SVObjType.OBJECT))
                {
                    // The comparison is exact type equality, so an instance of a subclass of the
                    // property type does not match here and falls through to the type-specific
                    // branches below.
                    if ((value.value.value.svobject.oVal.GetType() == prop.PropertyType))
                    {
                        prop.SetValue(a, value.value.value.svobject.oVal, null);
                        return true;
                    }
                }
            }
            // Cursor properties take a cursor name string such as "Hand" and map it to a standard
            // Windows Forms cursor. A missing string or an unknown name returns false.
            if (prop.PropertyType == typeof(System.Windows.Forms.Cursor))
            {
                string val;
                if ((val = value.value.value.svstr) != null)
                {
                    int result;
                    // The name table lives in a shared static and is built on the first cursor
                    // assignment. It is reused by later calls, and the field is assigned only
                    // after all 17 entries have been added.
                    if (KeyIndexTables.NameIndex11 == null)
                    {
                        Dictionary<string, int> strs = new Dictionary<string, int>(17);
                        strs.Add("Arrow", 0);
                        strs.Add("AppStarting", 1);
                        strs.Add("Cross", 2);
                        strs.Add("Default", 3);
                        strs.Add("Hand", 4);
                        strs.Add("Help", 5);
                        strs.Add("HSplit", 6);
                        strs.Add("IBeam", 7);
                        strs.Add("No", 8);
                        strs.Add("NoMove2D", 9);
                        strs.Add("NoMoveHoriz", 10);
                        strs.Add("NoMoveVert", 11);
                        strs.Add("PanEast", 12);
                        strs.Add("PanNE", 13);
                        strs.Add("PanNorth", 14);
                        strs.Add("PanNW", 15);
                        strs.Add("PanSE", 16);
                        KeyIndexTables.NameIndex11 = strs;
                    }
                    // The dictionary uses the default ordinal comparer, so names must match
                    // exactly in case. For example, "Hand" maps to 4 and selects the hand cursor,
                    // while "hand" is not found and the method returns false.
                    if (KeyIndexTables.NameIndex11.TryGetValue(val, out result))
                    {
                        switch (result)
                        {
                            // Each case stores one of the static Cursors instances and returns
                            // immediately, so control never reaches the type checks that follow.
                            case 0:
                                {
                                    prop.SetValue(a, (Cursors.Arrow), null);
                                    return true;
                                }

                            case 1:
                                {
                                    prop.SetValue(a, (Cursors.AppStarting), null);
                                    return true;
                                }

                            case 2:
                                {
                                    prop.SetValue(a, (Cursors.Cross), null);
                                    return true;
                                }

                            case 3:
                                {
                                    prop.SetValue(a, (Cursors.Default), null);
                                    return true;
                                }

                            case 4:
                                {
                                    prop.SetValue(a, (Cursors.Hand), null);
                                    return true;
                                }

                            case 5:
                                {
                                    prop.SetValue(a, (Cursors.Help), null);
                                    return true;
                                }

                            case 6:
                                {
                                    prop.SetValue(a, (Cursors.HSplit), null);
                                    return true;
                                }

                            case 7:
                            case 8:
                            case 9:
                                {
                                    prop.SetValue(a, (Cursors.IBeam), null);
                                    return true;
                                }

                            case 10:
                                {
                                    prop.SetValue(a, (Cursors.NoMoveHoriz), null);
                                    return true;
                                }

                            case 11:
                                {
                                    prop.SetValue(a, (Cursors.NoMoveVert), null);
                                    return true;
                                }

                            case 12:
                                {
                                    prop.SetValue(a, (Cursors.PanEast), null);
                                    return true;
                                }

                            case 13:
                                {
                                    prop.SetValue(a, (Cursors.PanNE), null);
                                    return true;
                                }

                            case 14:
                                {
                                    prop.SetValue(a, (Cursors.PanNorth), null);
                                    return true;
                                }

                            case 15:
                                {
                                    prop.SetValue(a, (Cursors.PanNW), null);
                                    return true;
                                }

                            case 16:
                                {
                                    prop.SetValue(a, (Cursors.PanSE), null);
                                    return true;
                                }

                        }
                    }
                }
                return false;
            }
            // A main menu can only be taken from a script GUI object of the menu type. For any
            // other value nothing is assigned, but control still reaches the final return of true.
            if (prop.PropertyType == typeof(System.Windows.Forms.MainMenu))
            {
                if ((value.type == SVType.OBJECT))
                {
                    if ((value.value.value.svobject.objtype == SVObjType.GUIOBJECT))
                    {
                        GUIObject ob = (GUIObject)value.value.value.svobject;
                        if (ob.type == GUIObjectType.MENU)
                        {
                            prop.SetValue(a, (MainMenu)(ob.myObj), null);
                        }
                    }
                }
            }

            else if (prop.PropertyType == typeof(System.Drawing.Color))
            {
                // The input is read as a 24-bit value with red in the low byte. The masks swap the
                // low and high bytes to give the 0xRRGGBB layout expected by Color.FromArgb. For
                // example, c = 255 gives d = 0xFF0000, which is opaque pure red.
                int c = value.value.value.svint;
                // The byte above bit 23 of c is dropped by these masks; the colour is set opaque.
                int d = ((c & 255) << 16) | (c & 65280) | ((c & 16711680) >> 16);
                prop.SetValue(a, (Color.FromArgb(255, Color.FromArgb(d))), null);

            }

            else if (prop.PropertyType == typeof(System.IntPtr))
            {
                // The long value is used as the raw pointer or handle value with no further
                // checking.
                prop.SetValue(a, (new IntPtr((long)value.value.value.svlong)), null);
            }
            else if (prop.PropertyType == typeof(System.Windows.Forms.CheckState))
            {
                // Only 0, 1 and 2 are converted, which are Unchecked, Checked and Indeterminate.
                // An out-of-range number leaves the property unchanged and still counts as
                // handled.
                if (value.value.value.svint >= 0)
                {
                    if (value.value.value.svint <= 2)
                    {
                        prop.SetValue(a, ((System.Windows.Forms.CheckState)(value.value.value.svint)), null);
                    }
                }
            }

            else if (prop.PropertyType == typeof(System.String))
            {

                // The string is passed to the setter as stored in the value, including null if the
                // value holds no string.
                prop.SetValue(a, (value.value.value.svstr), null);
            }

            else if (prop.PropertyType == typeof(System.Char))
            {
                // Each scalar branch reads the value's field for that width and casts it to the
                // property type, so nothing is converted between number kinds.
                prop.SetValue(a, ((char)value.value.value.svchar), null);
            }

            else if (prop.PropertyType == typeof(System.Byte))
            {
                // Bytes are read from the int field. In the default unchecked context, the cast
                // keeps only the low 8 bits, so 300 is stored as 44.
                prop.SetValue(a, ((byte)value.value.value.svint), null);
            }

            else if (prop.PropertyType == typeof(System.SByte))
            {
                prop.SetValue(a, ((sbyte)value.value.value.svsbyte), null);
            }

            else if (prop.PropertyType == typeof(System.Int16))
            {
                prop.SetValue(a, ((short)value.value.value.svshort), null);
            }

            else if (prop.PropertyType == typeof(System.Int32))
            {
                prop.SetValue(a, ((int)value.value.value.svint), null);
            }

            else if (prop.PropertyType == typeof(System.Int64))
            {
                prop.SetValue(a, ((long)value.value.value.svlong), null);
            }

            else if (prop.PropertyType == typeof(System.UInt16))
            {
                prop.SetValue(a, ((ushort)value.value.value.svushort), null);
            }

            else if (prop.PropertyType == typeof(System.UInt32))
            {
                prop.SetValue(a, ((uint)value.value.value.svuint), null);
            }

            else if (prop.PropertyType == typeof(System.UInt64))
            {
                prop.SetValue(a, ((ulong)value.value.value.svulong), null);
            }

            else if (prop.PropertyType == typeof(System.Single))
            {
                prop.SetValue(a, ((float)value.value.value.svfloat), null);
            }

            else if (prop.PropertyType == typeof(System.Double))
            {
                prop.SetValue(a, ((double)value.value.value.svdouble), null);
            }

            else if (prop.PropertyType == typeof(System.Boolean))
            {

                // Only strictly positive numbers become true. Both 0 and -1 are stored as false.
                if (value.value.value.svlong > 0L)
                {
                    prop.SetValue(a, ((bool)true), null);
                }
                else
                {
                    prop.SetValue(a, ((bool)false), null);
                }
            }

            else if (prop.PropertyType == typeof(String[]))
            {
                // Every array branch follows this pattern. A non-array value produces an empty
                // array instead of a failure. For an array value, the list part is copied first,
                // in index order, followed by the keyed part in dictionary enumeration order.
                List<string> s = new List<string>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    // Each element is read through its string field with no type check, so an
                    // element that holds no string contributes whatever that field contains.
                    foreach (SputnikValue sv in a1) { s.Add(sv.value.value.svstr); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add(kp.Value.value.value.svstr); }
                }
                // The property receives a new array built from the collected items, so later
                // changes to the script array do not reach the control through this value.
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Char[])))
            {
                List<char> s = new List<char>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    // Char elements are taken from the char field of each element and cast to
                    // char, the same way the scalar char branch reads its value.
                    foreach (SputnikValue sv in a1) { s.Add((char)sv.value.value.svchar); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((char)kp.Value.value.value.svchar); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Byte[])))
            {
                List<byte> s = new List<byte>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    // Byte elements are read from the int field, as in the scalar byte branch, so
                    // each one is truncated to its low 8 bits.
                    foreach (SputnikValue sv in a1) { s.Add((byte)sv.value.value.svint); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((byte)kp.Value.value.value.svint); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.SByte[])))
            {
                List<sbyte> s = new List<sbyte>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((sbyte)sv.value.value.svsbyte); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((sbyte)kp.Value.value.value.svsbyte); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Int16[])))
            {
                List<short> s = new List<short>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((short)sv.value.value.svshort); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((short)kp.Value.value.value.svshort); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Int32[])))
            {
                List<int> s = new List<int>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    // The numeric array branches read the field that matches the element type, so
                    // a script array must hold values of that exact kind to give meaningful
                    // numbers.
                    foreach (SputnikValue sv in a1) { s.Add((int)sv.value.value.svint); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((int)kp.Value.value.value.svint); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Int64[])))
            {
                List<long> s = new List<long>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((long)sv.value.value.svlong); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((long)kp.Value.value.value.svlong); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.UInt16[])))
            {
                List<ushort> s = new List<ushort>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((ushort)sv.value.value.svushort); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((ushort)kp.Value.value.value.svushort); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.UInt32[])))
            {
                List<uint> s = new List<uint>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((uint)sv.value.value.svuint); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((uint)kp.Value.value.value.svuint); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.UInt64[])))
            {
                List<ulong> s = new List<ulong>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((ulong)sv.value.value.svulong); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((ulong)kp.Value.value.value.svulong); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Single[])))
            {
                List<float> s = new List<float>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((float)sv.value.value.svfloat); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((float)kp.Value.value.value.svfloat); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Double[])))
            {
                List<double> s = new List<double>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1) { s.Add((double)sv.value.value.svdouble); }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h) { s.Add((double)kp.Value.value.value.svdouble); }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }

            else if (prop.PropertyType == (typeof(System.Boolean[])))
            {
                List<bool> s = new List<bool>();
                if (value.type == SVType.ARRAY)
                {

                    List<SputnikValue> a1 = value.value.value.svarray;
                    foreach (SputnikValue sv in a1)
                    {
                        // The same rule as the scalar Boolean branch applies to each element: a
                        // positive long becomes true and everything else becomes false.
                        if (sv.value.value.svlong > 0L)
                        {
                            s.Add(true);
                        }
                        else
                        {
                            s.Add(false);
                        }
                    }

                    Dictionary<string, SputnikValue> h = value.value.value.arr;
                    foreach (KeyValuePair<string, SputnikValue> kp in h)
                    {
                        // Keyed entries go through the same positive-means-true test and are
                        // appended after all list elements.
                        if (kp.Value.value.value.svlong > 0L)
                        {
                            s.Add(true);
                        }
                        else
                        {
                            s.Add(false);
                        }
                    }
                }
                prop.SetValue(a, (s.ToArray()), null);
                s.Clear();
                s = null;
            }
            else if (prop.PropertyType == (typeof(System.Drawing.Point)))
            {
                // The point starts at (0, 0), so a non-array value, or a null element, leaves that
                // coordinate at zero.
                Point pos = new Point();
                pos.X = 0;
                pos.Y = 0;
                if (value.type == SVType.ARRAY)
                {
                    List<SputnikValue> a1 = value.value.value.svarray;
                    // Reads the first two list elements as X and Y and ignores any further
                    // elements and the keyed part. The list therefore needs at least two entries.
                    SputnikValue xx = a1[0]; SputnikValue yy = a1[1];
                    if (xx != null)
                    {
                        // Coordinates come from the int field of each element. For example, an
                        // array holding 10 and 20 sets the point to (10, 20).
                        pos.X = (int)xx.value.value.svint;
                    }
                    if (yy != null)
                    {
                        pos.Y = (int)yy.value.value.svint;
                    }
                }
                // Point is a value type, so the assembled copy is boxed and passed to the setter
                // in a single step.
                prop.SetValue(a, (pos), null);
            }
            else { return false; }
            // Reached by every recognised type branch. True here means the type had a conversion,
            // not necessarily that a value was stored.
            return true;
        }


    }



}
