/*
 * Builds an operator overload definition from an operator string, an optional parameter and a
 * block. The string is mapped to an OperatorType, and the parameter and block are wrapped in a
 * Function named after the string. At run time, isOverloaded checks whether a value is a live
 * class object whose oopList holds an entry for an operator type. doOverload then runs that
 * entry's function through a Call on the class's own stack, passing the second operand if there is
 * one. Any exception from that call is copied to the caller's stack, and the result is returned as
 * a new value. Evaluating the definition node itself just yields an empty string.
 */
using System;
using System.Collections.Generic;

using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A Representation of the Generic OverLoadedOp Rule:
    /// &lt;Operator&gt; ::= ~Operator StringLiteral &lt;OperatorParam&gt; &lt;Block&gt;
    /// </summary>
    public sealed class OverloadOP : Computable
    {   // Fields
        public SputnikValue mySV;
        public Block fBlock;
        /// <summary>
        /// The parameter is taken out of the OperatorParam token. It is null when the token is some
        /// other type.
        /// </summary>
        public Computable tParam;
        /// <summary>
        /// The operator type picked by the constructor's switch. It serves as the key in a class's
        /// oopList.
        /// </summary>
        public OperatorType oType;
        /// <summary>
        /// The operator text exactly as written, with its original casing.
        /// </summary>
        public string OverL;
        /// <summary>
        /// The function that doOverload runs for this operator. It is named after the raw operator
        /// text.
        /// </summary>
        public Function myFUNC;

        [Rule("<Operator> ::= ~Operator StringLiteral <OperatorParam> <Block>")]
        public OverloadOP(StringLiteral OP, XToken tParamx, Block fBlock)
        {
            // Only an OperatorParam carries a parameter. Any other token leaves tParam null, so
            // the Function is built without one.
            if (tParamx is OperatorParam)
            {
                OperatorParam pTemp = (OperatorParam)tParamx;
                this.tParam = pTemp.tParam;
            }
            else
            {
                this.tParam = null;
            }
            
            this.mySV = new SputnikValue("");
            this.fBlock = fBlock;
            this.OverL = OP.value;
            // Matching uses the lowercased text, so "CAST_Int32" maps to castINT32 and "AND" maps
            // to OpAND. Symbol operators are unaffected by lowercasing.
            switch (OP.value.ToLower())
            {
                case "cast_char":
                    {
                        this.oType = OperatorType.castCHAR;
                        break;
                    }
                case "cast_sbyte":
                    {
                        this.oType = OperatorType.castSBYTE;
                        break;
                    }
                case "cast_byte":
                    {
                        this.oType = OperatorType.castBYTE;
                        break;
                    }
                case "cast_int16":
                    {
                        this.oType = OperatorType.castINT16;
                        break;
                    }
                case "cast_int32":
                    {
                        this.oType = OperatorType.castINT32;
                        break;
                    }
                case "cast_int64":
                    {
                        this.oType = OperatorType.castINT64;
                        break;
                    }
                case "cast_uint16":
                    {
                        this.oType = OperatorType.castUINT16;
                        break;
                    }
                case "cast_uint32":
                    {
                        this.oType = OperatorType.castUINT32;
                        break;
                    }
                case "cast_uint64":
                    {
                        this.oType = OperatorType.castUINT64;
                        break;
                    }
                case "cast_float":
                    {
                        this.oType = OperatorType.castFLOAT;
                        break;
                    }
                case "cast_double":
                    {
                        this.oType = OperatorType.castDOUBLE;
                        break;
                    }
                case "cast_string":
                    {
                        this.oType = OperatorType.castSTRING;
                        break;
                    }
                // The "@" prefix marks the unary forms, so "@-" and "-" map to different types.
                case "@+":
                    {
                        this.oType = OperatorType.OpUnaryPLUS;
                        break;
                    }
                case "@-":
                    {
                        this.oType = OperatorType.OpUnaryMINUS;
                        break;
                    }
                case "==":
                    {
                        this.oType = OperatorType.OpEquateEQ;
                        break;
                    }
                case "===":
                    {
                        this.oType = OperatorType.OpEquateEQI;
                        break;
                    }
                case "!=":
                    {
                        this.oType = OperatorType.OpEquateNEQ;
                        break;
                    }
                case "!==":
                    {
                        this.oType = OperatorType.OpEquateNEQI;
                        break;
                    }
                case "~=":
                    {
                        this.oType = OperatorType.OpEquate;
                        break;
                    }
                case "~==":
                    {
                        this.oType = OperatorType.OpEquateSTRICT;
                        break;
                    }
                case "~!=":
                    {
                        this.oType = OperatorType.OpEquateNOT;
                        break;
                    }
                case "~!==":
                    {
                        this.oType = OperatorType.OpEquateNOTSTRICT;
                        break;
                    }
                case "<":
                    {
                        this.oType = OperatorType.OpCompareLOWER;
                        break;
                    }
                case "<=":
                    {
                        this.oType = OperatorType.OpCompareLOWEREQ;
                        break;
                    }
                case ">":
                    {
                        this.oType = OperatorType.OpCompareHIGHER;
                        break;
                    }
                case ">=":
                    {
                        this.oType = OperatorType.OpCompareHIGHEREQ;
                        break;
                    }
                case "<>":
                    {
                        this.oType = OperatorType.OpCompareLOWERHIGHER;
                        break;
                    }
                case "**":
                    {
                        this.oType = OperatorType.OpMultEXPONENTS;
                        break;
                    }
                case "%":
                    {
                        this.oType = OperatorType.OpMultMODULUS;
                        break;
                    }
                case "*":
                    {
                        this.oType = OperatorType.OpMultMULTIPLY;
                        break;
                    }
                case "/":
                    {
                        this.oType = OperatorType.OpMultDIVIDE;
                        break;
                    }
                case "-":
                    {
                        this.oType = OperatorType.OpAddMINUS;
                        break;
                    }
                case "+":
                    {
                        this.oType = OperatorType.OpAddPLUS;
                        break;
                    }
                case "..":
                    {
                        this.oType = OperatorType.OpAppend;
                        break;
                    }
                case ">>":
                    {
                        this.oType = OperatorType.OpShiftRIGHT;
                        break;
                    }
                case "<<":
                    {
                        this.oType = OperatorType.OpShiftLEFT;
                        break;
                    }
                case "&":
                    {
                        this.oType = OperatorType.BinAND;
                        break;
                    }
                // The text "$" is mapped to exclusive or.
                case "$":
                    {
                        this.oType = OperatorType.BinXOR;
                        break;
                    }
                case "|":
                    {
                        this.oType = OperatorType.BinOR;
                        break;
                    }
                case "or":
                    {
                        this.oType = OperatorType.OpOR;
                        break;
                    }
                case "and":
                    {
                        this.oType = OperatorType.OpAND;
                        break;
                    }
                case "+=":
                    {
                        this.oType = OperatorType.PlusEQ;
                        break;
                    }
                case "-=":
                    {
                        this.oType = OperatorType.MinusEQ;
                        break;
                    }
                case "*=":
                    {
                        this.oType = OperatorType.MultiplyEQ;
                        break;
                    }
                case "/=":
                    {
                        this.oType = OperatorType.DivideEQ;
                        break;
                    }
                case "**=":
                    {
                        this.oType = OperatorType.ExponentsEQ;
                        break;
                    }
                case "%=":
                    {
                        this.oType = OperatorType.ModulusEQ;
                        break;
                    }
                case "&=":
                    {
                        this.oType = OperatorType.BitwiseANDEQ;
                        break;
                    }
                case "|=":
                    {
                        this.oType = OperatorType.BitwiseOREQ;
                        break;
                    }
                case "$=":
                    {
                        this.oType = OperatorType.BitwiseExclusiveOREQ;
                        break;
                    }
                case "..=":
                    {
                        this.oType = OperatorType.AppendEQ;
                        break;
                    }
                // "=.." is a separate case from "..=" and maps to AppendBackEQ, not AppendEQ.
                case "=..":
                    {
                        this.oType = OperatorType.AppendBackEQ;
                        break;
                    }
                case ">>=":
                    {
                        this.oType = OperatorType.BitwiseShiftRIGHTEQ;
                        break;
                    }
                case "<<=":
                    {
                        this.oType = OperatorType.BitwiseShiftLEFTEQ;
                        break;
                    }
                // An unknown operator only writes a message. Construction goes on, oType keeps its
                // field default, and myFUNC is still built below.
                default:
                    {
                        Parser.Instance.WriteLine("INVALIDOP" + OP.value + " at ");
                        //Operator Not Recognised Error...
                        break;
                    }
            }

            // The function name uses OP.value as written, not the lowercased text used in the
            // switch.
            myFUNC = new Function(new Identifier(OP.value), tParam, fBlock);
        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.OVERLOADEDOP;
            }
        }

        /// <summary>
        /// The definition node evaluates to an empty string, the same as GetSV.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(GetSV(mystack));
        }

        public override void FreeMEM()
        {
            this.mySV.FreeMEM();
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            // The shared value is reset on each call, so callers always see an empty string.
            this.mySV.SetValueSTRING("");
            return this.mySV;
        }

        /// <summary>
        /// Checks if an Operator is Overloaded for SputnikValue a.
        /// </summary>
        public static bool isOverloaded(OperatorType opType, SputnikValue a, STACK mystack)
        {
            // A value that is not an object, or an object that is not a class, returns false
            // without raising anything.
            if (a.type == SVType.OBJECT)
            {
                if (a.GetObject().type == SVObjType.CLASS)
                {
                    Class tClass = a.GetObject().GetClass();
                    // A null or disposed class is treated as an error. OBJECT_NULL is raised on
                    // the caller's stack and false is returned.
                    if (tClass != null && !tClass.bDisposed)
                    {
                        // Presence of the key is enough to report true here, even if the stored
                        // entry is null. doOverload handles a null entry separately.
                        if (tClass.oopList.ContainsKey(opType))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        mystack.ThrowException(STACKErrors.OBJECT_NULL, "overloadedop.isoverloaded" + opType.ToString() + Variables.OOP_RESOLUTION_ERROR);
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Executes an Overloaded Operator rule.
        /// </summary>
        public static SputnikValue doOverload(OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack)
        {
            // There is no type check on a here. The code expects a to already hold a class object,
            // the same condition isOverloaded tests.
            Class tClass = a.GetObject().GetClass();
            if (tClass != null && !tClass.bDisposed)
            {
                // The lookup uses the same key that isOverloaded found with ContainsKey.
                OverloadOP myOOP = tClass.oopList[opType];
                if (myOOP != null)
                {
                    // A fresh ReturnStruct with no flag, no label and an empty value receives the
                    // function's result.
                    ReturnStruct x = new ReturnStruct();
                    x.flag = ReturnFlag.NONE;
                    x.label = "";
                    x.sv = new SputnikValue("");

                    // The Call targets the class by its ID. Setting classFunction to myFUNC below
                    // makes it run this operator's function.
                    Call c = new Call(tClass.ID);
                    c.Params = new List<Computable>();
                    // b is passed as the single argument through an SVLink. A null b leaves the
                    // parameter list empty.
                    if (b != null)
                    {
                        c.Params.Add(new SVLink(b));
                    }
                    c.useClassFunction = true;
                    c.classFunction = myOOP.myFUNC;
                    // The function runs with tClass.myStack as the second stack, so exceptions
                    // raised inside it land on the class's stack, not on mystack.
                    c.Build(ref x, mystack, tClass.myStack);
                    c = null;

                    // Copying the exception moves an error raised inside the operator body onto
                    // the caller's stack, where it can be seen.
                    if (tClass.myStack.bExceptionTriggered)
                    {
                        mystack.CopyException(tClass.myStack);
                    }

                    // t is built from x.sv before x.sv is freed and cleared. Only t leaves this
                    // method.
                    SputnikValue t = new SputnikValue(x.sv, false);

                    x.sv.FreeMEM();
                    x.sv = null;

                    return t;
                }
                else
                {
                    // When an entry exists but is null, OVERLOAD_NOT_FOUND is raised with the
                    // class ID, and an empty string is returned.
                    mystack.ThrowException(STACKErrors.OVERLOAD_NOT_FOUND, "overloadedop" + opType.ToString() + " for Object type " + tClass.ID + Variables.OOP_RESOLUTION_ERROR);
                    return new SputnikValue("");
                }
            }
            else
            {
                // This is the same OBJECT_NULL message isOverloaded uses for a null or disposed
                // class. An empty string value is returned so callers still get a value.
                mystack.ThrowException(STACKErrors.OBJECT_NULL, "overloadedop.isoverloaded" + opType.ToString() + Variables.OOP_RESOLUTION_ERROR);
                return new SputnikValue("");
            }
        }
    }
}
