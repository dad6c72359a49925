/*
 * Returns the directory part of a path as a string, for the script function getDirectoryName.
 */
using System.Collections.Generic;


namespace Sputnik
{
    public sealed class cfGetDirectoryName : COREFunction
    {
        public override string Name
        {
            get
            {
                return "getDirectoryName";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Exactly one argument is required; any other count pushes a wrong-count error and
            // sets no result.
            if (Params.Count != 1)
            {
                mystack.push(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, new Fault(this.Name, "Processname expected.").ToString());
                return;
            }

            // The result is preset to the empty string so an exception swallowed below still
            // leaves a string; for "C:\dir\file.txt" the result is "C:\dir".
            RS.sv.SetValueSTRING("");
            string param = Params[0].Compute(paramStack).AsString();
            try
            {
                RS.sv.SetValueSTRING(System.IO.Path.GetDirectoryName(param));
            }
            catch{}
            
        }
    }
}
