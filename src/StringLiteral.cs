using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A double-quoted string. Its escapes, macros and variables are resolved each time it is
    /// evaluated; value keeps the text between the quotes as written.
    /// </summary>
    [Terminal("StringLiteral")]
    public sealed class StringLiteral : Computable
    {
        public string value;
        private SputnikValue mySV;

        public StringLiteral(string value)
        {
            this.value = value.Substring(1, value.Length - 2);
            mySV = new SputnikValue("");
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }

        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            RS.sv.CloneSV(GetSV(mystack));
        }

        public override void FreeMEM()
        {
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            mySV.SetValueSTRING(StringParser.Parse(value, true, mystack));
            return mySV;
        }
    }
}
