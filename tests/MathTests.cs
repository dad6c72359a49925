using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// Each test runs a whole script and compares everything it prints.
    /// </summary>
    public class MathTests
    {
        [Fact]
        public void TrigonometryAndExponentials()
        {
            // Non-numeric text such as 'x' gives 0, and sqrt(-1) gives NaN. Results print with at
            // most 15 significant digits.
            Assert.Equal("0.54630248984379|1.54308063481524|1.1752011936438|2.71828182845905|0|0|1.5707963267949 0.523598775598299 0|4 NaN",
                ScriptRunner.Run("PRINT(tan(0.5), '|', Cosh(1), '|', Sinh(1), '|', Exp(1), '|', tan(0), '|', Sinh('x'), '|', " +
                                 "ACos(0), ' ', ASin(0.5), ' ', ASin('x'), '|', sqrt(16), ' ', sqrt(-1));"));
        }

        [Fact]
        public void Rounding()
        {
            // Round(2.5) gives 3, so halves go away from zero. A negative count rounds to hundreds
            // (1234.5 to 1200), and the count 1.9 acts as 1 (1.45 to 1.5). truncate keeps
            // 3000000000 without 32-bit overflow.
            Assert.Equal("2.35 -2.35 3 1200 1.5|2 -1|2 -2 -6 3 3000000000",
                ScriptRunner.Run("PRINT(Round(2.345, 2), ' ', Round(-2.345, 2), ' ', Round(2.5), ' ', Round(1234.5, -2), ' ', Round(1.45, 1.9), '|', " +
                                 "Ceiling(1.2), ' ', Ceiling(-1.2), '|', floor(2.7), ' ', truncate(-2.7), ' ', floor(-5.1), ' ', floor('3.9'), ' ', truncate(3000000000.5));"));
        }

        [Fact]
        public void AbsMinAndExpressionStrings()
        {
            // Math evaluates its text as an expression, with or without the closing ';'.
            Assert.Equal("4.5 0|-2 5|7 20 6", ScriptRunner.Run("$v = 3;\nPRINT(Abs(-4.5), ' ', Abs('x'), '|', Min(3, -2), ' ', Min('5', '10'), '|', " +
                                                             "Math('1+2*3'), ' ', Math('(2+3)*4; '), ' ', Math('$v * 2;'));"));
        }

        [Fact]
        public void BitOperations()
        {
            // Every argument is combined: 15 & 7 & 6 = 6, with 6.6 taken as 6. A repeated 4 adds
            // nothing to BitOR.
            Assert.Equal("3 7 0|5 7", ScriptRunner.Run("PRINT(BitAND(7, 3), ' ', BitAND(15, 7, 6.6), ' ', BitAND(8, 4), '|', BitOR(1, 4, 4), ' ', BitOR(1, 2, 4));"));
        }

        [Fact]
        public void RandomNumbers()
        {
            string script =
                "$ok = 1;\n" +
                "For($i = 0; $i < 50; $i += 1) {\n" +
                "  $a = Random(); If($a < 0 || $a >= 1) { $ok = 0; }\n" +
                "  $b = Random(5); If($b < 0 || $b >= 5) { $ok = 0; }\n" +
                "  $c = Random(10, 20); If($c < 10 || $c >= 20) { $ok = 0; }\n" +
                "  $d = Random(1, 3, 0); If($d != 1 && $d != 2) { $ok = 0; }\n" +
                "}\n" +
                "PRINT($ok);";
            // Upper bounds are exclusive, so Random(1, 3, 0) may give only 1 or 2. Fifty rounds
            // make an out-of-range value likely to show.
            Assert.Equal("1", ScriptRunner.Run(script));
        }

        [Fact]
        public void CharacterAndHexConversions()
        {
            string script =
                "PRINT(chr(65), chr(321), '|', chrw(0x263A), chrw(-1) == chrw(65535), '|', asc('ABC'), ' ', ascw('é'), ' ', ascw(''), '|');\n" +
                "PRINT(hex(255), ' ', hex(255, 4), ' ', hex(0x1FF, 2), ' [', hex(1, 17), ']', hex(-1), '|', dec('FF'), ' ', dec('0x1F'), '|');\n" +
                "PRINT(fdec('3F800000'), ' ', fdec('0x40490FDB'), ' ', fdec('zz'), '|', hex2str('4142'), ' ', hex2str('00410042', 1), ' [', hex2str('414'), '][', hex2str('4G'), ']|');\n" +
                "PRINT(Str2Hex('AB'), ' ', Str2Hex('az', 1), '|', DHex(1), ' ', DHex(0), '|', DDec('3FF0000000000000'), ' ', DDec('0x4004000000000000'), ' ', DDec('zz'));";
            // chr(321) gives A like chr(65), and chrw(-1) equals chrw(65535). hex pads to 8
            // digits, hex(0x1FF, 2) keeps the low FF, and a width of 17 gives an empty string.
            // Odd-length or non-hex input to hex2str gives an empty string. DHex(0) gives 8 zeros,
            // not 16.
            Assert.Equal("AA|\u263A1|65 233 0|000000FF 00FF FF []FFFFFFFF|255 31|1 3.141593 0|AB AB [][]|00410042 0061007A|3FF0000000000000 00000000|1 2.5 0",
                ScriptRunner.Run(script));
        }

        [Fact]
        public void IntegerWidthConversions()
        {
            // Narrowing wraps: 70000 - 65536 = 4464, and 65535 becomes -1 as short. usint(65537)
            // is 1 and usint(-1) is 65535. Fractions truncate toward zero (3.9 to 3, -5.5 to -5),
            // and 'x' gives 0.
            Assert.Equal("4464 -1|3 -3|123456789012 -5 0|2.5 7 0|1 65535|5 18446744073709551615 0|3 1 2",
                ScriptRunner.Run("PRINT(short(70000), ' ', short(65535), '|', Long(3.9), ' ', Long('-3'), '|', int64('123456789012'), ' ', int64(-5.5), ' ', int64('x'), '|', " +
                                 "double('1.5') + 1, ' ', double(7), ' ', double('x'), '|', usint(65537), ' ', usint(-1), '|', " +
                                 "UInt64(5), ' ', UInt64(-1), ' ', UInt64('x'), '|', call('66434', 3.9), ' ', call('10821', 65537), ' ', call('66459', 2.7));"));
        }

        [Fact]
        public void WrongArgumentCountsStopTheScript()
        {
            string[] calls = { "tan()", "Round(1, 2, 3)", "BitOR(1)", "Random(1, 2, 3, 4)", "chr()", "hex(1, 2, 3)", "hex2str()", "short()", "Long(1, 2)",
                               "Abs()", "Min(1)", "Math()", "ACos()", "sqrt(1, 2)", "UInt64()", "DDec()", "call('66434')" };
            foreach (string call in calls)
            {
                // Each call runs in its own script, which must print a and then stop at the error.
                string output = ScriptRunner.Run("PRINT('a');\n" + call + ";\nPRINT('after');");
                Assert.StartsWith("a", output);
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
                Assert.DoesNotContain("after", output);
            }
        }
    }
}
