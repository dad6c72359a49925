/*
 * Looks up the last write time of a named file for the script and returns it as an OLE Automation
 * date number, in local time or in UTC when a second argument above zero is given. A missing file
 * or a failing lookup yields 0 instead.
 */
using System.Collections.Generic;
using System.IO;
using System.Data.OleDb;
namespace Sputnik
{
    /// <summary>
    /// Returns the write time of a file
    /// </summary>
    public sealed class cfFileWriteTime : COREFunction
    {
        public override string Name { get { return "FileWriteTime"; } }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (!(Params.Count == 1 || Params.Count == 2)) { mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " requires at least 1 parameter!"); return; }
            string file = Params[0].Evaluate(paramStack).AsString();
            if (File.Exists(file))
            {
                try
                {
                    // With no second argument, or one of 0 or below, control falls through to the
                    // local-time lookup.
                    if (Params.Count > 1)
                        if (Params[1].Evaluate(paramStack).Int > 0)
                        {
                            RS.sv.dValue = File.GetLastWriteTimeUtc(file).ToOADate();
                            return;
                        }
                    RS.sv.dValue = File.GetLastWriteTime(file).ToOADate();
                }
                catch { RS.sv.LongValue = 0; }
                return;
            }
            RS.sv.LongValue = 0;
            return;
        }
    }
}
