using System.Collections.Generic;

namespace Sputnik
{
    /// <summary>
    /// Operators that a script class overloads (OverloadOP): the test, and the run that stores
    /// the overload's result in the left operand.
    /// </summary>
    public static class OperatorHelper
    {
        public static bool SpecialsFound(OperatorType opType, SputnikValue a, STACK mystack)
        {
            return OverloadOP.isOverloaded(opType, a, mystack);
        }

        public static SputnikValue ExecuteSpecial(OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack)
        {
            SputnikValue result = OverloadOP.doOverload(opType, a, b, mystack);
            a.CloneSV(result);
            return result;
        }
    }

    public static class EXTERN
    {
        public static bool isClassTypeSpecific(OperatorType opType, SputnikValue a, STACK mystack) { return OperatorHelper.SpecialsFound(opType, a, mystack); }
        public static SputnikValue performClassSpecificOperators(OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack) { return OperatorHelper.ExecuteSpecial(opType, a, b, mystack); }
    }

    public static class AugmentedAssignment
    {
        public static bool Overridable(OperatorType opType, SputnikValue a, STACK mystack) { return OperatorHelper.SpecialsFound(opType, a, mystack); }
        public static SputnikValue Compute(OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack) { return OperatorHelper.ExecuteSpecial(opType, a, b, mystack); }
        public static void Add(SputnikValue a, SputnikValue b, SymEQType Action) { SputnikValue.DoActionOnSV(a, b, Action); }
    }

    public static class OperatorTypeExtensions
    {
        public static bool EvalCast(this OperatorType opType, SputnikValue a, STACK mystack) { return OperatorHelper.SpecialsFound(opType, a, mystack); }
        public static SputnikValue Eval(this OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack) { return OperatorHelper.ExecuteSpecial(opType, a, b, mystack); }
    }

    /// <summary>
    /// Value comparisons as conditions: true or false by the value operators.
    /// </summary>
    public static class Comparer
    {
        public static bool ToNormal(SputnikValue a) { return a.isTrue(); }
        public static bool LowerThan(SputnikValue a, SputnikValue b) { return a < b; }
        public static bool LowerEqual(SputnikValue a, SputnikValue b) { return a <= b; }
        public static bool HigherThan(SputnikValue a, SputnikValue b) { return a > b; }
        public static bool HigherEqual(SputnikValue a, SputnikValue b) { return a >= b; }
    }

    /// <summary>
    /// The bitwise operators on numbers and on other values; each changes the left operand.
    /// </summary>
    public static class Func
    {
        public static bool isNumber(OperatorType opType, SputnikValue a, STACK mystack) { return a.IsNumeric(); }
    }

    public static class Bit
    {
        public static SputnikValue ANDb(OperatorType opType, SputnikValue a, SputnikValue b, STACK mystack) { return a & b; }
    }

    public static class Multi
    {
        public static SputnikValue ANDB(SputnikValue a, SputnikValue b) { return a & b; }
    }

    public static class Arithmetic
    {
        public static SputnikValue BinaryXOR(SputnikValue a, SputnikValue b) { return a ^ b; }
    }

    /// <summary>
    /// Runs a list of statements on a stack (STACK.ExecuteDECLS).
    /// </summary>
    public static class Execution
    {
        public static void RunSmall(STACK mystack, ref ReturnStruct RS, List<Computable> decls) { mystack.ExecuteDECLS(ref RS, decls); }
    }

    /// <summary>
    /// The elements of an array value, created on first use.
    /// </summary>
    public static class SVArray
    {
        public static SVList SearchOrig(SputnikValue sv) { return sv.GetArray(); }
        public static void Create(SputnikValue sv) { sv.SetValueArray(); }
        public static SputnikValue Get(SVList list, int i) { return list.GetKey(i); }
        public static SputnikValue Get(SVList list, string key) { return list.GetKey(key); }
        public static void Set(SVList list, int i, object value) { SputnikValue sv = new SputnikValue(); sv.SetValueAny(value); list.SetKey(i, sv); }
        public static void Set(SVList list, string key, object value) { SputnikValue sv = new SputnikValue(); sv.SetValueAny(value); list.SetKey(key, sv); }
    }

    /// <summary>
    /// Texts of the class and operator errors; each holds its own name.
    /// </summary>
    public static class Variables
    {
        public const string OOP_RESOLUTION_ERROR = "OOP_RESOLUTION_ERROR";
    }
}
