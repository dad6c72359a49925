/*
 * Resets state left by regex matching: blanks the numbered local group variables, empties the
 * local group hash back to an array, then zeroes the static GroupCount that DoMatch increments.
 */
using System;
using System.Windows.Forms;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	public sealed class RegexCommon
	{
		public static String RegexGroupHASHName = "HIDDEN_GROUP_RESULTS";
		public static Int32 GroupCount = 0;
        public static Int32 MaxGroupCount = 100;

        public static void ClearVars(STACK mystack)
		{
            if (RegexCommon.GroupCount > 0)
            {
                SputnikValue neevSV = new SputnikValue("");
                // With GroupCount 3, locals "0", "1" and "2" are each set to the same empty value.
                for (Int32 I = 0; I < RegexCommon.GroupCount; I++)
                {
                    Sputnik.AR.Do.SetVariable(VarScope.LOCAL, I.ToString(), neevSV, SymEQType.EQ, mystack);
                }
                neevSV.disposeSV();
            }

			SputnikValue xhash = Sputnik.AR.GetVariable(VarScope.LOCAL, RegexCommon.RegexGroupHASHName, mystack);
			if(xhash != null)
			{
				xhash.Clear();
				xhash.SetValueArray();
			}

            RegexCommon.GroupCount = 0;
		}
	}
}
