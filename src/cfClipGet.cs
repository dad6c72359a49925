/*
 * Implements clipget, which reads the clipboard in the format named by its one argument; only
 * "text", matched without regard to case, is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfClipGet : COREFunction
    {
        public cfClipGet()
        {
            // nothing
        }

        public override string Name
        {
            get { return "clipget"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() != 1)
            {
                mystack.err(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " expects 1 parameter.");
            }
            else
            {
                // The result starts at 0, so it stays 0 when the clipboard holds no text or the
                // format name is unknown.
                RS.sv.Set(0);
                string acftype = paramStack.Pop(Params[0]).String();

                switch (acftype.ToLower())
                {
                    case "text":
                        IDataObject iData = Clipboard.GetDataObject();
                        if (iData != null && iData.GetDataPresent(DataFormats.Text))
                        {
                            string res = Clipboard.GetData(DataFormats.Text).ToString();
                            RS.sv.Set(res);
                        }
                        return;
                }
                // Any other format name reaches here and is reported with the NONE error code,
                // leaving the result at 0.
                mystack.err(STACKErrors.NONE, Name + ": '" + acftype + "' invalid parameter.");
            }
        }
    }
}
