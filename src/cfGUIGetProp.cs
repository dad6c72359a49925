/*
 * Implements the GUIGETPROP script function, which reads a public instance property of the control
 * wrapped by a GUI object and returns its value as a script value. Call checks the argument count,
 * confirms the first argument is a GUI object and resolves the property named by the second
 * argument through reflection. It reads the property and passes the value to SetSVDataFromObject,
 * which writes it into the caller's return slot. Any failure is reported with mystack.AddError
 * instead of a value.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
#endregion


namespace Sputnik
{
	public sealed class cfGUIGetProp : COREFunction
	{
		public cfGUIGetProp()
		{
		}
		
		/// <summary>
		/// Identifier for the script function; it also prefixes every error message below.
		/// </summary>
		public override string Name {
			get {
				return $"GUIGETPROP";
			}
		}
		
		/// <summary>
		/// The result goes into RS.sv. On each error path, AddError is called and the method
		/// returns without writing RS.sv.
		/// </summary>
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count() != 2) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, $"{this.Name}: Le nombre de paramètres passés est incorrect, doit être 2.");
				return;
			}
			
			// The first argument is evaluated once. Its value supplies both the wrapped object and
			// the type checks below.
			SputnikValue Object1 = Params[0].Compute(paramStack);
			SVObject obj = Object1.GetObj();
			
			// Both checks are needed: the value must be an object, and that object must be a GUI
			// wrapper, before the cast on the next line.
			if (Object1.GetSVType() == SVType.OBJECT && obj.Type == SVObjType.GUIOBJECT) {
				GUIObject go = (GUIObject)obj;
				object o = go.myObj;
				string prop = Params[1].Compute(paramStack).ToString();
				Type t = o.GetType();
				// Only public instance properties are found, and the name match is case-sensitive,
				// so "Text" resolves but "text" does not.
				System.Reflection.PropertyInfo pi = o.GetType().GetProperty(prop, System.Reflection.BindingFlags.Instance |
			                                                       System.Reflection.BindingFlags.Public);
				
				if (pi != null) {
					// A write-only property falls through to the same "no such property" error as
					// a missing one.
					if (pi.CanRead) {
						System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.GetProperty;
						System.Reflection.Binder binder = null;
						object[] index = null;
						// GetProperty with null arguments reads a non-indexed property on o.
						object val = t.InvokeMember(prop, flag, binder, o, index);
						if (!SetSVDataFromObject(RS.sv, val))
							mystack.AddError(STACKErrors.FUNCTION_EXCEPTION, $"{this.Name}: La propriété '{prop}' a un type inconnu '{val.GetType().ToString()}'.");
						return;
					}
				}
				
				mystack.AddError(STACKErrors.OBJECT_NULL, $"{this.Name}: L'objet GUI '{prop}' n'a pas cette propriété.");
				return;
			}
			else {
				mystack.AddError(STACKErrors.OBJECT_NULL, $"{this.Name}: Impossible de trouver l'objet GUI renseigné.");
			}
		}
		
		/// <summary>
		/// Maps a CLR value onto sv by its runtime type, testing in the order written. The first
		/// match wins, and any unlisted type is stored as an opaque object.
		/// </summary>
		public static bool SetSVDataFromObject(SputnikValue sv, object value)
		{
			// Handles are stored as 64-bit integers.
			if(value is IntPtr)
				sv.Set(CoreAlgorithms.ToInt64((IntPtr)value));
			else if (value is System.Windows.Forms.CheckState)
				sv.Set((int)((System.Windows.Forms.CheckState)value));
			else if (value is System.Drawing.Color) {
				// ToArgb packs the colour as 0xAARRGGBB.
				int rgb = ((System.Drawing.Color)value).ToArgb();;
				unchecked {
            		// Swaps the red and blue bytes and drops alpha, giving 0x00BBGGRR. For
            		// example, pure red 0xFFFF0000 becomes 0x000000FF, which is 255.
            		rgb = (rgb & 0x000000FF) << 16 | rgb & 0x0000FF00 | (rgb & 0x00FF0000) >> 16;
        		}
				sv.Set(rgb);
			}
			else if (value is char)
				sv.Set(((char)value).ToString());
			else if (value is byte)
				sv.Set((UInt32)((byte)value));
			else if (value is sbyte)
				sv.Set((sbyte)value);
			else if (value is Int16)
				sv.Set((Int16)value);
			else if (value is Int32)
				sv.Set((Int32)value);
			else if (value is Int64)
				sv.Set((Int64)value);
			else if (value is UInt16)
				sv.Set((UInt32)((UInt16)value));
			else if (value is UInt32)
				sv.Set((UInt32)value);
			else if (value is UInt64)
				sv.Set((UInt64)value);
			else if (value is float)
				sv.Set((float)value);
			else if (value is double)
				sv.Set((double)value);
			else if (value is string)
				sv.Set((string)value);
			else if (value is bool) {
				// Booleans become the Int64 values 1 and 0, not a boolean script value.
				if ((bool)value == true)
					sv.Set(1L);
				else
					sv.Set(0L);
			}
			else if (value is char[]) {
				// Each array branch turns sv into a list and appends one element per item.
				// Elements are converted the same way as the matching scalar case.
				sv.SetList();
				SVList list = sv.GetList();
				foreach(char c in (char[])value) {
					list.Add(new SputnikValue(c.ToString()));
				}
			}
			else if (value is byte[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(byte b in (byte[])value)
					list.Add(new SputnikValue((UInt32)b));
			}
			else if (value is sbyte[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(sbyte b in (sbyte[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is Int16[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(Int16 b in (Int16[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is Int32[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(Int32 b in (Int32[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is Int64[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(Int64 b in (Int64[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is UInt16[]) {
				sv.SetList();
				SVList list = sv.GetList();
				// UInt16 items are widened to UInt32, as byte items are.
				foreach(UInt16 b in (UInt16[])value)
					list.Add(new SputnikValue((UInt32)b));
			}
			else if (value is UInt32[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(UInt32 b in (UInt32[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is UInt64[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(UInt64 b in (UInt64[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is float[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(float b in (float[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is double[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(double b in (double[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is string[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(string b in (string[])value)
					list.Add(new SputnikValue(b));
			}
			else if (value is bool[]) {
				sv.SetList();
				SVList list = sv.GetList();
				foreach(bool b in (bool[])value) {
					if (b == true)
						list.Add(new SputnikValue(1L));
					else
						list.Add(new SputnikValue(0L));
				}
			}
			else if (value is System.Drawing.Point) {
				// A Point becomes a two-element list in the order X, then Y.
				sv.SetList();
				SVList svList = sv.GetList();
				
				svList.Add(new SputnikValue(BitConverter.ToInt32(BitConverter.GetBytes(((System.Drawing.Point)value).X), 0)));
				svList.Add(new SputnikValue(BitConverter.ToInt32(BitConverter.GetBytes(((System.Drawing.Point)value).Y), 0)));
			}
			else {
				// Fallback for any other type, including null and enums other than CheckState.
				sv.SetObject(value, SVObjType.OBJECT);
			}			        
			return true;
		}
	}
}
