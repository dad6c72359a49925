/*
 * Evaluates unary operators and a few special value forms for the interpreter's expression tree.
 * Each node evaluates its operand through GetSV on the shared STACK and writes into its own reused
 * mySV, so a returned value is overwritten by that node's next evaluation. Build passes the result
 * on to the caller's ReturnStruct. Increment and decrement instead change the operand in place,
 * and first let AugmentedAssignment handle the operator when it reports the operand overridable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    #region Unary Operations

	#region Special Unary Operations
	public sealed class OpUnaryEnumKey : Computable
	{
		public SputnikValue mySV = new SputnikValue("");
		public Identifier ID;
		public SVValue svValue;
		/// <summary>
		/// Filled on the first successful lookup and reused afterward, so later changes to the
		/// interpreter's enum list under this name are not seen by this node.
		/// </summary>
		public SVList theEnum = null;

		[Rule(@"<Value> ::= Identifier ~'->' SV")]
		public OpUnaryEnumKey(Identifier ID, SVValue svValue)
		{
			this.ID = ID;
			this.svValue = svValue;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{

			// The existence check, the cache fill and the element read all happen while holding
			// the interpreter's enumLock.
			lock (mystack.myInterp.enumLock)
			{
				// Determine if Enum exists
				if (theEnum == null)
				{
					if (!mystack.myInterp.enumList.ContainsKey(ID.ident))
					{
						// For an unknown enum the error is reported and mySV is returned as it
						// stands; theEnum stays null, so the lookup is tried again on the next
						// evaluation.
						mystack.ERROR(STACKErrors.OBJECT_NULL, String.Concat("Enum '", ID.ident, "' is not valid."));
						return mySV;
					}

					// Store for later
					theEnum = mystack.myInterp.enumList[ID.ident];
				}

				// Determine if Enum element exists
				if (!theEnum.ContainsKey(svValue.value))
				{
					// A missing element is reported the same way, and mySV is returned without the
					// element added.
					mystack.ERROR(STACKErrors.OBJECT_NULL, String.Concat("'", ID.ident, "->", svValue.value, "' is not a valid enum element."));
					return mySV;
				}

				// Retrieve SV and return it
				mySV.Add(theEnum[svValue.value]);
				return mySV;
			}
		}
	}
	public sealed class OpUnaryHashKeyValue : Computable
	{
		public readonly Computable vKey;
		public readonly Computable vValue;
		public SputnikValue mySV = new SputnikValue("");

		#region Constructor
		[Rule(@"<Op Unary> ::= <Op Pointer> ~'=>' <Value>")]
		public OpUnaryHashKeyValue(Computable vKey, Computable vValue)
		{
			this.vKey = vKey;
			this.vValue = vValue;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// mySV is turned into an array and cleared on every call, so the result holds only
			// this one pair; e.g. 3 => "x" puts "x" at index 3, and "a" => 1 stores 1 under key
			// "a".
			mySV.Set();
			SVList list = mySV.GetArray();
			list.Clear();

			// The key is evaluated before the value, which matters when either side has side
			// effects.
			SputnikValue theKeySV = vKey.GetSV(mystack);

			// Integer keys are stored under their integer index. All other keys are stored under
			// their string form.
			if (theKeySV.IsInteger())
				list.Set(theKeySV.GetInteger(), vValue.GetSV(mystack));
			else
				list.Set(theKeySV.ToString(), vValue.GetSV(mystack));

			return mySV;
		}

		#endregion
	}
	public sealed class OpUnaryRepetition : Computable
	{
		private readonly Computable computable;
		private readonly Computable iVal;
		public SputnikValue mySV = new SputnikValue("");

		#region Constructor
		[Rule(@"<Op Unary> ::= <Op Pointer> ~x <Value>")]
		public OpUnaryRepetition(Computable computable, Computable iVal)
		{
			this.computable = computable;
			this.iVal = iVal;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		/// <summary>
		/// Build writes into RS.sv with Set, replacing its contents, instead of adding a held
		/// result as the other nodes do; GetSV below does the same work into mySV.
		/// </summary>
		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			SputnikValue comp = computable.GetSV(mystack);

			// ARRAY VALUES
			if (comp.GetSVType() == SVType.ARRAY)
			{
				RS.sv.Set();
				SVList svList = RS.sv.GetArray();
				svList.Clear();


				SVList svL;

				// The count is read once; zero or a negative count runs no passes and leaves an
				// empty array.
				Int32 count = iVal.GetSV(mystack).GetInteger();

				for (Int32 i = 0; i < count; ++i)
				{
					// Each pass appends every list element of the operand and then sets every hash
					// entry, e.g. [1, 2] x 2 gives [1, 2, 1, 2].
					svL = comp.GetArray();

					foreach (SputnikValue sv in svL.list)
					{
						svList.Set(sv.Copy(false));
					}

					foreach (KeyValuePair<String, SputnikValue> d in comp.GetArray().GetHASH())
					{
						svList.Set(d.Key, d.Value.Copy(false));
					}
				}
				return;
			}

			StringBuilder strRep = new StringBuilder();
			// Non-array operands repeat their string form: "ab" x 3 gives "ababab", and a count of
			// 0 or less gives an empty string.
			string value = comp.ToString();

			Int32 iValue = iVal.GetSV(mystack).GetInteger();
			for (Int32 i = 0; i < iValue; ++i)
				strRep.Append(value);

			RS.sv.Set(strRep.ToString());
			strRep = null;
			value = null;
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			SputnikValue comp = computable.GetSV(mystack);

			// ARRAY VALUES
			if (comp.GetSVType() == SVType.ARRAY)
			{
				mySV.Set();
				SVList svList = mySV.GetArray();
				svList.Clear();

				SVList svL;

				// Same array path as Build, but the result is built in mySV and that holder is
				// returned.
				Int32 count = iVal.GetSV(mystack).GetInteger();

				for (Int32 i = 0; i < count; ++i)
				{
					svL = comp.GetArray();

					foreach (SputnikValue sv in svL.list)
						svList.Set(sv.Copy(false));

					foreach (KeyValuePair<String, SputnikValue> d in comp.GetArray().GetHASH())
					{
						svList.Set(d.Key, d.Value.Copy(false));
					}
				}
				return mySV;
			}

			mySV.Set("");
			StringBuilder strRep = new StringBuilder();
			String value = comp.ToString();

			Int32 iValue = iVal.GetSV(mystack).GetInteger();
			for (Int32 i = 0; i < iValue; ++i)
				strRep.Append(value);

			mySV.Set(strRep.ToString());
			strRep = null;
			value = null;
			return mySV;
		}

		#endregion
	}

	#endregion

    #region Unary Arithmetic Operations
    public sealed class OpUnaryNegate : Computable
    {
        private readonly Computable computable;
        private SputnikValue mySV = new SputnikValue("");

		[Rule(@"<Op Unary>  ::= ~'-' <Op Unary>")]
        public OpUnaryNegate(Computable computable)
        {
            this.computable = computable;
        }

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

        public override SputnikValue GetSV(STACK mystack)
        {
            // NegateValue acts on mySV, the node's own holder, after the operand's value has been
            // added into it.
            mySV.Add(computable.GetSV(mystack));
			mySV.NegateValue();
            return mySV;
        }
    }
    #endregion

	#region Unary Bitwise Operations
	public sealed class OpUnaryBitwiseComplement : Computable
	{
		private readonly Computable computable;
		private SputnikValue mySV = new SputnikValue("");

		[Rule(@"<Op Unary> ::= ~'~' <Op Unary>")]
		public OpUnaryBitwiseComplement(Computable computable)
		{
			this.computable = computable;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack)); 
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// Works on the integer form of the operand, flipping every bit, so 5 becomes -6 and 0
			// becomes -1.
			mySV.Set(~computable.GetSV(mystack).GetInteger());
			return mySV;
		}
	}
	#endregion

	#region Unary Logical Operations
	public sealed class OpUnaryNOT : Computable
	{
		private readonly Computable computable;
		private SputnikValue mySV = new SputnikValue("");

		[Rule(@"<Op Unary> ::= ~'!' <Op Unary>")]
		public OpUnaryNOT(Computable computable)
		{
			this.computable = computable;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// The result is the integer 1 when the operand is false and 0 for any true operand.
			if (!computable.GetSV(mystack).isTrue())
			{
				mySV.Set(1L);
				return mySV;
			}
			
			mySV.Set(0L);
			return mySV;
		}
	}
	#endregion

	#region Special Operations
	public sealed class OpUnaryPTR : Computable
	{
		public readonly Computable computable;
		private SputnikValue mySV = new SputnikValue("");

		[Rule(@"<Op Unary> ::= ~'&' <Op Unary>")]
		public OpUnaryPTR(Computable computable)
		{
			this.computable = computable;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{
            mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// mySV is set from the operand's evaluated value and returned with no further
			// conversion here.
			mySV.Set(computable.GetSV(mystack));
			return mySV;
		}
	}

	#endregion

	#region UNARY ARITH OVERRIDE
	/// <summary>
	/// ++X
	/// </summary>
	public sealed class OpUnaryPLUS : Computable
	{
        private readonly Computable computable;
		/// <summary>
		/// Holds the constant step 1 that is added to the operand; nothing reassigns it, and
		/// FreeMEM leaves it untouched.
		/// </summary>
		private SputnikValue mySV = new SputnikValue(1);

		/// <summary>
		/// The grammar rule matches the operand followed by '++'.
		/// </summary>
		[Rule(@"<Op Unary> ::= <Op Pointer> ~'++'")]
		public OpUnaryPLUS(Computable computable)
		{
            this.computable = computable;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{

		}

		public override SputnikValue GetSV(STACK mystack)
		{

            SputnikValue comp = computable.GetSV(mystack);
		    // When AugmentedAssignment reports OpUnaryPLUS overridable for this operand, its
		    // Compute handles the operation; otherwise the step is added to the operand in place
		    // with PlusEQ.
		    if (AugmentedAssignment.Overridable(OperatorType.OpUnaryPLUS, comp, mystack))
		    {
                AugmentedAssignment.Compute(OperatorType.OpUnaryPLUS, comp, null, mystack);
		    }
		    else
		    {
                AugmentedAssignment.Add(comp, mySV, SymEQType.PlusEQ);
		    }
		    // The operand object itself is returned, so callers see its value after the change; on
		    // the plain path a value of 4 yields 5.
		    return comp;
		}
	}

	/// <summary>
	/// --X
	/// </summary>
	public sealed class OpUnaryMINUS : Computable
	{
        private readonly Computable computable;
		/// <summary>
		/// The same constant step of 1, subtracted here through MinusEQ.
		/// </summary>
		private SputnikValue mySV = new SputnikValue(1);

		[Rule(@"<Op Unary> ::= <Op Pointer> ~'--'")]
		public OpUnaryMINUS(Computable computable)
		{
            this.computable = computable;
		}

		public override ComputableType cType
		{
			get { return ComputableType.GENERIC; }
		}

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Add(GetSV(mystack));
		}

		public override void FreeMEM()
		{

		}

		public override SputnikValue GetSV(STACK mystack)
		{
            SputnikValue comp = computable.GetSV(mystack);
            // Mirrors the increment: Compute handles an overridable OpUnaryMINUS, otherwise the
            // step is subtracted in place, so 4 becomes 3 and the operand itself is returned.
            if (AugmentedAssignment.Overridable(OperatorType.OpUnaryMINUS, comp, mystack))
            {
                AugmentedAssignment.Compute(OperatorType.OpUnaryMINUS, comp, null, mystack);
            }
            else
            {
                AugmentedAssignment.Add(comp, mySV, SymEQType.MinusEQ);
            }
            return comp;
		}
	}

	#endregion

    #endregion
}
