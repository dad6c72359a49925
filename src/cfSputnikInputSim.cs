using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Singletons;

namespace Sputnik
{
    /// <summary>
    /// Moves the cursor to the start point, waits, then moves it to the end point, all under the
    /// shared mouse lock. This keeps concurrent script threads from interleaving cursor moves.
    /// Returns 1 only if both moves run and the canvas argument stays non-zero throughout.
    /// </summary>
    public sealed class cfMouseClickDrag : COREFunction
    {
        public override string Name => StringPool.ReadString(50431);

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        /*### [541] mouseclickdrag @canvas myx myy myx2 myy2 [mydirection] #*/
        /*### Simulates a left-mouse-click then drag at specified (x, y) coordinates. #*/
        {
            if (Params.Count != 5 && Params.Count != 6)
            {
                mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + StringPool.ReadString(33063));
                return;
            }
            // The lock is held across the sleeps, so other mouse commands wait for the whole drag.
            lock (WinFuncs.mouseLock)
            {
                RS.sv.setInt(0);
                int x = (int)paramStack.deref(Params[1]);
                int y = (int)paramStack.deref(Params[2]);
                int x2 = (int)paramStack.deref(Params[3]);
                int y2 = (int)paramStack.deref(Params[4]);
                int direction;
                // Without a sixth argument the direction is -1, which is passed through unchanged
                // to both moves.
                if (Params.Count >= 6)
                { direction = (int)paramStack.deref(Params[5]); }
                else
                { direction = -1; }
                WinFuncs.moveCursor(x, y, direction);
                // After the first move, any explicit direction below 2 is raised to 2 for the
                // second move, while -1 is kept. For example, 0 becomes 2 and 5 stays 5.
                if (direction < 2 && direction != -1) { direction = 2; }
                // Parameter 0 is re-read after each step, so a zero here stops the drag early and
                // leaves the result 0.
                if (Convert.ToInt32(paramStack.deref(Params[0]).ToString()) == 0)
                { return; }
                System.Threading.Thread.Sleep(cfControlClick.m_nMouseClickDragDelay);

                WinFuncs.moveCursor(x2, y2, direction);
                System.Threading.Thread.Sleep(cfControlClick.m_nMouseClickDragDelay);
                if (Convert.ToInt32(paramStack.deref(Params[0]).ToString()) == 0)
                { return; }

                // The final pause uses the click delay, not the drag delay, before success is
                // reported.
                System.Threading.Thread.Sleep(cfControlClick.m_nMouseClickDelay);
                RS.sv.setInt(1);
            }
        }
    }



    #region GUI/WndProc

    /// <summary>
    /// Installs a script function, parsed from a string, as the event handler of a window object.
    /// An optional third argument is stored for the handler. Only window-type GUI objects are
    /// accepted.
    /// </summary>
    public sealed class cfGUIWndProc : COREFunction
    {
        public override string Name => StringPool.ReadString(50460);

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        /*### [637] gui/wndproc @gui_id wndproc_string [wndproc_param] #*/
        /*### Takes: a GUI handle, a string that will be parsed as a function declaration. #*/
        /*### [optional: WndProc param: stored in the WndProcParam variable] #*/
        /*### Fetches a GUI object and causes it to execute the provided function declaration on events. #*/
        {
            if (Params.Count != 2 && Params.Count != 3)
            {
                mystack.handleError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + StringPool.ReadString(3200));
                return;
            }
            RS.sv.setInt(0);
            SputnikValue rvar = paramStack.deref(Params[0]);
            if (rvar.Type == SVType.OBJECT)
            {
                if (rvar.getObject().Type == SVObjType.GUIOBJECT)
                {
                    GUIObject myGUIObj = (GUIObject)rvar.getObject();
                    GUIObjectType Type = myGUIObj.TYPE();
                    if (Type == GUIObjectType.WINDOW)
                    {
                        SPKWindow myWin = (SPKWindow)myGUIObj.myObj;
                        List<string> Lines = new List<string>();
                        Lines.Add(paramStack.deref(Params[1]).ToString());
                        // Parse failures return null rather than throwing, so null is checked
                        // before the window is changed.
                        Start F = Parser.Instance.Parse(StringPool.ReadString(43662), Lines);
                        if (F == null)
                        {
                            mystack.handleError(STACKErrors.PARSE_FAILED, StringPool.ReadString(12892));
                            return;
                        }
                        // The window gets its own return slot and stack so handler runs do not
                        // disturb the calling script's state.
                        myWin.myRS = new ReturnStruct();
                        myWin.myRS.sv = new SputnikValue(StringPool.ReadString(50763));
                        myWin.myStack = new STACK(mystack.myInterp, true);
                        myWin.WndProcDecls = F.decls.declList;
                        if (Params.Count == 3)
                        {
                            myWin.useWndProcParam = true;
                            // The extra value is wrapped in a new SputnikValue and handed to the
                            // window.
                            myWin.WndProcParam = new SputnikValue(paramStack.deref(Params[2]), false);
                        }
                        // Enabled only after the declarations, stack and parameter are all in
                        // place.
                        myWin.useWndProcDecls = true;
                        RS.sv.setInt(1);
                        return;
                    }
                    mystack.handleError(STACKErrors.OBJECT_NULL, Name + StringPool.ReadString(4396));
                    return;
                }
            }
            mystack.handleError(STACKErrors.OBJECT_NULL, Name + StringPool.ReadString(4465));
        }
    }

    #endregion
}
