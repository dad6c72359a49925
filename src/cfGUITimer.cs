/*
 * Implements the script function _GUITIMER, which takes a GUI object and a command name and drives
 * the Windows Forms timer held inside that object. Call evaluates the first parameter, checks that
 * it is a GUI object of timer type, then switches on the unquoted second parameter to start, stop,
 * query or change the timer. Results are written to RS.sv.intData. A wrong argument count, an
 * unknown command or a bad object pushes an error onto mystack instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Sputnik
{
    /// <summary>
    /// Holds no fields, so each call works only on the timer reached through its parameters.
    /// </summary>
    public sealed class cfGUITimer: COREFunction
    {
        public cfGUITimer()
        {
        }
        public override string Name
        {
            get
            {
                return "_GUITIMER";
            }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // At least the object and the command name are needed before any branch can run; each
            // command then checks its own exact count.
            if (Params.Count() < 2)
            {
                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + " expects 1 parameters!");
                return;
            }
            SputnikValue descriptor = GLOBAL.evaluateComputable(Params[0], paramStack);
            SVObject obj = descriptor.GetObject();
            if (descriptor.type == SVType.OBJECT && obj.type == SVObjType.GUIOBJECT)
            {
                if (((GUIObject)obj).type == GUIObjectType.TIMER)
                {
                    GUIObject guiObj = ((GUIObject)obj);
                    // Quotes are stripped so a quoted string literal matches the case labels,
                    // which compare case-sensitively, so "Start" falls to default.
                    string function = F.removeQuotes(GLOBAL.evaluateComputable(Params[1], paramStack).GetString());
                    switch (function)
                    {
                        case "start":
                            if (Params.Count() != 2)
                            {
                                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + "." + function + " expects 1 parameters!");
                                break;
                            }
                            {
                                // Relies on a TIMER GUI object keeping a
                                // System.Windows.Forms.Timer in myObj; any other stored type makes
                                // this cast throw.
                                System.Windows.Forms.Timer tim = (System.Windows.Forms.Timer)guiObj.myObj;
                                tim.Start();
                                RS.sv.intData = 1L; // всегда 1
                            }
                            break;
                        case "stop":
                            if (Params.Count() != 2)
                            {
                                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + "." + function + " expects 1 parameters!");
                                break;
                            }
                            {
                                System.Windows.Forms.Timer tim = (System.Windows.Forms.Timer)guiObj.myObj;
                                tim.Stop();
                                RS.sv.intData = 1L; // всегда 1
                            }
                            break;
                        case "enabled":
                            if (Params.Count() != 2)
                            {
                                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + "." + function + " expects 1 parameters!");
                                break;
                            }
                            {
                                System.Windows.Forms.Timer tim = (System.Windows.Forms.Timer)guiObj.myObj;
                                // This break leaves the whole switch, skipping the assignment of
                                // 0, so an enabled timer yields 1 and a disabled one yields 0.
                                if (tim.Enabled)
                                {
                                    RS.sv.intData = 1L;
                                    break;
                                }
                                RS.sv.intData = 0L;
                            }
                            break;
                        case "interval":
                            if (Params.Count() != 2)
                            {
                                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + "." + function + " expects 1 parameters!");
                                break;
                            }
                            {
                                System.Windows.Forms.Timer tim = (System.Windows.Forms.Timer)guiObj.myObj;
                                // Returns the current period in milliseconds, widened from int to
                                // the long result field.
                                RS.sv.intData = tim.Interval;
                            }
                            break;
                        case "setInterval":
                            // Needs a third parameter carrying the new period, for example (timer,
                            // "setInterval", 500) for half a second.
                            if (Params.Count() != 3)
                            {
                                STACK.Push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.fromName + "." + function + " expects 2 parameters! (IntervalMilliseconds)");
                                break;
                            }
                            {
                                System.Windows.Forms.Timer tim = (System.Windows.Forms.Timer)guiObj.myObj;
                                // The long value is cast to int, so values outside the int range
                                // wrap. The Windows Forms setter throws if the result is below 1.
                                tim.Interval = (int)GLOBAL.evaluateComputable(Params[2], paramStack).intData;
                                RS.sv.intData = 1L;
                            }
                            break;
                        default:
                            {
                                STACK.Push(mystack, STACKErrors.OBJECT_NULL, this.fromName + ": incorrect function name " + function + "!");
                                // Returning here keeps the generic bad-object error below from
                                // being pushed a second time.
                                return;
                            }
                    }
                    // Every valid timer call ends here, including those whose count check failed,
                    // so only the checks above can lead to the error below.
                    return;
                }
            }
            // Reached when the first parameter is not an object, not a GUI object, or a GUI object
            // that is not a timer.
            STACK.Push(mystack, STACKErrors.OBJECT_NULL, this.fromName + ": incorrectly defined GUIObject!");
        }
    }
}
