/*
 * Implements inputc, which reads a line of text from the interpreter's console, first printing the
 * single argument as a prompt when one is given. When the GUI is enabled, neither case reads or
 * prints, and the result is left as it was. More than one argument reports an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfInputC : COREFunction
    {
        public cfInputC()
        {
            // nothing
        }

        public override string Name
        {
            get { return "inputc"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            switch (Params.Count())
            {
                case 0:
                    if (!Program.GuiEnabled)
                    {
                        String temp = mystack.myInterp.c.ReadString();
                        RS.sv.Set(temp);
                    }
                    break;
                case 1:
                    if (!Program.GuiEnabled)
                    {
                        // The prompt is printed with its line ending before the read begins.
                        mystack.myInterp.c.Println(paramStack.Pop(Params[0]).String());
                        String temp = mystack.myInterp.c.ReadString();
                        RS.sv.Set(temp);
                    }
                    break;
                default:
                    mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 0 or 1 parameters.");
                    break;
            }
        }
    }
}
