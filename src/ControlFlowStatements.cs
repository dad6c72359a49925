/*
 * Runs script-level redo and select statements by signalling through the shared ReturnStruct flag.
 * Redo only raises REDO. Select reacts by re-running the current case or default body. It clears
 * BREAK, CONTINUE and REDO once it has handled them, and leaves GOTO and RETURN set so the
 * enclosing code can act on them.
 */
using System;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	public sealed class Redo : Computable
	{
		public SputnikValue mySV = new SputnikValue("");

		[Rule(@"<Normal Stm> ::= ~Redo ~';'")]
		public Redo()
		{
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
			// Setting REDO is the whole effect; the loops in Select catch it and re-run whichever
			// body was executing.
			RS.flag = ReturnFlag.REDO;
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			mySV.Set("");
			return mySV;
		}
	}

	public sealed class Select : Computable
	{
		public SputnikValue mySV = new SputnikValue("");
		public Case cases;
		public Default def;

		[Rule(@"<Normal Stm> ::= ~Select ~'{' <Case Stms> <Default Stm> ~'}'")]
		public Select(Case cases, Default def)
		{
			this.cases = cases;
			this.def = def;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			// break_now also marks fall-through: once a case body finishes without a flag it stays
			// true, so the next case skips its condition check and its body runs as well.
			Boolean break_now = false;
			Boolean eval_default = false;

			Boolean ran = false;

			foreach (var cs in cases.caseList)
			{
				if(!break_now)
					if (!cs.Condition.GetSV(mystack).isTrue ())
						continue;

				ran = true;

				while (true)
				{
					mystack.ExecuteDECLS(ref RS, cs.stmList.declList);

					break_now = true;
					// On an exception, or on GOTO or RETURN, control jumps past every flag reset,
					// so the flag reaches the caller unchanged.
					if (mystack.bExceptionTriggered)
						goto Exit;
					switch (RS.flag)
					{
						case ReturnFlag.REDO:
							RS.flag = ReturnFlag.NONE;
							continue;
						case ReturnFlag.BREAK:
							// After BREAK, ran is true and break_now is false, so the default
							// block below is skipped.
							eval_default = true;
							break_now = false;
							goto EXIT_REDO;
						case ReturnFlag.GOTO:
						case ReturnFlag.RETURN:
							goto Exit;
					}
					break;
				}
				
			EXIT_REDO:
				// Reset flag
				if (RS.flag == ReturnFlag.BREAK || RS.flag == ReturnFlag.CONTINUE || RS.flag == ReturnFlag.REDO)
				{
					break_now = false;
					RS.flag = ReturnFlag.NONE;
				}

				if (eval_default)
					break;
			}


			// Default runs when no case matched, or when the last case fell through with no BREAK
			// or CONTINUE, which leaves break_now true.
			if (!(ran && !break_now) && def.stmList != null && def.stmList.declList.Count > 0)
			{
				while (true)
				{
					mystack.ExecuteDECLS(ref RS, def.stmList.declList);

					break_now = true;
					if (mystack.bExceptionTriggered)
						return;

					switch (RS.flag)
					{
						case ReturnFlag.REDO:
							RS.flag = ReturnFlag.NONE;
							continue;

						case ReturnFlag.BREAK:
							// KEEP GOING
							break;

						case ReturnFlag.GOTO:
						case ReturnFlag.RETURN:
							return;
					}
					break;
				}
			}

			// Reset flag
			if (RS.flag == ReturnFlag.BREAK || RS.flag == ReturnFlag.CONTINUE || RS.flag == ReturnFlag.REDO)
			{
				break_now = false;
				RS.flag = ReturnFlag.NONE;
			}


		Exit:
			return;
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			mySV.Set("");
			return mySV;
		}
	}
}
