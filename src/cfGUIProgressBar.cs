/*
 * Changes the display style of a progress bar control created by the script. The first argument
 * must evaluate to a GUI object of progress-bar type, and anything else ends in the not-found
 * error at the bottom. The second argument names an option, compared case-insensitively. Only
 * "blocks" is recognised, and it then needs exactly three arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace Sputnik
{
    /// <summary>
    /// Sets the style of a progress bar
    /// </summary>
    public sealed class cfGUIProgressBar : COREFunction
    {
        public override string Name
        {
            get
            {
                return "GUIProgressBarStyle";
            }
        }
        public cfGUIProgressBar() { }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count < 2) { mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " requires at least 2  parameters!"); return; }
            SputnikValue one = Params[0].Evaluate(paramStack);
            SVObject one_obj = one.GetObject();
            if (one.type == SVType.OBJECT)
            {
                if (one_obj.Type == SVObjType.GUIOBJECT)
                {
                    if (((GUIObject)one_obj).type == GUIObjectType.PROGRESSBAR)
                    {
                        GUIObject guiObject = ((GUIObject)one_obj);
                        string s1 = Params[1].Evaluate(paramStack).AsString().ToLower();
                        // Any option other than blocks is reported through the OBJECT_NULL error
                        // code, the same code used for a missing object.
                        switch (s1)
                        {
                            case "blocks":
                                {
                                    if (Params.Count != 3)
                                    {
                                        mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + s1 + " style requires 3 parameters!");
                                        return;
                                    }
                                    // The cast assumes that myObj of a PROGRESSBAR GUI object
                                    // holds a WinForms ProgressBar.
                                    var progressBar = (ProgressBar)guiObject.myObj;
                                    string s2 = Params[2].Evaluate(paramStack).AsString().ToLower();
                                    // The third argument picks the style: falseexists gives
                                    // Blocks, false gives Continuous and marquee gives Marquee,
                                    // and each of these returns 1. For example, the arguments
                                    // ("blocks", "MARQUEE") lowercase to blocks and marquee and
                                    // select Marquee.
                                    switch (s2)
                                    {
                                        case "falseexists":
                                            RS.sv.LongValue = 1;
                                            progressBar.Style = ProgressBarStyle.Blocks;
                                            return;
                                        case "false":
                                            RS.sv.LongValue = 1;
                                            progressBar.Style = ProgressBarStyle.Continuous;
                                            return;
                                        case "marquee":
                                            RS.sv.LongValue = 1;
                                            progressBar.Style = ProgressBarStyle.Marquee;
                                            return;
                                    }
                                    // An unrecognised style leaves the bar unchanged and returns 0
                                    // rather than raising an error.
                                    RS.sv.LongValue = 0;
                                    return;
                                }
                            default:
                                mystack.Error(STACKErrors.OBJECT_NULL, this.Name + ": Unknown option '" + s1 + "'!");
                                return;
                        }
                    }
                }
            }
            // Reached when the first argument is not an object, is not a GUI object, or is a GUI
            // object of another type.
            mystack.Error(STACKErrors.OBJECT_NULL, this.Name + ": Could not find the supplied object!");
        }
    }
}
