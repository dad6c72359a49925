/*
 * Computable is the base for parse-tree tokens that produce a runtime value. Each subclass
 * supplies cType, Build, GetSV and FreeMEM, and every other instance method routes back to one of
 * these. GetSV does the real work. Build stores a result into a ReturnStruct, as OctLiteral does
 * by placing GetSV's value in RS.sv.value.
 */
using bsn.GoldParser.Semantic;

namespace Sputnik
{
public abstract class Computable : XToken
{
abstract public ComputableType cType {get;}
abstract public void Build(ref ReturnStruct RS, STACK mystack);
abstract public SV GetSV(STACK mystack);
/// <summary>
/// Each of the following value-getting names calls GetSV with the same stack. A change to GetSV
/// therefore changes every one of them.
/// </summary>
public SputnikValue CDGet(STACK mystack) { return GetSV(mystack); }
public SputnikValue Call(STACK mystack) { return GetSV(mystack); }
public SputnikValue Compute(STACK mystack) { return GetSV(mystack); }
public SputnikValue Evaluate(STACK mystack) { return GetSV(mystack); }
public SputnikValue Execute(STACK mystack) { return GetSV(mystack); }
public SputnikValue GetC(STACK mystack) { return GetSV(mystack); }
public SputnikValue GetItem(STACK mystack) { return GetSV(mystack); }
public SputnikValue GetRValue(STACK mystack) { return GetSV(mystack); }
public SputnikValue Get_SV(STACK mystack) { return GetSV(mystack); }
public SputnikValue calculate(STACK mystack) { return GetSV(mystack); }
public SputnikValue evaluate(STACK mystack) { return GetSV(mystack); }
public SputnikValue execute(STACK mystack) { return GetSV(mystack); }
public SputnikValue getSV(STACK mystack) { return GetSV(mystack); }
public SputnikValue getVal(STACK mystack) { return GetSV(mystack); }
public SputnikValue getsValue(STACK mystack) { return GetSV(mystack); }
public SputnikValue result(STACK mystack) { return GetSV(mystack); }
public SputnikValue solve(STACK mystack) { return GetSV(mystack); }
public SputnikValue value(STACK mystack) { return GetSV(mystack); }
/// <summary>
/// The caller argument is ignored.
/// </summary>
public SputnikValue Evaluate(object caller, STACK mystack) { return GetSV(mystack); }
/// <summary>
/// The stack is passed by ref but never reassigned, so the caller's variable is left unchanged.
/// </summary>
public SputnikValue Execute(ref STACK mystack) { return GetSV(mystack); }
public SputnikValue Get(ref STACK mystack) { return GetSV(mystack); }
public SputnikValue Get(STACK mystack) { return GetSV(mystack); }
public ComputableType type() { return cType; }
/// <summary>
/// The arguments are reordered for VariableTable.SetSV, which takes Action before the stack. The
/// instance itself plays no part in this call.
/// </summary>
public void SetLocalVariable(VarScope Scope, string Name, SputnikValue Value, STACK mystack, SymEQType Action) { VariableTable.SetSV(Scope, Name, Value, Action, mystack); }
/// <summary>
/// The result depends on how SputnikValue converts to string under this cast.
/// </summary>
public static string StringOf(SputnikValue sv) { return (string)sv; }
abstract public void FreeMEM();
}
}
