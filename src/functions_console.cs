/*
 * Provides two console script functions: ConsoleSeek moves the console cursor to x, y and
 * ConsoleBeep plays a tone. Each one checks its argument count first and then returns without
 * acting while the program runs with its GUI enabled.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfConsoleSeek : COREFunction
    {
        public override String Name
        {
            get { return "ConsoleSeek"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 2)
            {
                mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR);
                return;
            }
            // The count is checked before the GUI test, so a wrong call still raises an error in
            // GUI mode.
            if (Program.GuiEnabled) return;

            int x = (int)Params[0].execute(paramStack).svGetLong();
            int y = (int)Params[1].execute(paramStack).svGetLong();
            Cursor.ConsoleSeek(x, y);
        }
    }

    public sealed class cfConsoleBeep : COREFunction
    {
        public override String Name
        {
            get { return "ConsoleBeep"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 0 && Params.Count() != 1 && Params.Count() != 2)
            {
                mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR);
                return;
            }
            if (Program.GuiEnabled) return;
            // Exceptions from evaluating the arguments or from beeping are swallowed, so no error
            // is raised after the count check.
            try
            {
                // With no arguments the parameterless beep is called and these defaults go unused;
                // with one argument the duration defaults to 200.
                int Freq = (Params.Count() > 0) ? (int)Params[0].execute(paramStack).svGetLong() : 32;
                int Dur = (Params.Count() > 1) ? (int)Params[1].execute(paramStack).svGetLong() : 200;

                if (Params.Count() > 0)
                    Sound.beep(Freq, Dur);
                else
                    Sound.beep();
            }
            catch
            {
            }           
        }
    }
}
