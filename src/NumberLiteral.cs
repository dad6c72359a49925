using System;
using System.Globalization;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A decimal (12), hexadecimal (0x1F) or real (1.5) number written in a script.
    /// </summary>
    [Terminal("DecLiteral")]
    [Terminal("HexLiteral")]
    [Terminal("RealLiteral")]
    public sealed class NumberLiteral : Computable
    {
        private readonly SputnikValue value;
        private readonly SputnikValue mySV;

        public NumberLiteral(string text)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                value = new SputnikValue(Convert.ToInt64(text.Substring(2), 16));
            else if (text.Contains("."))
                value = new SputnikValue(double.Parse(text, CultureInfo.InvariantCulture));
            else
                value = new SputnikValue(long.Parse(text, CultureInfo.InvariantCulture));
            mySV = new SputnikValue(value, false);
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(value);
        }

        public override void FreeMEM()
        {
        }

        /// <summary>
        /// The same value object is handed out each time, so it is reset to the number first.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.CloneSV(value);
            return mySV;
        }
    }
}
