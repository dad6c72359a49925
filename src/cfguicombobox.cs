/*
 * Runs a script-callable command against a WinForms ComboBox that is wrapped in a GUIObject. Call
 * evaluates the first parameter as the target object and the second as a sub-command name, then
 * dispatches through a switch. The remaining parameters are evaluated only inside the branch that
 * uses them. Each branch checks its own exact parameter count, casts the wrapped myObj to
 * ComboBox, and reports through RS.sv, mostly 1 for success and 0 or -1 for failure. Wrong input
 * is reported through mystack.Error. Several property commands read the property when given two
 * parameters and set it when given three.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    /// <summary>
    /// Script function whose behaviour is chosen entirely by the sub-command string passed as its
    /// second argument; it keeps no state of its own between calls.
    /// </summary>
    public sealed class cfGUIComboBox : COREFunction
    {
        //constructor
        public cfGUIComboBox() : base() { }
        //name
        public override string Name
        {
            // Name is also the prefix of every error message built below, joined to the
            // sub-command with "/".
            get { return "GUI.ComboBox"; }
        }
        //call function
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // The control and the sub-command are the minimum; with fewer than two parameters
            // nothing is evaluated and only the count error at the end is raised.
            var paramCount = Params.Count;
            if (paramCount >= 2)
            {
                // Only the first parameter is evaluated here, so argument side effects for later
                // parameters happen only in the branch that reads them.
                var var1 = mystack.eval(Params[0], paramStack);
                var sv1 = var1.GetObject();
                // Two checks must both pass: the value must be an object, and that object must be
                // a GUIObject of type COMBOBOX. Either failure raises the same "EXPECTED A
                // COMBOBOX" error and leaves RS untouched.
                if (var1.type == SVType.OBJECT)
                {
                    if (sv1.type == SVObjType.GUIOBJECT && ((GUIObject)sv1).type == GUIObjectType.COMBOBOX)
                    {
                        var myObject2 = (GUIObject)sv1;
                        // A C# string switch compares ordinally and case-sensitively, so "getlist"
                        // falls to the default branch as an invalid function.
                        var function = mystack.eval(Params[1], paramStack).ToString();
                        switch (function)
                        {
                            // Returns a new array value with one string per item, in display
                            // order; an empty combobox yields an empty list rather than an error.
                            case "GetList":
                                if (Params.Count != 2)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob2 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                RS.sv = new SputnikValue();
                                RS.sv.arr = new SVList();
                                RS.sv.arr.list.Clear();
                                foreach (object item in combob2.Items)
                                    RS.sv.arr.list.Add(new SputnikValue(item.ToString()));
                                break;

                            // Replaces the whole item list with the non-null elements of the array
                            // in the third parameter.
                            case "Add":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                RS.sv.num = 1;
                                var combob3 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                // The items are cleared before the argument's type is checked, so
                                // a non-array argument both raises the error and leaves the
                                // combobox empty, while RS still holds 1.
                                combob3.Items.Clear();
                                var sv3 = mystack.eval(Params[2], paramStack);
                                if (sv3.type != SVType.ARRAY)
                                    mystack.Error(STACKErrors.OBJECT_NULL, Name + "/" + function + "/NOT A LIST!");
                                else
                                {
                                    foreach (var item in sv3.arr.list)
                                    {
                                        // Null elements are skipped without leaving gaps, so a
                                        // list [a, null, b] produces exactly two items.
                                        if (!item.IsNull)
                                        {
                                            combob3.Items.Add(item.ToString());
                                        }
                                    }
                                }
                                break;
                            // Appends a single item converted to text without clearing; an
                            // existing equal string is not checked for, so duplicates can
                            // accumulate.
                            case "AddItem":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                RS.sv.num = 1;
                                var combobItem = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                combobItem.Items.Add(mystack.eval(Params[2], paramStack).ToString());
                                break;
                            // Appends rather than replaces: first the non-null elements of the
                            // array's list part, then the non-null values of its hash part.
                            case "AddDict":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                RS.sv.num = 1;
                                var combob4 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                var sv4= mystack.eval(Params[2], paramStack);
                                if (sv4.type != SVType.ARRAY)
                                    mystack.Error(STACKErrors.OBJECT_NULL, Name + "/" + function + "/NOT A LIST!");
                                else
                                {
                                    foreach (var item in sv4.arr.list)
                                    {
                                        if (!item.IsNull)
                                        {
                                            combob4.Items.Add(item.ToString());
                                        }
                                    }
                                    // Only pair.Value is added; the keys are discarded. The order
                                    // of these items follows whatever order GetHASH enumerates.
                                    foreach (var pair in sv4.arr.GetHASH())
                                    {
                                        if (!pair.Value.IsNull)
                                        {
                                            combob4.Items.Add(pair.Value.ToString());
                                        }
                                    }
                                }
                                break;

                            // Despite the selection wording, this overwrites the text of an
                            // existing item in place and does not change the selection. Params[2]
                            // is the new text and Params[3] is the index. For items [a, b, c],
                            // index 1 with "x" gives [a, x, c] and returns 1, while index 3
                            // returns 0 with nothing changed.
                            case "SetSelectedIndex":
                                if (Params.Count != 4)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob5 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                // The index is evaluated first; the text argument is evaluated
                                // only when the index is in range.
                                var idx1 = (int)mystack.eval(Params[3],paramStack).num;
                                if (idx1 >= 0 && idx1 < combob5.Items.Count)
                                {
                                    combob5.Items[idx1] = mystack.eval(Params[2], paramStack).ToString();
                                    RS.sv.num = 1;
                                }
                                else
                                    RS.sv.num = 0;
                                break;
                            // Overwrites a run of consecutive items starting at the index in
                            // Params[3] with the values from the array in Params[2]. It either
                            // writes the whole run and returns 1, or writes nothing and returns 0.
                            case "SetSelectedIndexArray":
                                if (Params.Count != 4)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob6 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                var sv6 = mystack.eval(Params[2], paramStack);
                                if (sv6.type != SVType.ARRAY)
                                    mystack.Error(STACKErrors.OBJECT_NULL, Name + "/" + function + "/NOT A LIST!");
                                else
                                {
                                    // A non-array argument raises the error before this index is
                                    // ever evaluated.
                                    var idx2 = (int)mystack.eval(Params[3],paramStack).num;
                                    // The upper bound here counts the non-null values to write. The loops
                                    // below only overwrite items through the Items indexer, so
                                    // each write must land inside the current item range; a start
                                    // index of 2 with three values needs at least five items.
                                    long needed6 = sv6.arr.list.Count(i => !i.IsNull) + sv6.arr.GetHASH().Count(p => !p.Value.IsNull);
                                    if (idx2 >= 0 && idx2 + needed6 <= combob6.Items.Count)
                                    {
                                        // The write order (list part, then hash values) and the
                                        // null filtering match how needed6 was counted, so the
                                        // number of writes equals the bound checked above.
                                        foreach (var item in sv6.arr.list)
                                        {
                                            if (!item.IsNull)
                                            {
                                                combob6.Items[idx2] = item.ToString();
                                                idx2++;
                                            }
                                        }
                                        foreach (var pair in sv6.arr.GetHASH())
                                        {
                                            if (!pair.Value.IsNull)
                                            {
                                                combob6.Items[idx2] = pair.Value.ToString();
                                                idx2++;
                                            }
                                        }
                                        // Success is reported only after every write; the bound
                                        // check above means no write in the loops can fall outside
                                        // the item range.
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = 0;
                                }
                                break;
                            // Removes the first item whose text equals the argument; string
                            // equality is by value. RS is set to 1 before the removal, so it
                            // returns 1 whether or not any item matched.
                            case "SetSelectedString":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                RS.sv.num = 1;
                                var combob7 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                combob7.Items.Remove(mystack.eval(Params[2], paramStack).ToString());
                                break;
                            // Removes the item at the index in Params[2], and the items after it
                            // shift down by one. For [a, b, c], index 0 leaves [b, c]; a negative
                            // index or one past the end returns 0.
                            case "SetSelectedItem":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob8 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                var idx3 = (int)mystack.eval(Params[2],paramStack).num;
                                if (idx3 >= 0 && idx3 < combob8.Items.Count)
                                {
                                    combob8.Items.RemoveAt(idx3);
                                    RS.sv.num = 1;
                                }
                                else
                                    RS.sv.num = 0;
                                break;
                            // With three parameters it sets SelectedIndex to the given number and
                            // returns 1. With two it returns the current SelectedIndex, which is
                            // -1 when nothing is selected.
                            case "SelectNextItem":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob9 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        var n2 = (int)mystack.eval(Params[2],paramStack).num;
                                        // The control throws for an index it does not accept; the
                                        // catch turns that into -1, the same value the getter
                                        // returns for no selection.
                                        combob9.SelectedIndex = n2;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combob9.SelectedIndex;
                                }
                                catch
                                {
                                    RS.sv.num = -1;
                                }
                                break;
                            // Reads or writes the combobox Text rather than moving the selection.
                            // With two parameters RS is replaced by a string value; with three the
                            // text is set and 1 is returned.
                            case "SelectPreviousItem":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob10 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        combob10.Text = mystack.eval(Params[2],paramStack).ToString();
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv = new SputnikValue(combob10.Text);
                                }
                                catch
                                {
                                    RS.sv.num = -1;
                                }
                                break;
                            // Returns the selected item's text as a string rather than a number.
                            case "GetSelectedIndex":
                                if (Params.Count != 2)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob11 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    // When nothing is selected, SelectedItem is null and ToString
                                    // throws; the catch reports that case as -1.
                                    RS.sv = new SputnikValue(combob11.SelectedItem.ToString());
                                }
                                catch
                                {
                                    RS.sv.num = -1;
                                }
                                break;
                            // Getter/setter for how many rows the open list shows. A value the
                            // control rejects throws and is reported as 0 instead of raising a
                            // script error.
                            case "MaxDropDownItems":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combobMaxItems = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        // The numeric argument is cast to int before assignment;
                                        // any exception from the setter lands in the catch below.
                                        combobMaxItems.MaxDropDownItems = (int)mystack.eval(Params[2],paramStack).num;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combobMaxItems.MaxDropDownItems;
                                }
                                catch
                                {
                                    RS.sv.num = 0;
                                }
                                break;
                            // Getter/setter for the pixel width of the dropped-down list, with the
                            // same 0-on-exception convention as MaxDropDownItems.
                            case "DropDownWidth":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combobWidth = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        combobWidth.DropDownWidth = (int)mystack.eval(Params[2],paramStack).num;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combobWidth.DropDownWidth;
                                }
                                catch
                                {
                                    RS.sv.num = 0;
                                }
                                break;
                            // Getter/setter for the pixel height of the dropped-down list; a
                            // rejected value is reported as 0.
                            case "DropDownHeight":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combobHeight = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        combobHeight.DropDownHeight = (int)mystack.eval(Params[2],paramStack).num;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combobHeight.DropDownHeight;
                                }
                                catch
                                {
                                    RS.sv.num = 0;
                                }
                                break;
                            // Getter/setter for how many characters may be typed into the edit
                            // portion; a rejected value is reported as 0.
                            case "MaxLength":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combobLength = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        combobLength.MaxLength = (int)mystack.eval(Params[2],paramStack).num;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combobLength.MaxLength;
                                }
                                catch
                                {
                                    RS.sv.num = 0;
                                }
                                break;
                            // Opens or closes the list. Any number greater than 0 opens it, and 0
                            // or a negative number closes it; the getter maps the boolean back to
                            // 1 or 0.
                            case "DroppedDown":
                                if (Params.Count != 2 && Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob12 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                try
                                {
                                    if (Params.Count == 3)
                                    {
                                        combob12.DroppedDown = (int)mystack.eval(Params[2],paramStack).num > 0;
                                        RS.sv.num = 1;
                                    }
                                    else
                                        RS.sv.num = combob12.DroppedDown ? 1 : 0;
                                }
                                catch
                                {
                                    RS.sv.num = 0;
                                }
                                break;
                            // Empties the item list; it takes no arguments beyond the control and
                            // the sub-command.
                            case "Clear":
                                if (Params.Count != 2)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob13 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                combob13.Items.Clear();
                                RS.sv.num = 1;
                                break;

                            // Switches DropDownStyle by mode name. "dropList" lets the user pick
                            // only listed items, "dropComboEnabled" also allows typing free text,
                            // and "simple" keeps the list permanently visible under an editable
                            // box.
                            case "SelectOnlyExistingStrings":
                                if (Params.Count != 3)
                                {
                                    mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/TOO MANY PARAM!");
                                    break;
                                }
                                var combob14 = (System.Windows.Forms.ComboBox)myObject2.myObj;
                                var result = mystack.eval(Params[2], paramStack).ToString();
                                // RS is preset to 0 so that an unrecognised mode name returns 0 as
                                // well as raising the error below.
                                RS.sv = new SputnikValue(0L);
                                switch (result)
                                {
                                    case "dropList":
                                        combob14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                                        RS.sv = new SputnikValue(1L);
                                        break;
                                    case "dropComboEnabled":
                                        combob14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
                                        RS.sv = new SputnikValue(1L);
                                        break;
                                    case "simple":
                                        combob14.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
                                        RS.sv = new SputnikValue(1L);
                                        break;
                                    default:
                                        // The mode string is echoed back inside quotes in the
                                        // message so the script author can see the exact rejected
                                        // value.
                                        mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/" + function + "/'" + result + "' NOT SUPPORTED!");
                                        break;
                                }
                                break;

                            // Any sub-command not matched above reaches this branch, which raises
                            // an error and leaves RS unchanged.
                            default:
                                mystack.Error(STACKErrors.OBJECT_NULL, Name + "/" + function + "/INVALID FUNCTION!");
                                break;
                        }
                    }
                    else
                        mystack.Error(STACKErrors.OBJECT_NULL, Name + "/EXPECTED A COMBOBOX!");
                }
                else
                    mystack.Error(STACKErrors.OBJECT_NULL, Name + "/EXPECTED A COMBOBOX!");
            }
            else
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "/TOO MANY PARAMS!");
        }
    }
}
