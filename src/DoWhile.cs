/*
 * Runs a do-while or do-until loop. The grammar's While or Until keyword picks which condition
 * result repeats the loop. The body always runs at least once. After each pass, loop-control flags
 * in the shared ReturnStruct are consumed, while goto and return flags are left set for the
 * enclosing code. The node's own value is always an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using bsn.GoldParser.Grammar;
using bsn.GoldParser.Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class DoWhile : Computable
    {
        public SputnikValue mySV;
        public Computable CMP;
        public List<Computable> decl;
        public bool bWHILE;


        #region Constructor

        [Rule(@"<Normal Stm> ::= ~Do <Stm> Until ~'(' <Expression> ~')'")]
        [Rule(@"<Normal Stm> ::= ~Do <Stm> While ~'(' <Expression> ~')'")]
        public DoWhile(Computable decl, XTerm TYPE, Computable CMP)
        {
            this.mySV = new SputnikValue("");

            this.CMP = CMP;
            this.decl = ExpParser.Parse(decl);
            // The keyword is compared in lower case, so WHILE and While both count. Any other
            // token makes the loop an until loop.
            bWHILE = (TYPE.value.ToLower() == "while");
        }

        #endregion

        #region Properties

        public override ComputableType cType
        {
            get
            {
                return (ComputableType.GENERIC);
            }
        }

        #endregion

        #region Methods

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            bool bBROKEN = false;
            while (true)
            {
                mystack.ExecuteDECLS(ref RS, this.decl);
                // A raised exception ends the loop at once, without testing the condition.
                if (mystack.bExceptionTriggered)
                    return;
                if (RS.flag == ReturnFlag.CONTINUE)
                {
                    // The flag is cleared and control falls through to the condition test, so
                    // continue still checks the condition before the next pass.
                    RS.flag = ReturnFlag.NONE;
                }
                else if (RS.flag == ReturnFlag.BREAK)
                {
                    bBROKEN = true;
                    RS.flag = ReturnFlag.NONE;
                }
                else if (RS.flag == ReturnFlag.REDO)
                {
                    RS.flag = ReturnFlag.NONE;
                    // Redo runs the body again without testing the condition.
                    continue;
                }
                else if ((RS.flag == ReturnFlag.GOTO) || (RS.flag == ReturnFlag.RETURN))
                    return;
                // While repeats on a true condition, and Until repeats on a false one. After a
                // break, neither test is evaluated.
                if (!bBROKEN && bWHILE && CMP.GetSV(mystack).isTrue())
                    continue;
                if (!bBROKEN && !bWHILE && !CMP.GetSV(mystack).isTrue())
                    continue;
                break;
            }
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.SetValue("");
            return (mySV);
        }

        #endregion
    }
}
