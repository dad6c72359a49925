/*
 * Implements guiwindow, which performs a named operation on a window object. The first argument
 * must be a GUI object of window type, and the second names the operation, lowered before
 * matching. Only "destroy" is handled, and any other name reports an error. A first argument that
 * is not a window falls through to one common error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfGUIWindow : COREFunction
    {
        public cfGUIWindow()
        {
            // nothing
        }

        public override string Name
        {
            get { return "guiwindow"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() < 2)
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects at least 2 parameters.");
            else
            {
                SputnikValue p1 = paramStack.Pop(Params[0]);
                SVObject svo1 = p1.Object();
                if (p1.Type == SVType.OBJECT && svo1.Type == SVObjType.GUIOBJECT)
                {
                    if (((GUIObject)svo1).type == GUIObjectType.WINDOW)
                    {
                        GUIObject win1 = (GUIObject)svo1;
                        string op = paramStack.Pop(Params[1]).String().ToLower();

                        switch (op)
                        {
                            case "destroy":
                                // destroy needs exactly three arguments: the window, the operation
                                // name and a control id.
                                if (Params.Count() != 3)
                                {
                                    mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, String.Format("{0}(window,'{1}') expects 3 parameters.", Name, op));
                                    return;
                                }

                                // The cast happens outside the try, so only failures after it turn
                                // into a 0 result.
                                SPKWindow spkWin1 = (SPKWindow)win1.myObj;
                                SputnikValue p3 = paramStack.Pop(Params[2]);
                                try
                                {
                                    // An object given as the id skips the kill but still returns
                                    // 1. A text id that Convert.ToInt32 cannot parse, or a failure
                                    // inside KillControl, returns 0.
                                    if (p3.Type != SVType.OBJECT)
                                        Program.KillControl(spkWin1, Convert.ToInt32(p3.String()));
                                    RS.sv.Int = 1;
                                }
                                catch { RS.sv.Int = 0; }
                                break;

                            default:
                                mystack.err(STACKErrors.OBJECT_NULL, String.Format("{0}(window,'{1}') unrecognized parameters. {1} is not a valid operation.", Name, op));
                                break;
                        }
                        return;
                    }
                }
                mystack.err(STACKErrors.OBJECT_NULL, Name + " expects the first parameter to be a window.");
            }
        }
    }
}
