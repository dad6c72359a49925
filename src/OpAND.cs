/*
 * Implements the '&&' terminal as an operator that writes its result into core in place. Calculate
 * first lets primitive-type handling and then special-case handling take over. Only if neither
 * applies does it fall back to testing both operands for truth, which yields 1 or 0.
 */
using System.Data.Common;
using System.Windows.Forms;  
using Semantic = bsn.GoldParser.Semantic;
using bsn.GoldParser.Parser;
using System.Net.WebSockets;

using System.Xml.XPath;
using System.Xml.Xsl;

namespace Sputnik
{
    [Semantic.Terminal("&&")]
    public sealed class OpAND : Operator
    {
        public OpAND() { }
        public override bool ReturnCORE
        {
            get { return (false); }
        }
        /// <summary>
        /// core is passed by ref and is overwritten with the result, so the left operand's original
        /// value is gone after the call.
        /// </summary>
        public override void Calculate(ref SputnikValue core, SputnikValue var, STACK mystack)
        {
            // These checks run in order and each returns early, so a primitive or special handler
            // replaces the truth test entirely.
            if (CheckSvPrimitiveType(OperatorType.OpAND, core, mystack))
            {
                DoSvPrimitive(OperatorType.OpAND, core, var, mystack);
                return;
            }
            if (OperatorHelper.SpecialsFound(OperatorType.OpAND, core, mystack))
            {
                OperatorHelper.ExecuteSpecial(OperatorType.OpAND, core, var, mystack);
                return;
            }

            // Otherwise the result is 1 only when both operands are true, e.g. true and false
            // gives 0.
            if (core.isTrue() == true)
            {
                if (var.isTrue() == true)
                {
                    core.SetValue(1L);
                }
                else
                {
                    core.SetValue(0L);
                }
            }
            else
            {
                // When core is false, var's truth is never consulted, e.g. false && true gives 0
                // without testing var.
                core.SetValue(0L);
            }
        }
    }
}
