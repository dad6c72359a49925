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
            // Exactly one argument is accepted; any other count records a wrong-parameter-count
            // error on the caller's stack and leaves RS untouched.
            if (Singletons.InstanceHolder0993.Count(Params) != 1)
            {
                Singletons.SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Singletons.SingletonHolder1333.Execute(Singletons.StaticHolder1472.Invoke(this), Singletons.StringPool.ReadString(3051)));
            }
            else
            {
                // The single argument is evaluated against paramStack before conversion to text.
                string str = Singletons.Holder098.Execute(Singletons.InstanceHolder0414.Invoke(Singletons.StaticHolder45.Invoke(Params, 0), paramStack));
                int num = (str.Length > 0 && System.Linq.Enumerable.All(str, char.IsSymbol)) ? 1 : 0;
                // The check's result is handed back to the script as an integer, not a boolean.
                Singletons.InstanceHolder0737.Invoke(RS.sv, num);
            }
        }
    }
}
