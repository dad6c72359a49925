using Parser;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
/// <summary>
/// This is the base for tokens and nodes that evaluate to an SV.
/// </summary>
public abstract class Computable : XToken
{
abstract public ComputableType cType {get;}
abstract public void Build(ref ReturnStruct RS, STACK mystack);
abstract public SV GetSV(STACK mystack);
abstract public void FreeMEM();
}
}
