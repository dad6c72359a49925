/*
 * Implements the C-style cast "(type) expr". The constructor runs when the parser reduces the
 * grammar rule. It maps the type name onto an SVType once, and an unknown name is reported as a
 * syntax error. Each GetSV call evaluates the operand again. It then asks whether the operand's
 * type overloads that cast: if so, the overload supplies the value, and otherwise the SputnikValue
 * explicit conversion does. The result is written into the single mySV object, which every call
 * returns.
 */
using System;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
	public sealed class Cast : Computable
	{
		//VALUE
		private SputnikValue mySV;

		/// <summary>
		/// Target type, fixed at parse time; GetSV switches on it to pick the conversion.
		/// </summary>
		private SVType vTYPE;
		/// <summary>
		/// Operand expression. It is kept unevaluated and computed anew on every GetSV, so the cast
		/// sees the operand's current value.
		/// </summary>
		private Computable value;

		/// <summary>
		/// The identifier inside the parentheses names the target type, and the following unary
		/// expression becomes the operand, e.g. "(int) x".
		/// </summary>
		[bsn.GoldParser.Semantic.Rule("<Op Unary> ::= ~'(' Identifier ~')' <Op Unary>")]
		public Cast(Identifier vTYPEi, Computable value)
		{
			mySV = new SputnikValue("");

			this.value = value;

	        // The name is lowercased first, so "INT", "Int" and "int" all match. Each integer type
	        // has two spellings: "short" and "int16" both give INT16, and "ulong" and "uint64"
	        // both give UINT64.
	        switch (vTYPEi.GetValue().ToLower())
	        {
				case "char":
					vTYPE = SVType.CHAR;
					break;
	            case "byte":
	                vTYPE = SVType.BYTE;
					break;
	            case "sbyte":
	                vTYPE = SVType.SBYTE;
					break;
	            case "int16":
	            case "short":
	                vTYPE = SVType.INT16;
					break;
	            case "int32":
	            case "int":
	                vTYPE = SVType.INT32;
					break;
	            case "int64":
	            case "long":
	                vTYPE = SVType.INT64;
					break;
	            case "uint16":
	            case "ushort":
	                vTYPE = SVType.UINT16;
					break;
	            case "uint32":
	            case "uint":
	                vTYPE = SVType.UINT32;
					break;
	            case "uint64":
	            case "ulong":
	                vTYPE = SVType.UINT64;
					break;
	            case "float":
	                vTYPE = SVType.FLOAT;
					break;
	            case "double":
	                vTYPE = SVType.DOUBLE;
					break;
				case "string":
					vTYPE = SVType.STRING;
					break;

				default:
					// An unsupported name such as "decimal" is reported through the parser's
					// SyntaxError, and vTYPE is not assigned on this path.
					Parser.Instance.SyntaxError("Cast: this cast: '" + vTYPEi.GetValue().ToLower() + "'is not supported");
					break;
	        }
		}

		/// <summary>
		/// Reports the generic computable kind for this node.
		/// </summary>
		public override ComputableType cType { get { return ComputableType.GENERIC; } }

		public override void Build(ref ReturnStruct RS, STACK mystack)
		{
			RS.sv.Assign(Get_SV(mystack));
		}

		/// <summary>
		/// Releases mySV, the result object this node owns.
		/// </summary>
		public override void FreeMEM()
		{
			mySV.Free();
		}

		public override SputnikValue GetSV(STACK mystack)
		{
			// Every branch follows one pattern. It evaluates the operand, and EvalCast checks
			// whether the operand's type defines an overload for this cast. If one exists,
			// doOverload runs it and its result is cast to the target type; otherwise the built-in
			// explicit conversion from SputnikValue is used.
			switch (vTYPE)
			{
				case SVType.CHAR:
					SputnikValue value1 = value.Get_SV(mystack);
	                if (OperatorType.castCHAR.EvalCast(value1, mystack))
			        {
			            mySV.SetValueCHAR((char)OverloadOP.doOverload(OperatorType.castCHAR, value1, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueCHAR((char)value1);
			        }
					break;
				case SVType.BYTE:
					SputnikValue value2 = value.Get_SV(mystack);
	                if (OperatorType.castBYTE.EvalCast(value2, mystack))
			        {
			            mySV.SetValueBYTE((byte)OverloadOP.doOverload(OperatorType.castBYTE, value2, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueBYTE((byte)value2);
			        }
					break;
				case SVType.SBYTE:
					SputnikValue value3 = value.Get_SV(mystack);
	                if (OperatorType.castSBYTE.EvalCast(value3, mystack))
			        {
			            mySV.SetValueSBYTE((sbyte)OverloadOP.doOverload(OperatorType.castSBYTE, value3, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueSBYTE((sbyte)value3);
			        }
					break;
				case SVType.INT16:
					SputnikValue value4 = value.Get_SV(mystack);
	                if (OperatorType.castINT16.EvalCast(value4, mystack))
			        {
			            mySV.SetValueINT16((short)OverloadOP.doOverload(OperatorType.castINT16, value4, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueINT16((short)value4);
			        }
					break;
				case SVType.INT32:
					SputnikValue value5 = value.Get_SV(mystack);
	                if (OperatorType.castINT32.EvalCast(value5, mystack))
			        {
			            mySV.SetValueINT32((int)OverloadOP.doOverload(OperatorType.castINT32, value5, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueINT32((int)value5);
			        }
					break;
				case SVType.INT64:
					SputnikValue value6 = value.Get_SV(mystack);
	                if (OperatorType.castINT64.EvalCast(value6, mystack))
			        {
			            mySV.SetValueINT64((long)OverloadOP.doOverload(OperatorType.castINT64, value6, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueINT64((long)value6);
			        }
					break;
				case SVType.UINT16:
					SputnikValue value7 = value.Get_SV(mystack);
	                if (OperatorType.castUINT16.EvalCast(value7, mystack))
			        {
			            mySV.SetValueUINT16((ushort)OverloadOP.doOverload(OperatorType.castUINT16, value7, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueUINT16((ushort)value7);
			        }
					break;
				case SVType.UINT32:
					SputnikValue value8 = value.Get_SV(mystack);
	                if (OperatorType.castUINT32.EvalCast(value8, mystack))
			        {
			            mySV.SetValueUINT32((uint)OverloadOP.doOverload(OperatorType.castUINT32, value8, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueUINT32((uint)value8);
			        }
					break;
				case SVType.UINT64:
					SputnikValue value9 = value.Get_SV(mystack);
	                if (OperatorType.castUINT64.EvalCast(value9, mystack))
			        {
			            mySV.SetValueUINT64((ulong)OverloadOP.doOverload(OperatorType.castUINT64, value9, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueUINT64((ulong)value9);
			        }
					break;
				case SVType.FLOAT:
					SputnikValue value10 = value.Get_SV(mystack);
	                if (OperatorType.castFLOAT.EvalCast(value10, mystack))
			        {
			            // FLOAT goes through double: the value is converted to double and then
			            // narrowed to float. Digits beyond float precision are lost, e.g. 0.1 is
			            // stored as the nearest float, 0.100000001.
			            mySV.SetValueFLOAT((float)(double)OverloadOP.doOverload(OperatorType.castFLOAT, value10, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueFLOAT((float)(double)value10);
			        }
					break;
				case SVType.DOUBLE:
					SputnikValue value11 = value.Get_SV(mystack);
	                if (OperatorType.castDOUBLE.EvalCast(value11, mystack))
			        {
			            // DOUBLE uses the same double conversion as FLOAT but without the
			            // narrowing step.
			            mySV.SetValueDOUBLE((double)(double)OverloadOP.doOverload(OperatorType.castDOUBLE, value11, null, mystack));
			        }
			        else
			        {
			            mySV.SetValueDOUBLE((double)(double)value11);
			        }
					break;
				case SVType.STRING:
					SputnikValue value12 = value.Get_SV(mystack);
	                if (OperatorType.castSTRING.EvalCast(value12, mystack))
			        {
			            // The string target uses SetStringValue rather than a typed setter,
			            // matching the empty-string default below.
			            mySV.SetStringValue((string)OverloadOP.doOverload(OperatorType.castSTRING, value12, null, mystack));
			        }
			        else
			        {
			            mySV.SetStringValue((string)value12);
			        }
					break;
				// Reached only when vTYPE holds none of the listed types; the result is then an
				// empty string.
				default:
					mySV.SetStringValue("");
					break;
			}
			// The same mySV instance is returned on every call, and the next evaluation of this
			// Cast overwrites it. A caller that needs to keep the value must copy it; Build, for
			// example, assigns it into RS.sv.
			return mySV;
		}

	}
}
