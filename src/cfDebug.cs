/*
 * Implements "debug", which enables the main form's debug menu item when its single argument is
 * above zero and disables it otherwise. It returns 1 only when the item was enabled.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sputnik
{
    public sealed class cfDebug : COREFunction
    {
        public cfDebug() { }
        public override String Name { get { return "debug"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": " + GeneralErrors.MSG_BAD_ARGS);
                return;
            }
            // The result defaults to 0 first, so a failed assignment in either branch still
            // returns 0.
            RS.sv.LongVal = 0;
            if(Params[0].Call(paramStack).GetInt() > 0)
            {
                try
                {
                    // Any exception from reaching the form is swallowed, and the result stays 0.
                    Program.form.debugToolStripMenuItem.Enabled = true;
                    RS.sv.LongVal = 1;
                }
                catch { }
            }
            else
            {
                try
                {
                    Program.form.debugToolStripMenuItem.Enabled = false;
                    RS.sv.LongVal = 0;
                }
                catch { }
            }
        }
    }
}
