/*
 * Runs one named operation on a Windows Forms ListBox held inside a script GUI object and returns
 * the result to the script. Call first checks that parameter #0 is an object of the GUI kind
 * wrapping a list box. It then lowercases parameter #1 to pick the operation and checks that
 * operation's own parameter count before it touches the control's Items or selection. Results go
 * back through RS.sv, mostly 1 for success and 0 or -1 for failure. A wrong count, a wrong
 * parameter type or an unknown method is reported through mystack.SetError, followed by an early
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfGUIListBox: COREFunction
    {
		public override String Name {get{return "GUIListBox";}}
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// Every operation needs at least the GUI variable and a method name, so fewer than two
			// parameters fails before any parameter is evaluated.
			if (Params.Count < 2)
			{
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count. Usage: " + "(GUI Variable, ListBox specific method, param1, param2, param3, ...)");
				return;
			}

			SputnikValue tGenLB = Params[0].getVal(paramStack);
			SVObject tSGUIO = tGenLB.GetObject();
			// All three conditions must hold, so a GUI object wrapping some other control kind is
			// rejected here and never cast to ListBox below.
			if (tGenLB.Type != SVType.OBJECT || tSGUIO.Type != SVObjType.GUIOBJECT || ((GUIObject)tSGUIO).type != GUIObjectType.LISTBOX)
			{
				mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + " parameter #0 is an invalid GUI Form & control package");
				return;
			}
			GUIObject tGUIO = (GUIObject)tSGUIO;

			// Lowercasing makes method names case-insensitive, so "Clear" and "CLEAR" reach the
			// same case.
			string tMethodName = ((string)Params[1].getVal(paramStack)).ToLower();
			switch (tMethodName)
			{
				case "clear":
					if (Params.Count != 2)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method)");
						return;
					}
					ListBox tLBC = (ListBox)tGUIO.myObj;
					tLBC.Items.Clear();
					RS.sv.SetInt64(1);
					return;
				case "get":
					if (Params.Count != 2)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method)");
						return;
					}
					ListBox tLBG = (ListBox)tGUIO.myObj;
					// The result is turned into an empty array, then filled with each item's
					// ToString, so items that are not strings are returned as text.
					RS.sv.SetValueArray();
					SVList tAGL = RS.sv.ToList();
					tAGL.clear();
					foreach (object tO in tLBG.Items)
					{
						tAGL.Add(new SputnikValue(tO.ToString()));
					}
					break;
				case "overwrite":
					if (Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value)");
						return;
					}
					RS.sv.SetInt64(1);
					ListBox tLBO = (ListBox)tGUIO.myObj;
					// The old items are cleared before parameter #2 is type-checked, so a
					// non-array value leaves the list box empty.
					tLBO.Items.Clear();
					SputnikValue tCompComputable2 = Params[2].getVal(paramStack);
					if (tCompComputable2.Type != SVType.ARRAY) { mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + " wrong parameter count on " + tMethodName + " was given an incorrect type of parameter #3"); return; }
					SVList tSL2 = tCompComputable2.ToList();
					// Only the list part of the array is copied here and null entries are skipped;
					// unlike "adda", hash values are not added.
					foreach (SputnikValue j in tSL2.List)
					{
						if (!j.IsNull)
						{
							tLBO.Items.Add((string)j);
						}
					}
					break;
				case "add":
					if (Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value)");
						return;
					}
					RS.sv.SetInt64(1);
					ListBox tLBA = (ListBox)tGUIO.myObj;
					tLBA.Items.Add((string)Params[2].getVal(paramStack));
					break;
				case "adda":
					if (Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value)");
						return;
					}
					RS.sv.SetInt64(1);
					ListBox tLBAA = (ListBox)tGUIO.myObj;
					SputnikValue tCompComputable = Params[2].getVal(paramStack);
					if (tCompComputable.Type != SVType.ARRAY) { mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + " wrong parameter count on " + tMethodName + " was given an incorrect type of parameter #3"); return; }
					SVList tSL = tCompComputable.ToList();
					// Values from the list part are added first, then values from the hash part;
					// keys are dropped and null values are skipped in both.
					foreach (SputnikValue i in tSL.List)
					{
						if (!i.IsNull)
						{
							tLBAA.Items.Add((string)i);
						}
					}
					foreach (KeyValuePair<string, SputnikValue> i in tSL.GetHASH())
					{
						if (!i.Value.IsNull)
						{
							tLBAA.Items.Add((string)i.Value);
						}
					}
					break;
				case "insert":
					if (Params.Count != 4)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value, Index)");
						return;
					}
					ListBox tLBI = (ListBox)tGUIO.myObj;
					int tI = (int)Params[3].getVal(paramStack);
					// The index may equal Count, which appends at the end. With 3 items, index 3
					// appends, while index 4 or -1 gives 0 and changes nothing.
					if (tI >= 0)
					{
						if (tI <= tLBI.Items.Count)
						{
							tLBI.Items.Insert(tI, (string)Params[2].getVal(paramStack));
							RS.sv.SetInt64(1);
							break;
						}
					}
					RS.sv.SetInt64(0);
					break;
				case "inserta":
					if (Params.Count != 4)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value, Index)");
						return;
					}
					ListBox tLBIA = (ListBox)tGUIO.myObj;
					SputnikValue tCompComputable3 = Params[2].getVal(paramStack);
					if (tCompComputable3.Type != SVType.ARRAY) { mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + " wrong parameter count on " + tMethodName + " was given an incorrect type of parameter #3"); return; }
					SVList tSL3 = tCompComputable3.ToList();
					int tIA = (int)Params[3].getVal(paramStack);
					// The whole array is inserted only when the starting index is in 0..Count;
					// otherwise the result is 0 and nothing changes.
					if (tIA >= 0 && tIA <= tLBIA.Items.Count)
					{
						foreach (SputnikValue j in tSL3.List)
						{
							if (!j.IsNull)
							{
								tLBIA.Items.Insert(tIA, (string)j);
								// The position advances after each insert so the elements keep
								// their order. Inserting ["a","b"] at 1 into [x,y] gives
								// [x,a,b,y], and hash values follow the list values.
								tIA++;
							}
						}
						foreach (KeyValuePair<string, SputnikValue> j in tSL3.GetHASH())
						{
							if (!j.Value.IsNull)
							{
								tLBIA.Items.Insert(tIA, (string)j.Value);
								tIA++;
							}
						}
						RS.sv.SetInt64(1);
						break;
					}
					RS.sv.SetInt64(0);
					break;
				case "remove":
					if (Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value)");
						return;
					}
					RS.sv.SetInt64(1);
					ListBox tLBR = (ListBox)tGUIO.myObj;
					// Removing by value takes out the first equal item; the result stays 1 whether
					// or not a match was found.
					tLBR.Items.Remove((string)Params[2].getVal(paramStack));
					break;
				case "removea":
					if (Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method, Value)");
						return;
					}
					RS.sv.SetInt64(1);
					ListBox tLBRA = (ListBox)tGUIO.myObj;
					// Here parameter #2 is an index, not a value. It is valid only in 0..Count-1;
					// with 3 items, index 3 gives 0.
					int tRA = (int)Params[2].getVal(paramStack);
					if (tRA >= 0)
					{
						if (tRA < tLBRA.Items.Count)
						{
							tLBRA.Items.RemoveAt(tRA);
							RS.sv.SetInt64(1);
							break;
						}
					}
					RS.sv.SetInt64(0);
					break;
				case "selectedindex":
					if (Params.Count != 2 && Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method) or (GUI Variable, Method, Value)");
						return;
					}
					ListBox tLBC2 = (ListBox)tGUIO.myObj;
					try
					{
						if (Params.Count == 3)
						{
							// An index the ListBox setter rejects throws, and the catch below
							// turns that into -1.
							tLBC2.SelectedIndex = (int)Params[2].getVal(paramStack);
							RS.sv.SetInt64(1);
						}
						else
						{
							// The getter itself yields -1 when nothing is selected, so a -1 result
							// does not tell "no selection" apart from a failed call.
							RS.sv.SetInt64(tLBC2.SelectedIndex);
						}
					}
					catch
					{
						RS.sv.SetInt64(-1);
					}
					break;
				case "selecteditem":
					if (Params.Count != 2 && Params.Count != 3)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method) or (GUI Variable, Method, Value)");
						return;
					}
					ListBox tLBSI = (ListBox)tGUIO.myObj;
					try
					{
						if (Params.Count == 3)
						{
							tLBSI.SelectedItem = (string)Params[2].getVal(paramStack);
							RS.sv.SetInt64(1);
						}
						else
						{
							// The selected item is returned as a raw object rather than converted
							// to a string as in "selectedtext".
							RS.sv.SetObject(tLBSI.SelectedItem);
						}
					}
					catch
					{
						RS.sv.SetInt64(-1);
					}
					break;
				case "selectedtext":
					if (Params.Count != 2)
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " wrong parameter count on " + tMethodName + ". Usage: (GUI Variable, Method)");
						return;
					}
					ListBox tLBS = (ListBox)tGUIO.myObj;
					try
					{
						// With no selection SelectedItem is null, so ToString throws and the catch
						// returns -1 instead of a string.
						RS.sv.SetValueSTRING(tLBS.SelectedItem.ToString());
					}
					catch
					{
						RS.sv.SetInt64(-1);
					}
					break;
				default:
					// Any name not matched above is an error and leaves RS untouched.
					mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + " was given an incorrect object with the method: " + tMethodName + ".");
					return;
			}
		}
	}
}
