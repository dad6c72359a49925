/*
 * Returns 1 when its single argument, read as a string, is non-empty and holds only Unicode symbol
 * characters, otherwise 0.
 */
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfIsSymbol : COREFunction
    {
        public override string Name
        {
            get
            {
                return Singletons.StringPool.ReadString(10662);
            }
        }

        public cfIsSymbol()
        {
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any other argument count raises a stack exception and leaves RS unset.
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + Singletons.StringPool.ReadString(3051));
            }
            else
            {
                string str = (string)Params[0].GetSV(paramStack);
                // The length check is needed because All is true for an empty string. For example,
                // "+$" gives 1 and "+a" gives 0.
                int num = (str.Length > 0 && System.Linq.Enumerable.All(str, char.IsSymbol)) ? 1 : 0;
                RS.sv.SetValueINT64(num);
            }
        }
    }
}
