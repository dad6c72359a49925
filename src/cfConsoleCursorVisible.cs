/*
 * Script function that optionally shows or hides the console cursor and reports its visibility as
 * 1 or 0. With no argument it only reads the state. With one argument, any value above zero shows
 * the cursor, and zero or below hides it. When the GUI is enabled it returns early without
 * touching the console or setting a result.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfConsoleCursorVisible : COREFunction
    {
        public cfConsoleCursorVisible() : base()
        {
        }
        override public string Name
        {
            get
            {
                return "consolecursorvisible";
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
                // Errors from converting the argument or from setting the console are swallowed,
                // so the call still reports the current visibility below.
                try
                {
                    if (Params[0].getSV(paramStack).getLong() > 0)
                    {
                        Console.CursorVisible = true;
                    }
                    else
                    {
                        Console.CursorVisible = false;
                    }
                }
                catch
                {
                }
            }
            RS.sv.setLong(Console.CursorVisible ? 1 : 0);
        }
    }
}
