/*
 * Script function that optionally moves the console cursor to a given row and returns the cursor's
 * current top row. With no argument it only reads the row; with one it sets the row first. In GUI
 * mode it returns early without reading or writing the console.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfConsoleHeight : COREFunction
    {
        public cfConsoleHeight() : base()
        {
        }
        override public string Name
        {
            get
            {
                return "consoleheight";
            }
        }
        override public void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0 && Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            if (Program.GuiEnabled)
            {
                return;
            }
            if (Params.Count == 1)
            {
                try
                {
                    // The long argument is narrowed to int. An out-of-range row or a failed set is
                    // ignored and the unchanged row is returned; for example, passing -1 leaves
                    // the row where it was.
                    Console.CursorTop = (int)(Params[0].getSV(paramStack).getLong());
                }
                catch
                {
                }
            }
            RS.sv.setLong(Console.CursorTop);
        }
    }
}
