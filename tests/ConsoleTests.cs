using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// Console output with the program's output piped (the terminal-only functions are tried by
    /// hand under a terminal).
    /// </summary>
    public class ConsoleTests
    {
        [Fact]
        public void PrintAndPrintr()
        {
            Assert.Equal("a12.5\n" +
                "PRINT_TYPE_ARRAY\n{\n" +
                "\t[PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX0PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIXPRINT_TYPE_INT641\n" +
                "\t[PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX1PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIXPRINT_TYPE_STRINGtwo\n" +
                "\t[PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX2PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIXPRINT_TYPE_ARRAY\n\t{\n" +
                "\t\t[PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIX0PRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIXPRINT_TYPE_INT643\n\t}\n" +
                "\t[PRINT_TYPE_ARRAY_SUBSCRIPT_PREFIXkPRINT_TYPE_ARRAY_SUBSCRIPT_SUFFIXPRINT_TYPE_DOUBLE4.5\n}\n" +
                "PRINT_TYPE_STRINGs\n",
                ScriptRunner.Run("PRINT(\"a\", 1, 2.5, \"\\n\");\nprintr(Array(1, \"two\", Array(3), \"k\" => 4.5));\nprintr(\"s\");\n"));
        }

        [Fact]
        public void ConsoleSettingsWithOutputPiped()
        {
            Assert.Equal("100 65535 end", ScriptRunner.Run(
                "PRINT(consolefc(2), consolefc(16), consolefc(-1), \" \", usint(-1), \" \");\n" +
                "ConsoleSeek(0, 0); ConsoleBeep(); ConsoleBeep(440, 10);\nPRINT(\"end\");\n"));
        }

        [Fact]
        public void WrongArgumentCountsAreReported()
        {
            foreach (string call in new[] { "PRINT();", "printr();", "consolefc();", "ConsoleSeek(1);", "inputc(1, 2);", "consolew(1, 2);" })
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", ScriptRunner.Run(call));
        }
    }
}
