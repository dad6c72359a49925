/*
 * Script-callable built-in functions, each a COREFunction subclass that checks its argument count,
 * evaluates arguments through paramStack.GetReturnTyped and writes its result into RS.sv. A wrong
 * argument count raises FUNCTION_WRONG_PARAM_COUNT on mystack, with a usage hint, and returns
 * before any work is done. The functions change a window's state, show a tooltip through a native
 * export, report a value's type code, upper-case a first character and reinterpret hex text as the
 * bits of a double. Each Name property gives the name the function goes by in scripts.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfWinSetState : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 3)
            {
                mystack.Exception(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(szTitle, szClass, iCmdShow)");
                return;
            }

            // The title may arrive as an object value, in which case the wrapped value's ToString
            // is used; otherwise its string form is taken.
            SputnikValue s = paramStack.GetReturnTyped(Params[0]);

            string szTitle;
            if (s.type == Types.ST_OBJECT)
            {
                szTitle = s.o.oVal.ToString();
            }
            else
            {
                szTitle = s.s;
            }

            string szClass = Params.Count > 1 ? paramStack.GetReturnTyped(Params[1]).s : "";

            int iCmdShow = (paramStack.GetReturnTyped(Params[2]).l).ToInt32();

            List<WinFuncs.WindowItem> hwndsOfClass = WinFuncs.EnumWindows(szTitle, szClass);


            if (hwndsOfClass.Count > 0)
            {
                // Only the first window matching both title and class is acted on, even when
                // several match.
                IntPtr wHwnd = hwndsOfClass[0].HWND;

                // The SW_ENABLE and SW_DISABLE codes are intercepted and routed to EnableWindow;
                // every other value goes to ShowWindow unchanged as the show command.
                if (iCmdShow == WinFuncs.SW_ENABLE)
                {
                    WinFuncs.EnableWindow(wHwnd, true); // enable or disable the WHOLE WINDOW (as opposed to showing/hiding it)
                }
                else if (iCmdShow == WinFuncs.SW_DISABLE)
                {
                    WinFuncs.EnableWindow(wHwnd, false);
                }
                else
                {
                    WinFuncs.ShowWindow(wHwnd, iCmdShow);
                }
            }
            else
            {
                // With no matching window the result is set to 0; on a match this method writes
                // nothing to RS.
                RS.sv.l = 0;
            }
        }

        public override string Name
        {
            get
            {
                return "Win_SetState";
            }
        }
    }

    public sealed class cfToolTip : COREFunction
    {
        /// <summary>
        /// The native entry point is resolved on the first call while this static field is null,
        /// and reused on later calls.
        /// </summary>
        public static DLLCallDelegate DLLCall;
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 &&
                Params.Count != 2 &&
                Params.Count != 3)
            {
                mystack.Exception(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(szTitle, iShowTime, iWidth)");
                return;
            }

            if (DLLCall == null)
            {
                DLLCall = cfDLLCall.theDLL.GetUnmanagedFunction<DLLCallDelegate>("SputnikToolTip");
            }

            string text = paramStack.GetReturnTyped(Params[0]).s;
            int iShowTime = 0;
            int iWidth = 0;

            // Stays zero here, so the native call never receives an earlier tooltip handle.
            IntPtr oldHWND = (IntPtr)0;

            if (Params.Count > 1)
            {
                iShowTime = (paramStack.GetReturnTyped(Params[1]).l).ToInt32();
            }

            if (Params.Count > 2)
            {
                iWidth = (paramStack.GetReturnTyped(Params[2]).l).ToInt32();
            }

            // The real argument count is passed along with the values, where an omitted show time
            // or width is 0.
            int ParamCount = Params.Count;
            IntPtr HWND = DLLCall(ParamCount, text, iShowTime, iWidth, oldHWND);
            // The window handle from the native call is returned to the script as its numeric
            // value.
            RS.sv.l = (long)HWND;

        }

        /// <summary>
        /// Arguments are positional under the cdecl convention, so show time and width arrive in
        /// the parameters named x and y.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate IntPtr DLLCallDelegate(int ParamCount, string szText, int x, int y, IntPtr oldHWND);

        static cfToolTip()
        {
        }

        public override string Name
        {
            get
            {
                return "ToolTip";
            }
        }
    }
    public sealed class cfGetVarType : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Exception(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(var)");
                return;
            }

            SputnikValue s = paramStack.GetReturnTyped(Params[0]);
            // The type code is narrowed to a byte and returned as a number.
            RS.sv.l = (int)(byte)s.type;
        }

        public override string Name
        {
            get
            {
                return "GetVarType";
            }
        }
    }

    public sealed class cfUCFirst : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Exception(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(szText)");
                return;
            }

            string szText = (paramStack.GetReturnTyped(Params[0]).s).FirstCharToUpper();
            RS.sv.s = szText;

        }

        public override string Name
        {
            get
            {
                return "UCFirst";
            }
        }
    }

    public sealed class cfDDec : COREFunction
    {
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Exception(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(szText)");
                return;
            }

            string szNumber = paramStack.GetReturnTyped(Params[0]).s;
            if (szNumber.Contains("."))
            {
                szNumber = szNumber.Substring(2);
            }

            long tmpLong = 0;
            double dLong = 0;
            // Any parse failure, such as non-hex characters or more than 64 bits of digits, is
            // swallowed here and the result stays 0.0.
            try
            {
                // Parses the text as base-16 bits, e.g. "3FF0000000000000" gives the IEEE 754
                // pattern of 1.0.
                tmpLong = Convert.ToInt64(szNumber, 16);
                dLong = BitConverter.ToDouble(BitConverter.GetBytes(tmpLong), 0);
            }
            catch             {
            }
            RS.sv.dValue = dLong;
        }

        public override string Name
        {
            get
            {
                return "DDec";
            }
        }
    }
}
