/*
 * Implements the script function unset_dllstruct, which removes a named DLLStruct definition from
 * the interpreter's list. It returns 1 when the definition was found and removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfUnsetDLLStruct : COREFunction
    {
        public cfUnsetDLLStruct()
        {
        }

        public override string Name
        {
            get { return "unset_dllstruct"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params,  STACK paramStack , STACK mystack )
        {

            if( Params.Count() != 1 )
            {
                mystack.setError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " expects 1 arguments." );
                return;
            }
            String ss = Params[0].value( paramStack ).toString();
            // The name is uppercased before the lookup, and this uppercased form also appears in
            // the error message.
            ss = ss.ToUpper();
            DLLStruct dllstruct = SUPER.DLLStructFindByName(mystack.myInterp.dllstructList, ss );
            // The definition is removed only after the success value has been set, and the early
            // return skips the not-found path below.
            if( dllstruct != null )
            {
                RS.sv.set(1);
                mystack.myInterp.dllstructList.Remove(dllstruct);
                return;
            }
            // When no definition matches, the call returns 0 and also records
            // DLLSTRUCT_DEF_NOT_FOUND on the caller's stack.
            RS.sv.set(0);

            mystack.setError( STACKErrors.DLLSTRUCT_DEF_NOT_FOUND, "DLLStruct definition '"+ss+"'not found.");

        }

    }
}
