/*
 * Implements the script function MySQLFields, which takes one MySQL result object and returns the
 * number its Fields() call gives. Any other kind of argument raises an object error.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Sputnik
{
    public sealed class cfMySQLFields : COREFunction
    {
        public cfMySQLFields() { }
        public override string Name => "MySQLFields";
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowException(
                    STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CV.ShowName(this, "MySQLFields() requires 1 argument"));
                return;
            }
            SputnikValue sv1 = SputnikValue.Deref(Params[0], paramStack);
            // Both checks are needed: the value must be an object, and that object must be tagged
            // as MySQL data before its payload is cast.
            if ((SputnikValue.GetType(sv1) == SVType.OBJECT) && (SputnikValue.getObjType(SputnikValue.GetObject(sv1)) == SVObjType.MYSQLDATA))
            {
                MySQLData SQLdata = (MySQLData)SputnikValue.GetObject(sv1).oVal;
                SputnikValue.int2sv(RS.sv, SQLdata.Fields());
            }
            else
            {
                // On a wrong type the error is raised first and the result is then set to 0, so a
                // caller that keeps going still sees a number.
                mystack.ThrowException(STACKErrors.OBJECT_NULL,
                    "Object must be MySQLData");
                SputnikValue.int2sv(RS.sv, 0);
                return;
            }
        }
    }
}
