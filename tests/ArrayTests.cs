using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// The array, hash list, enum, class and variable functions, run as scripts. Functions whose
    /// names are hidden are reached through call("number", ...).
    /// </summary>
    public class ArrayTests
    {
        [Fact]
        public void ArrayEditing()
        {
            // PRINT joins its arguments with nothing between them, so adjacent results run
            // together. "000" is the three zero results of the remove calls.
            Assert.Equal("5:1,2,3,4,5|7:x,y,1,2,3,4,5|x:7|1:y,1,2,3,4,5|2:y,3,4,5|000|0,1,k|7+8+v|231-1|0|100100|302", ScriptRunner.Run(
                "$a = Array(1, 2, 3);\n" +
                "PRINT(Push($a, 4, 5), \":\", join($a), \"|\", Unshift($a, \"x\", \"y\"), \":\", join($a), \"|\", shift($a), \":\", ubound($a), \"|\");\n" +
                "PRINT(remove($a, 0), \":\", join($a), \"|\", remove($a, 1, 2), \":\", join($a), \"|\", remove($a, -1), remove(5, 0), remove($a, 9), \"|\");\n" +
                "$h = Array(7, 8, \"k\" => \"v\");\n" +
                "PRINT(join(keys($h)), \"|\", join(values($h), \"+\"), \"|\", ubound($h), ubound($h, 1), ubound($h, 2), ubound(\"s\"), \"|\", shift(5), join(5), \"|\");\n" +
                "PRINT(IsIndexSet($h, 1), IsIndexSet($h, 2), IsIndexSet(5, 0), iskeyset($h, \"k\"), iskeyset($h, \"z\"), iskeyset($h, \"0\"));\n" +
                "$u = Array(5);\nPRINT(\"|\", Unshift($u, Array(7, 8), 1), IsVarString($u[1]), ubound($u[0]));\n"));
        }

        [Fact]
        public void PointerIteration()
        {
            // Every result is one digit, reading 0,1,1,1,2,1,1,1,0,2,0,0. This shows that cur
            // gives the pointer position, not the element, and that Next and cur on the number 5
            // give 0.
            Assert.Equal("011121110200|0=10;k=20;000", ScriptRunner.Run(
                "$p = Array(\"a\", \"b\", \"c\");\n" +
                "PRINT(cur($p), Next($p), cur($p), Next($p), cur($p), prev($p), cur($p), Reset($p), cur($p), cur($p, 2), Next(5), cur(5), \"|\");\n" +
                "$e = Array(10, \"k\" => 20);\n" +
                "$r = each($e); PRINT($r[0], \"=\", $r[1], \";\");\n" +
                "$r = each($e); PRINT($r[0], \"=\", $r[1], \";\");\n" +
                "PRINT(each($e), each(Array()), each(3));\n"));
        }

        [Fact]
        public void Enums()
        {
            string output = ScriptRunner.Run(
                "Enum Colour { $Red, $Green = 5, $Blue };\n" +
                "Enum Size { $Small };\n" +
                "PRINT(enum_value(\"COLOUR\", \"Green\"), enum_value(\"colour\", \"blue\"), enum_value(\"nope\", \"x\"), \"|\", enum_key(\"Colour\", 5), \"|\", enum_key(\"Colour\", 9), \"|\");\n" +
                "$e = enumerate(\"Colour\");\n" +
                "PRINT(join(keys($e), \",\"), \"=\", join(values($e), \",\"), \"|\", ubound(enumerate(\"nope\")), \"|\", join(enumlist(), \",\"), \"|\", join(enumlist(\"ol\"), \",\"), \"|\");\n" +
                "PRINT(unsetEnum(\"Size\"), \":\", join(enumlist(), \",\"), \"|\");\n" +
                "$r = unsetEnum(\"size\");\n" +
                "PRINT(\"after\");\n");
            // Lookups ignore case, and $Blue follows $Green = 5, which gives "560". enum_key gives
            // the name in upper case, and gives empty for an unknown value. Removing an enum a
            // second time raises CLASS_NOT_FOUND and stops the script.
            Assert.StartsWith("560|GREEN||red,green,blue=0,5,6|0|colour,size|colour|1:colour|", output);
            Assert.Contains("ERROR #CLASS_NOT_FOUND", output);
            Assert.DoesNotContain("after", output);
        }

        [Fact]
        public void ClassesFunctionsAndDeclaredVariables()
        {
            // Class and function names come back in upper case. The "BI" filter matches BIRD,
            // while "bi" matches nothing, so ubound is 0. IsDeclared gives 1,0,1,0 for these four
            // calls.
            Assert.Equal("ANIMAL,BIRD|BIRD|0|1010|FOO|0", ScriptRunner.Run(
                "Class Animal { $legs = 4; };\n" +
                "Class Bird { $wings = 2; };\n" +
                "Function Foo() { Return 1; }\n" +
                "$X = 5;\n" +
                "PRINT(join(classlist(), \",\"), \"|\", join(classlist(\"BI\"), \",\"), \"|\", ubound(classlist(\"bi\")), \"|\");\n" +
                "PRINT(IsDeclared(\"X\"), IsDeclared(\"nope\"), IsDeclared(\"x\", 1), IsDeclared(\"X\", 2), \"|\", join(call(\"33031\"), \",\"), \"|\", ubound(call(\"33031\", \"foo\")));\n"));
        }

        [Fact]
        public void UnsetRemovesVariablesAndElements()
        {
            string output = ScriptRunner.Run(
                "$x = 5;\n" +
                "unset($x);\n" +
                "$arr = Array(1, 2, 3, \"k\" => 4);\n" +
                "unset($arr[1]);\n" +
                "unset($arr[\"k\"]);\n" +
                "PRINT(IsDeclared(\"x\"), \"|\", join($arr, \",\"), \"|\", ubound($arr, 2), \"|\");\n" +
                "unset($x, 1);\n" +
                "PRINT(\"after\");\n");
            // Index 1 and key "k" are gone, which leaves "1,3".
            Assert.StartsWith("0|1,3|0|", output);
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
            Assert.DoesNotContain("after", output);
        }

        [Fact]
        public void WrongArgumentCountsStopTheScript()
        {
            string[] calls = { "Push(Array(1))", "Unshift(Array(1))", "remove(Array(1))", "each()", "cur(1, 2, 3)", "enum_value(\"a\")",
                               "grep_keys(Array(1))", "call(\"33031\", 1, 2)" };
            // Each call has the wrong number of arguments. The error must stop the script before
            // "after" is printed.
            foreach (string call in calls)
            {
                string output = ScriptRunner.Run("$r = " + call + ";\nPRINT(\"after\");\n");
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
                Assert.DoesNotContain("after", output);
            }
        }
    }
}
