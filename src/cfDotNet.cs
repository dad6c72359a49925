/*
 * Three script-callable functions that bridge to Windows Forms and System.Drawing. Each function
 * first checks its argument count, reports a wrong-count error to mystack and returns early if the
 * count is wrong. GUIStatus tells whether a window object has loaded. DoEvents pumps pending
 * window messages. GetRValue returns the red component of a named colour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Sputnik
{
    public unsafe sealed class cfGUIStatus : COREFunction
    {
        #region Standard Function Info
        public override string Name
        {
            get { return "GUIStatus"; }
        }

        public cfGUIStatus() { }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, (this.Name + "()"));
                return;
            }

            // 0 is written before the argument is examined, so the error paths below still leave a
            // value in RS.
            RS.sv.addInt(0);

            SputnikValue obj = Params[0].GetSV(paramStack);

            // Only a value that is both an object and a GUI object gets past this check.
            if (obj.TYPE() == SVType.OBJECT && obj.GetObjType() == SVObjType.GUIOBJECT)
            {
                GUIObject gui = (GUIObject)(obj.Object());
                GUIObjectType type = gui.TYPE();
                if (type == GUIObjectType.WINDOW)
                {
                    // A loaded window gives 1 and an unloaded one gives 0.
                    RS.sv.addInt(((SPKWindow)gui.myObj).bLoaded == true ? 1 : 0);
                    return;
                }

                // A GUI object of any type other than window reports the same OBJECT_NULL error as
                // a value that is not a GUI object at all.
                mystack.AddError(STACKErrors.OBJECT_NULL, (this.Name + "()"));
                return;
            }

            mystack.AddError(STACKErrors.OBJECT_NULL, (this.Name + "()"));

            return;
        }
        #endregion
    }

    public unsafe sealed class cfDoEvents : COREFunction
    {
        #region Standard Function Info
        public override string Name
        {
            get { return "DoEvents"; }
        }

        public cfDoEvents() { }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, (this.Name + "()"));
                return;
            }

            // Processes the Windows messages queued on the calling thread, then returns with RS
            // left untouched.
            Application.DoEvents();
        }
        #endregion
    }

    public unsafe sealed class cfGetRValue : COREFunction
    {
        #region Standard Function Info
        public override string Name
        {
            get { return "GetRValue"; }
        }

        public cfGetRValue() { }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Example: the argument "Red" gives 255, and "Blue" gives 0.
            if (Params.Count != 1)
            {
                mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, (this.Name + "()"));
                return;
            }

            // Color.FromName yields an all-zero colour for an unknown name, so the red value is 0
            // here and no error is reported; a known name gives its red component.
            RS.sv.addInt(Convert.ToInt32((Color.FromName(Params[0].GetSV(paramStack).GetString())).R));

            return;
        }
        #endregion
    }
}
