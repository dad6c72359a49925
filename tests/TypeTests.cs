using Xunit;

namespace Interpreter.Tests
{
    public class TypeTests
    {
        [Fact]
        public void TypeChecksOfIntegerWidths()
        {
            // byte, short, unsigned short, int, long, double and string values, each through the
            // checks isvarbyte, isvarint16, isVarUShort, isVarInt, isvarlong, isvaruint64, isvarulong;
            // then int, long, uint, double and string values through IsVarInt32, IsVarInt64, the
            // unsigned int check KCfIsVarSInt, KCfIsVarDouble and GetVarType.
            string script =
                "$vals = Array(asc('A'), short(5), usint(5), isvarbyte(0), 5, 1.5, '5');\n" +
                "Foreach($vals as $v) { PRINT(isvarbyte($v), isvarint16($v), isVarUShort($v), isVarInt($v), isvarlong($v), isvaruint64($v), isvarulong($v), ' '); }\n" +
                "Foreach(Array((int)5, 5, (uint)5, 1.5, '5') as $v) { PRINT(IsVarInt32($v), IsVarInt64($v), KCfIsVarSInt($v), KCfIsVarDouble($v), GetVarType($v), ' '); }";
            Assert.Equal("1000000 0100000 0010000 0001000 0000100 0000000 0000000 10004 01005 00107 000110 000011 ", ScriptRunner.Run(script));
        }

        [Fact]
        public void TypeChecksOfOtherTypes()
        {
            // Per value: isNumeric, IsVarString, isvarchar, isEmpty, getVarOBJType, isvarclass,
            // IsVarBinary, isvarguiobject, isVarSocket, IsVarClientSocket. Then IsVarRef of a by-reference
            // loop variable, IsVarServer and GetVarGUIOBJType of a window, a button and a number, and
            // IsVarClientSocket of what ssconnect returns.
            string script =
                "Class Foo { Function bar() { Return 1; } };\n" +
                "$f = new Foo();\n" +
                "$vals = Array(5, 1.5, '12', '', $f);\n" +
                "Foreach($vals as $v) { PRINT(isNumeric($v), IsVarString($v), isvarchar($v), isEmpty($v), getVarOBJType($v), isvarclass($v), IsVarBinary($v), isvarguiobject($v), isVarSocket($v), IsVarClientSocket($v), ' '); }\n" +
                "PRINT('|', isvarclass($f, 'FOO'), isvarclass($f, 'foo'), isvarclass($f, 'Bar'), isvarclass(5, 'foo'));\n" +
                "$w = GUICREATE('WINDOW', 'Main', 300, 200, 10, 20);\n$b = GUICREATE('BUTTON', $w, 'Press');\n" +
                "Foreach($vals as &$r) { PRINT('|', IsVarRef($r), IsVarRef($vals), IsVarServer($w), IsVarServer(5)); Break; }\n" +
                "PRINT('|', GetVarGUIOBJType($w), ' ', GetVarGUIOBJType($b), ' ', GetVarGUIOBJType(5), '|', IsVarClientSocket(ssconnect('127.0.0.1', 1, 'x')));";
            Assert.Equal("1000-100000 1000-100000 0110-100000 0111-100000 0000010000 |1100|1000|0 10 -1|1", ScriptRunner.Run(script));
        }

        [Fact]
        public void WrongArgumentCountsStopTheScript()
        {
            string[] calls = { "isVarInt()", "isvarlong(1, 2)", "isvarint16()", "isNumeric()", "IsVarString(1, 2)", "isEmpty()", "getVarOBJType(1, 2)", "isvarclass(1, 2, 3)",
                               "IsVarInt32()", "IsVarInt64(1, 2)", "KCfIsVarSInt()", "KCfIsVarDouble(1, 2)", "GetVarType()", "IsVarRef()", "IsVarServer()", "GetVarGUIOBJType()" };
            foreach (string call in calls)
            {
                string output = ScriptRunner.Run("PRINT('a');\n" + call + ";\nPRINT('after');");
                Assert.StartsWith("a", output);
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
                Assert.DoesNotContain("after", output);
            }
        }
    }
}
