/*
 * Script function winmove(title, class, x, y [, width [, height [, speed]]]) moves the first
 * window that WinFuncs.findWindow matches to (x, y). Width and height fall back to the window's
 * current size from GetWindowRect when they are omitted or not positive. A speed of 0 moves the
 * window with one MoveWindow call. Higher speeds slide it in small steps, with one MoveWindow call
 * and a one-millisecond sleep per step, so the call blocks until the slide ends. It returns 1
 * after the move and 0 when no window matches or the rectangle cannot be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace Sputnik
{
    public sealed class cfWinMove : Sputnik.COREFunction
    {
        #region Windows functions  
        public override string Name
        {
            get
            {
                return "winmove";
            }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Four to seven arguments are accepted, so the class argument at index 1 is always
            // read.
            if (Params.Count != 4 && Params.Count != 5 && Params.Count != 6 && Params.Count != 7)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "winmove"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);

            String windowTitle = core.isObject(sv) == true ? "(" + sv.myObject.value.ToString() + ")" : sv.sv_string;
            
            String windowClass = Params.Count > 1 ? paramStack.executeSV(Params[1]).sv_string : "";

            int x = Convert.ToInt32((double)paramStack.executeSV(Params[2]));
            int y = Convert.ToInt32((double)paramStack.executeSV(Params[3]));
            // Speed defaults to 0 unless a seventh argument is given, and out-of-range values are
            // clamped rather than rejected: 250 becomes 100 and -5 becomes 0.
            double speed = Params.Count > 6 ? Convert.ToDouble((double)paramStack.executeSV(Params[6])) : 0;

            if (speed < 0)
                speed = 0;
            if (speed > 100)
                speed = 100;

            List<WinFuncs.WindowItem> wins = Sputnik.WinFuncs.findWindow(windowTitle, windowClass);
            if (wins.Count > 0)
            {
                WinFuncs.WindowItem wi = wins[0];
                WinFuncs.RECT tmp = new WinFuncs.RECT();

                if (WinFuncs.GetWindowRect(wi.HWND, out tmp) == true)
                {
                    int width = 0;
                    int height = 0;

                    if (Params.Count <= 4)
                        width = tmp.Right - tmp.Left;
                    else
                        width = Convert.ToInt32((double)paramStack.executeSV(Params[4]));

                    if (width <= 0)
                        width = tmp.Right - tmp.Left;

                    if (Params.Count <= 5)
                        height = tmp.Bottom - tmp.Top;
                    else
                        height = Convert.ToInt32((double)paramStack.executeSV(Params[5]));

                    if (height <= 0)
                        height = tmp.Bottom - tmp.Top;

                    if (speed == 0)
                        WinFuncs.MoveWindow(wi.HWND, x, y, width, height, true);
                    else
                    {
                        int startx = tmp.Left;
                        int starty = tmp.Top;

                        double _speed = 100;
                        
                        // The step count grows with distance and falls with speed: from (0,0) to
                        // (300,400) the distance is 500, so speed 50 gives 1000 steps of 0.3 px in
                        // x and 0.4 px in y, while speed 100 gives 500 steps.
                        double distance = Math.Sqrt((x-startx) * (x-startx) + (y-starty) * (y-starty));
                        double ticks = distance / speed * _speed;

                        int xdiff = x - startx;
                        int ydiff = y - starty;

                        double xdone = 0;
                        double ydone = 0;

                        double xe = xdiff / ticks;
                        double ye = ydiff / ticks;

                        double currentx = startx;
                        double currenty = starty;

                        // Progress is tracked by magnitude, so moves in any direction work, and
                        // when start and target coincide the loop never runs; positions are
                        // truncated to int on each call, and the loop ends once the accumulated
                        // steps reach both offsets.
                        while (Math.Abs(xdiff) > Math.Abs(xdone) || Math.Abs(ydiff) > Math.Abs(ydone))
                        {
                            if(currentx != x)
                            { 
                                currentx += xe;
                                xdone += xe;
                            }

                            if(currenty != y)
                            {
                                currenty += ye;
                                ydone += ye;
                            }
                            WinFuncs.MoveWindow(wi.HWND, (int)currentx, (int)currenty, width, height, true);

                            Thread.Sleep(1);
                        }

                    }
                    RS.sv.setData((long)1);
                    return;
                }
                else
                {
                    RS.sv.setData((long)0);
                    return;
                }
            }
            
            RS.sv.setData((long)0);
            return;

        }
        #endregion
    }
}
