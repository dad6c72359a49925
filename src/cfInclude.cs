/*
 * Reads a script file line by line, parses it, registers its declarations with the running
 * interpreter, executes them and returns the value they produce. A second argument above zero
 * turns on once-only mode, which records the path in the interpreter's IncludedIncludes set and
 * skips later calls for that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik
{
    public sealed class cfInclude : COREFunction
    {
        public override string Name
        {
            get { return "include"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                set_error(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, myFunctionName + " " + MagicStrings.PRINT_ERR_ARGS);                
                return;
            }
            string alFile = (string)(Params[0].Get(ref paramStack));
            var oriFile = alFile;
            bool bCheckOnce = false;
            if (Params.Count >= 2)
            {
                // Any value greater than zero, such as 1, enables once-only mode; 0 or a negative
                // leaves it off.
                if ((int)(Params[1].Get(ref paramStack)) > 0)
                {
                    bCheckOnce = true;
                }
            }
            // Quotes are stripped before the existence check, while the error message reports the
            // argument as given.
            alFile = Misc.RemoveQuotes(alFile);
            if (Misc.isEqual(alFile, "") || !System.IO.File.Exists(alFile))
            {
                set_error(mystack, STACKErrors.FILE_NOT_FOUND, myFunctionName + " " + MagicStrings.INCLUDE_ERR_FILE_S + oriFile + MagicStrings.INCLUDE_ERR_FILE_E);
                return;
            }
            // Without once-only mode the file is re-read and re-run on every call and never
            // recorded; with it, a repeat call returns without touching RS.
            if ((!bCheckOnce) || (bCheckOnce && !mystack.myInterp.IncludedIncludes.Contains(alFile)))
            {
                if (bCheckOnce)
                {
                    // The path is recorded before parsing, so a file that fails to parse still
                    // counts as included.
                    mystack.myInterp.IncludedIncludes.Add(alFile);
                }
                List<string> mai = new List<string>();
                System.IO.StreamReader sr = new System.IO.StreamReader(alFile);
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    // ReadLine drops line terminators, so each line gets Environment.NewLine back
                    // before it reaches the parser.
                    mai.Add(line + Environment.NewLine);
                }
                sr.Close();
                Start root = Parser.Instance.Parse(alFile, mai);
                if (root != null)
                {
                    // Declarations go into the interpreter before ExecuteDECLS runs the same list.
                    mystack.myInterp.AddStuffToInterp(root.decls.declList, mystack);
                    ReturnStruct retPackage = new ReturnStruct();
                    retPackage.sv = new SputnikValue("");
                    retPackage.label = "";
                    retPackage.flag = ReturnFlag.NONE;
                    mystack.ExecuteDECLS(ref retPackage, root.decls.declList);
                    // The result is copied into RS before retPackage's value is disposed.
                    RS.sv.set(retPackage.sv);
                    retPackage.sv.Dispose();
                }
                else
                {
                    set_error(mystack, STACKErrors.PARSE_FAILED, myFunctionName + " " + MagicStrings.INCLUDE_PARSE_FAILED_S + alFile + MagicStrings.INCLUDE_ERR_FILE_E);
                }                
            }
        }
    }
}
