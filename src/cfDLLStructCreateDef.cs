/*
 * Registers a named structure definition with the interpreter. The name and the definition text
 * are trimmed of whitespace and surrounding semicolons, and the name is lowercased. The text is
 * then parsed by cfDLLStructCreate.CreateStruct. If parsing succeeds, the structure is named,
 * added to the interpreter's dllstructList, and the call returns 1; if parsing raises an
 * exception, it returns 0.
 */
using System;
using System.Collections.Generic;
namespace Sputnik
{
    public sealed class cfDLLStructCreateDef : COREFunction
    {
        public cfDLLStructCreateDef()
        {
        }

        public override string Name
        {
            get { return "dllstructcreatedef"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            /*
			 * 0 - Definition name
			 * 1 - Definition contents
			 */
            if (Params.Count != 2)
            {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, GeneralUtils.captionString(this) + " requires 2 parameters");
                return;
            }

            // Lowercasing makes the stored name case-insensitive: for example, " Point; " becomes
            // "point".
            string sDefName = ((string)paramStack.Dereference(Params[0])).Trim().Trim(new char[] { ';' }).ToLower();

            string sDefCode = ((string)paramStack.Dereference(Params[1])).Trim().Trim(new char[] { ';' });

            // Does it already exist? Can't reinitialise existing definitions
            if (mystack.myInterp.dllstructList.Contains(sDefName))
            {
                mystack.Error(STACKErrors.THROW, GeneralUtils.captionString(this) + " cannot initialise structure '" + sDefName + "' because it already exists");
                return;
            }

            // CreateStruct reports errors through mystack, which the check below reads through
            // bExceptionTriggered.
            DLLStruct newstruct = cfDLLStructCreate.CreateStruct(sDefCode, GeneralUtils.captionString(this), ref RS, mystack);

            if (sDefCode != null && !mystack.bExceptionTriggered)
            {
                newstruct.Name = sDefName;

                mystack.myInterp.dllstructList.Add(newstruct);

                RS.sv.assign(1);
            }
            else
            {
                RS.sv.assign(0);
            }

        }

    }

};
