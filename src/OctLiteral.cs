using System;
using Singletons;
using bsn.GoldParser.Semantic;




namespace Sputnik{
[TerminalAttribute("OctLiteral")]
public sealed class OctLiteral: Computable
{
public long value;
SV mySV;
public OctLiteral(string value)
{
// Removes the pooled prefix from the start of the text, then parses the rest as base 8, so "17" gives 15.
// Invalid digits or overflow throw while the literal is being built.
this.value=Convert.ToInt64(Convert.ToString(Convert.ToInt64(value.Substring(StringPool.ReadString(1).Length),8),10));
mySV=new SV(this.value);
}
public override ComputableType cType
{
get
{
return ComputableType.GENERIC ;}}
public override void Build(ref ReturnStruct RS, STACK mystack)
{
RS.sv.value=GetSV(mystack);}
public override void FreeMEM()
{
}
public override SV GetSV(STACK mystack)
{
// The same SV is handed out on every call, so its value is reset first.
mySV.SetValueINT64(value);
return mySV;}
}
}
