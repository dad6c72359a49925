using bsn.GoldParser.Semantic;

namespace Sputnik
{
    /// <summary>
    /// A keyword whose text the rule needs: the loop and condition words and the scope words.
    /// </summary>
    [Terminal("If")]
    [Terminal("Unless")]
    [Terminal("While")]
    [Terminal("Until")]
    [Terminal("Local")]
    [Terminal("BB")]
    [Terminal("BE")]
    public sealed class XTerm : XToken
    {
        public string value;

        public XTerm(string value)
        {
            this.value = value;
        }
    }
}
