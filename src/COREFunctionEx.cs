/*
 * Script built-ins that share one calling convention. Each evaluates its Params through
 * paramStack, reports a wrong argument count on mystack, and writes its result into RS.sv. The
 * window functions look up windows by title and text through WinFuncs. The type tests return 1 or
 * 0. The each function walks an array one entry per call, keeping its cursor in the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;
using System.Data.SqlClient;
using System.Threading;
using System.Net.Sockets;
using System.Data.OleDb;
using System.Security.Cryptography;

namespace Sputnik
{
    #region WINDOW

    #region WinWaitClose
    public sealed class cfWinWaitClose : COREFunction
    {
        public cfWinWaitClose()
        {
        }

        public override string Name
        {
            get { return (("WinWaitClose")); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            // The nested checks raise the error only when the count is none of 1, 2 or 3.
            if (Params.Count != 1)
                if (Params.Count != 2) if (Params.Count != 3)
                    {
                        mystack.AddException(
                            STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                            this.Name + ":(1 or 2 or 3) Params");
                        return;
                    }
            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            // A string title is wrapped in double quotes before the lookup, while any other type
            // is converted as is. For example, Notepad becomes "Notepad" with the quotes included.
            string Title = (PARAM0.type == SVType.STRING) ? (String.Format("{0}{1}{0}", (("\"")), PARAM0.sValue, (("\"")))) : PARAM0.GetStringValue();
            string Text = (Params.Count > 1) ? ((Computable)Params[(1)]).GetSV(paramStack).GetStringValue() : 
                ((""));
            int Timeout = (Params.Count > 2) ? (int)((Computable)Params[(2)]).GetSV(paramStack) : 0;
            // A third argument of 0 or below makes the first pass return 0 at once, because
            // Timeout is then not positive.
            bool noTimeout = Params.Count < 3;
            // The timeout is given in seconds; e.g. 5 becomes 5000 ms. Zero gives 0 without ever
            // searching, and a missing timeout waits without end.
            Timeout = Timeout * 1000;
            // The loop polls every WinWaitDelay milliseconds. It returns 1 as soon as no window
            // matches and 0 once the budget runs out. With 2 seconds and a delay of d, it polls
            // about 2000/d times.
            while (true)
            {
                if (Timeout > 0 || noTimeout)
                {
                    List<WinFuncs.WindowItem> WINDOWS = WinFuncs.getHWNDS(Title, Text, "");
                    if (WINDOWS.Count == 0)
                    {
                        RS.sv.SetValue((Int64)1);
                        break;
                    }
                }
                else
                {
                    RS.sv.SetValue((Int64)0);
                    break;
                }
                // The budget shrinks in both modes, but without a timeout the noTimeout test keeps
                // the search going.
                Timeout -= WinFuncs.WinWaitDelay;
                Thread.Sleep(WinFuncs.WinWaitDelay);
            }
        }
    }
    #endregion

    #region WINGETPOS

    public sealed class cfWinGetPos : COREFunction
    {
        public cfWinGetPos()
        {
        }

        public override string Name
        {
            get { return (("WinGetPos")); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
                if (Params.Count != 2)
                {
                    mystack.AddException(
                        STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                        this.Name + ":(1 or 2) Params");
                    return;
                }
            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            string Title = (PARAM0.type == SVType.STRING) ? (String.Format("{0}{1}{0}", (("\"")), PARAM0.sValue, (("\"")))) : PARAM0.GetStringValue();
            string Text = (Params.Count > 1) ? ((Computable)Params[(1)]).GetSV(paramStack).GetStringValue() :
                ((""));
            // Only the first matching window is measured, even if several match.
            List<WinFuncs.WindowItem> WINDOWS = WinFuncs.getHWNDS(Title, Text, "");
            if (WINDOWS.Count > 0)
            {
                WinFuncs.WindowItem WI = WINDOWS[(0)];
                WinFuncs.RECT R = new WinFuncs.RECT();
                if (WinFuncs.GetWindowRect(WI.HWND, out R))
                {
                    // The result is [left, top, width, height], with the size derived from the
                    // edges. For example, Left 100 and Right 400 give a width of 300.
                    RS.sv.SetValueArray();
                    SVList A = RS.sv.GetArray();
                    A.AddValue((Int64)(R.Left));
                    A.AddValue((Int64)(R.Top));
                    A.AddValue((Int64)(R.Right - R.Left));
                    A.AddValue((Int64)(R.Bottom - R.Top));
                }
                else
                    RS.sv.SetValue((Int64)0);
            }
            else
                RS.sv.SetValue((Int64)0);
        }
    }
    #endregion

    #endregion

    #region RETREIVING

    #region IsVarServer
    public sealed class cfIsVarServer : COREFunction
    {
        public cfIsVarServer()
        {
        }

        public override string Name
        {
            get { return ((("IsVarServer"))); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddException(
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    this.Name + ":(1) Params");
                return;
            }
            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            // Both tests must hold, so an object of any other kind also gives 0.
            if (PARAM0.type == SVType.OBJECT)
                if (PARAM0.objType == SVObjType.SERVER)
                    RS.sv.SetValue((Int64)1);
                else
                    RS.sv.SetValue((Int64)0);
            else
                RS.sv.SetValue((Int64)0);
        }
    }
    #endregion

    #region IsVarRef
    public sealed class cfIsVarRef : COREFunction
    {
        public cfIsVarRef()
        {
        }

        public override string Name
        {
            get { return ((("IsVarRef"))); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddException(
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    this.Name + ":(1) Params");
                return;
            }
            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            // The test looks only at the evaluated value's type tag, so an INT32 or any other type
            // gives 0.
            if (PARAM0.type == SVType.REFERENCE)
                RS.sv.SetValue((Int64)1);
            else
                RS.sv.SetValue((Int64)0);
        }
    }
    #endregion

    #region IsVarInt32
    public sealed class cfIsVarInt32 : COREFunction
    {
        public cfIsVarInt32()
        {
        }

        public override string Name
        {
            get { return ((("IsVarInt32"))); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddException(
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    this.Name + ":(1) Params");
                return;
            }
            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            if (PARAM0.type == SVType.INT32)
                RS.sv.SetValue((Int64)1);
            else
                RS.sv.SetValue((Int64)0);
        }
    }
    #endregion

    #region EACH
    /// <summary>
    /// Returns the next [key, value] pair of an array on each call, and 0 when the walk is
    /// finished. The key order and the cursor are stored on the SVList, so repeated calls on the
    /// same list advance through it.
    /// </summary>
    public sealed class cfEach : COREFunction
    {
        public cfEach()
        {
        }

        public override string Name
        {
            get { return ((("each"))); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,
        STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.AddException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    this.Name + ":(1) Params");
                return;
            }

            SputnikValue PARAM0 = ((Computable)Params[(0)]).GetSV(paramStack);
            if (PARAM0.type == SVType.ARRAY)
            {
                SVList LIST = PARAM0.GetArray();
                // An empty array, or an argument that is not an array, gives 0.
                if (LIST.FullCount() > 0)
                {
                    bool isEnd = false;
                    RS.sv.SetValueArray();
                    SVList OUTPUT = RS.sv.GetArray();
                    // The cached key list is rebuilt, and the cursor reset to 0, only when its
                    // length no longer equals the list's element count. For example, an array part
                    // [a, b] plus hash key x gives "0", "1", "x". Once the cursor passes the end,
                    // later calls keep returning 0 until the count changes.
                    if (LIST.HashPointerVars.Count != LIST.GetHASH().Count + LIST.GetARRAY().Count)
                    {
                        LIST.HashPointerVars = new List<string>();
                        int HCounter = 0;
                        // Positional entries get their index as a string key and come before all
                        // hash keys.
                        foreach (SputnikValue value in LIST.GetARRAY())
                            LIST.HashPointerVars.Add(HCounter++.ToString());

                        foreach (string item in LIST.GetHASH().Keys)
                        {
                            LIST.HashPointerVars.Add(item);
                            HCounter++;
                        }

                        LIST.Pointer = 0;
                    }

                    List<string> HPV = LIST.HashPointerVars;
                    int index;
                    // A key that parses as an integer, including a hash key made only of digits,
                    // is read through the integer indexer. Any other key is read by name.
                    if (LIST.Pointer >= 0 && LIST.Pointer < HPV.Count)
                        if (int.TryParse(HPV[LIST.Pointer], out index))
                        {
                            SputnikValue R = LIST[index];
                            if (R != null)
                            {
                                // isEnd is true here when a pair was produced. If it stays false,
                                // the call returns 0 instead.
                                isEnd = true;
                                OUTPUT.AddValue(new SputnikValue(HPV[LIST.Pointer]));
                                // The pair is the key as a string, then the value. The cursor
                                // moves on only after a value was found, so a missing entry leaves
                                // it in place.
                                OUTPUT.AddValue(new SputnikValue(R, true));
                                LIST.Pointer++;
                            }
                        }
                        else
                        {
                            SputnikValue Rvalue = LIST[HPV[LIST.Pointer]];
                            if (Rvalue != null)
                            {
                                isEnd = true;
                                OUTPUT.AddValue(new SputnikValue(HPV[LIST.Pointer]));
                                OUTPUT.AddValue(new SputnikValue(Rvalue, true));
                                LIST.Pointer++;
                            }
                        }
                    if (!isEnd)
                        RS.sv.SetValue((Int64)0);
                }
                else
                    RS.sv.SetValue((Int64)0);
            }
            else
                RS.sv.SetValue((Int64)0);
        }
    }
    #endregion

    #endregion
}
