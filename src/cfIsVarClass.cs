using System;
using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Script function isvarclass(value [, classname]); returns 1 when the value is a class
    /// instance and, if a name is given, its ID matches.
    /// </summary>
    public sealed class cfIsVarClass : Sputnik.COREFunction
    {
        public override string Name
        {
            get { return "isvarclass"; }
        }

        public override void Call(ref object myObject, ref Sputnik.ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, TextManager.get(this.GetType().ToString(), "isvarclass"));
                return;
            }

            SputnikValue sv = paramStack.executeSV(Params[0]);
            if (sv.valueType == SVType.OBJECT)
            {
                // An OBJECT value can hold other kinds of object; only the CLASS subtype counts
                // as a class instance.
                if ((Byte)sv.myObject.Type == (Byte)SVObjType.CLASS)
                {
                    if (Params.Count == 2)
                    {
                        // Class names are kept in upper case, so the supplied name is upper-cased
                        // and the match ignores case.
                        if (((Class)sv.myObject.Value).ID.ToString() == paramStack.executeSV(Params[1]).sv_string.ToUpper())
                            RS.sv.setData((long)1);
                        else
                            RS.sv.setData((long)0);
                    }
                    else
                        RS.sv.setData((long)1);
                }
                else
                    RS.sv.setData((long)0);
            }
            else
                RS.sv.setData((long)0);
        }
    }
}
