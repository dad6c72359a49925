/*
 * Script function sha1 turns its single argument into a string and writes the result of
 * Functions.sha1 on that text into RS.sv.
 */
using System.Collections.Generic;
using System.Text;
using Singletons;

namespace Sputnik
{
    public sealed class Sha1Function : COREFunction
    {
        public override string Name
        {
            get { return "sha1"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any count other than one pushes an error onto mystack and returns before anything is
            // hashed or written.
            if (Params.Count != 1)
            {
                mystack.Add(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
                return;
            }

            string str = core.toStr(core.up(Params[0], paramStack));

            // The text is encoded as UTF-8 before hashing, so every character keeps
            // its own bytes.
            core.toVariable(RS.sv, Functions.sha1(str, System.Text.Encoding.UTF8));
        }
    }
}
