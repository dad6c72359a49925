using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	[Terminal("RegexMatch")]
	public sealed class RegexVariable : Computable
	{
		/* ========================================
		 * RegexVariable
		 * Class defintion for regular expressions 
		 * ========================================*/

		private SputnikValue mySV;

		/// <summary>
		/// Remains readonly to prevent ruining the integrity of the internal value
		/// </summary>
		public String value;
		public Regex RegexObj;
		public RegexOptions OPT;

		public Boolean AllowRecompile;
		public SputnikValue iGroup;
		public String CurrentREX;

		public Boolean MatchAll;
		public Boolean SingleDimensionMatchAll;
		
		// CONSTRUCTOR
		public RegexVariable(String value)
		{
			this.value = value;
			this.mySV = new SputnikValue("");
			this.OPT = RegexOptions.None;
			this.RegexObj = null;
			this.AllowRecompile = true;
			this.iGroup = new SputnikValue("");
			this.MatchAll = false;
			this.SingleDimensionMatchAll = false;
		}

		// COMPUTABLE INTERFACE
		public override ComputableType cType
		{
			get
			{
				return ComputableType.REGEX;
			}
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(this.GetSV(mystack));
		}

		public void Recompile(STACK mystack)
		{
			// Clear Stack
			Sputnik.RegexCommon.ClearVars(mystack);

			// Can we recompile this thing?
			if (AllowRecompile)
			{
				iGroup.Set("");
				
				// Split two parts
				//   Start "/..RE../"
				//   Tail ""
				String rawText = value;
				// Splits "/pattern/opts" at the last slash, so a slash inside the pattern stays in
				// it. Example: "/a/b/gi" gives pattern "a/b" and options "gi". A value without a
				// leading and trailing slash makes Substring throw.
				String Start = rawText.Substring(1, rawText.LastIndexOf('/')-1);
				String Tail = rawText.Substring(rawText.LastIndexOf('/')+1).ToLower();
				
				// Parse tail
				Boolean IGNORE_CASE = false;
				Boolean MULTI_LINE = false;
				Boolean SINGLE_LINE = false;

				MatchAll = false;
				AllowRecompile = true;
				SingleDimensionMatchAll = false;

				foreach (Char c in Tail)
				{
					switch (c)
					{

						case 'i':
							{
								IGNORE_CASE = true;
								break;
							}
						case 'm':
							{
								MULTI_LINE = true;
								break;
							}
						case 's':
							{
								SINGLE_LINE = true;
								break;
							}
						case 'g':
							{
								MatchAll = true;
								break;
							}
						case 'd':
							{
								SingleDimensionMatchAll = true;
								break;
							}
						case 'o':
							{
								this.AllowRecompile = false;
								break;
							}
						default:
							{
								Parser.Instance.WriteLine("UNEXPECTED REGEX OPTION '" + c.ToString() + "' imma JUST ignore it.");
								// bad bad bad!
								break;
							}
					} // switch
				} // foreach
			
				// Decypher Options
				Start = StringParser.Parse(Start, false, mystack);
				OPT = RegexOptions.None;

				if (IGNORE_CASE)
				{
					OPT |= RegexOptions.IgnoreCase;
				}
				if (MULTI_LINE)
				{
					OPT |= RegexOptions.Multiline;
				}
				if (SINGLE_LINE)
				{
					OPT |= RegexOptions.Singleline;
				}

				// Construct Regex
				RegexObj = new Regex(Start, OPT);
				CurrentREX = Start;
			}
		}

		public Boolean IsMatch(String sText, STACK mystack) { return DoMatch(sText, mystack); }
		public Boolean DoMatch(String sText, STACK mystack)
		{
			// Create GROUPS
			iGroup.Set("");
			// The hidden result list is created lazily by seeding it with iGroup and then turning
			// it into an empty list container.
			SputnikValue vList = Sputnik.AR.GetVariable(VarScope.LOCAL, Sputnik.RegexCommon.RegexGroupHASHName, mystack);
			if (vList == null)
			{
				Sputnik.AR.Do.SetVariable(VarScope.LOCAL, Sputnik.RegexCommon.RegexGroupHASHName, iGroup, SymEQType.EQ, mystack);
				vList = Sputnik.AR.GetVariable(VarScope.LOCAL, Sputnik.RegexCommon.RegexGroupHASHName, mystack);

				vList.Clear();
				vList.SetValueArray();
			}

			// RESULT
			Boolean RESULT = true;
			
			// Handle MatchAll and singledimension match all
			if (MatchAll)
			{
				// Single Dimension Match All
				if (SingleDimensionMatchAll)
				{
					// CASE NO MATCH
					MatchCollection MC = RegexObj.Matches(sText);
					if (MC.Count == 0)
					{
						RESULT = false;
					}

					// FOR EACH MATCH
					foreach (Match M in MC)
					{
						// THERE WAS A MATCH IN EVERY FIND SO RESULT IS TRUE
						if (M.Success)
						{
							// Get Groups
							GroupCollection GC = M.Groups;
							iGroup.Clear();

							// Get Group Names
							SVList iListGroup = iGroup.ARR_SVLIST();
							foreach (String S in RegexObj.GetGroupNames())
							{
								// The 'd' mode adds every numbered group except group 0 (the whole
								// match) straight into the hidden list, so matches are flattened
								// into one list. Example: two matches of "(a)(b)" give four
								// entries.
								if (Char.IsDigit(S[0]) && Int32.Parse(S) > 0)
								{
									vList.ARR_SVLIST().Add(new SputnikValue(GC[S].Value));
									Sputnik.RegexCommon.GroupCount++;
								}
							}
						}
						else
						{
							RESULT = false;
							break;
						}
					}
				}

				// NORMAL MATCH ALL ( build array )
				else
				{
					// CASE NO MATCH
					MatchCollection MC = RegexObj.Matches(sText);
					if (MC.Count == 0)
					{
						RESULT = false;
					}

					// FOR EACH MATCH
					foreach (Match M in MC)
					{
						// THERE WAS A MATCH IN EVERY FIND SO RESULT IS TRUE
						if (M.Success)
						{
							// Get Groups
							GroupCollection GC = M.Groups;
							iGroup.Clear();
							iGroup.SetValueArray();

							// Get Group Names
							SVList iListGroup = iGroup.ARR_SVLIST();
							// In normal match-all mode each match gets its own sub-list, group 0
							// included, and GroupCount counts matches rather than groups.
							foreach (String S in RegexObj.GetGroupNames())
							{
								if (Char.IsDigit(S[0]))
								{
									iListGroup.Add(new SputnikValue(GC[S].Value));
								}
							}

							// Add result into vList
							vList.ARR_SVLIST().Add(iGroup.Copy(false));

							Sputnik.RegexCommon.GroupCount++;
						}
						else
						{
							RESULT = false;
							break;
						}
					}
				}

                // A failed match-all wipes any partial groups, so scripts never see results from
                // an incomplete run.
                if (!RESULT)
                {
                    RegexCommon.ClearVars(mystack);
                }

                return RESULT;
			}
			// NON ARRAY BUILD
			else
			{
				// Perform match
				Match M = RegexObj.Match(sText);

				// Get Groups
				GroupCollection GC = M.Groups;
				// Named groups go only into the hidden list under their name. Numbered groups also
				// become local variables such as "1", and ClearVars later resets them by counting
				// up to GroupCount.
				foreach (String S in RegexObj.GetGroupNames())
				{
					if (!Char.IsDigit(S[0]))
					{
						iGroup.Set(GC[S].Value);
						vList.ARR_SVLIST().Add(S, iGroup.Copy(false));
					}
					else
					{
						iGroup.Set(GC[S].Value);
						Sputnik.AR.Do.SetVariable(VarScope.LOCAL, S, iGroup, SymEQType.EQ, mystack);
						vList.ARR_SVLIST().Add(Int32.Parse(S), iGroup.Copy(false));
						Sputnik.RegexCommon.GroupCount++;
					}
				}

				// Return set of thingies
				return M.Success;
			}
		}

		public override void FreeMEM()
		{
			mySV.Set("");
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// We cannot just return the internal value
			// otherwise the regex would be mutable, which would be really
			// bad ...
			this.FreeMEM();
			mySV.Set(this.value);

			// Return the safe sv
			return mySV;
		}
	}

	public sealed class regexMatch : Computable
	{
		SputnikValue mysvTRUE;
		SputnikValue mysvFALSE;

		Computable xValue;
		RegexVariable rexMatch;

		[Rule("<Op Unary> ::= <Op Pointer> ~'=~' RegexMatch")]
		public regexMatch(Computable xValue, RegexVariable rexMatch)
		{
			this.xValue = xValue;
			this.rexMatch = rexMatch;

			this.mysvTRUE = new SputnikValue(1);
			this.mysvFALSE = new SputnikValue(0);
		}

		// COMPUTABLE INTERFACE
		public override ComputableType cType
		{
			get
			{
				return ComputableType.GENERIC;
			}
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(this.GetSV(mystack));
		}

		public override void FreeMEM()
		{
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// Recompiling first also clears the previous match's group variables.
			rexMatch.Recompile(mystack);

			// The left operand is copied so the regex works on a private copy, and that copy is
			// disposed on both return paths.
			SputnikValue xA = xValue.GetSV(mystack).Copy(false);
			if (xA != null)
			{
				if (rexMatch.DoMatch((string)xA, mystack))
				{
					xA.disposeSV();
					return mysvTRUE;
				}
			}

			xA.disposeSV();
			return mysvFALSE;
		}
	}
}
