using System;
using System.Diagnostics;
using System.IO;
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
            // printr labels each value with its type name and indents nested arrays one tab per
            // level, inside braces. Keyed entries keep their key as the subscript. PRINT joins its
            // arguments with no separator.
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
            // Every value here is what these functions return when stdout is not a terminal.
            // usint(-1) wraps to 65535, the largest 16-bit unsigned value. ConsoleSeek and
            // ConsoleBeep must neither print nor stop the script, or "end" would be missing.
            Assert.Equal("100 65535 00 00[]0 end", ScriptRunner.Run(
                "PRINT(consolefc(2), consolefc(16), consolefc(-1), \" \", usint(-1), \" \");\n" +
                "PRINT(call(\"67946\"), call(\"67983\"), \" \", call(\"67946\", 100), call(\"67983\", 300), \"[\", call(\"68022\"), \"]\", or_consolestate(), \" \");\n" +
                "ConsoleSeek(0, 0); ConsoleBeep(); ConsoleBeep(440, 10);\nPRINT(\"end\");\n"));
        }

        [Fact]
        public void InputReadsLinesAfterThePrompt()
        {
            // A unique name lets parallel runs share the temp folder.
            string file = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N") + ".sis");
            File.WriteAllText(file, "$a = or_input();\n$b = or_input(\"name? \");\nPRINT(\"[\", $a, \"][\", $b, \"][\", or_input(), \"]\");\n");
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // Outside Windows the program is started through mono, with its path as the first
            // argument. Both paths are quoted so that spaces do not split them.
            ProcessStartInfo start = new ProcessStartInfo(windows ? ScriptRunner.Program : "mono", (windows ? "" : "\"" + ScriptRunner.Program + "\" ") + "\"" + file + "\"");
            start.UseShellExecute = false;
            // Redirecting the streams requires UseShellExecute to be false.
            start.RedirectStandardInput = start.RedirectStandardOutput = true;
            start.WorkingDirectory = Path.GetTempPath();
            try
            {
                using (Process p = Process.Start(start))
                {
                    p.StandardInput.Write("first line\nsecond\n");
                    // Closing stdin ends the input, so the third or_input returns an empty string
                    // instead of waiting. The prompt is printed without a newline.
                    p.StandardInput.Close();
                    Assert.Equal("name? [first line][second][]", p.StandardOutput.ReadToEnd());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void WrongArgumentCountsAreReported()
        {
            // Each call has one argument too many or too few.
            foreach (string call in new[] { "PRINT();", "printr();", "consolefc();", "ConsoleSeek(1);", "inputc(1, 2);", "consolew(1, 2);",
                "call(\"67923\", 1);", "call(\"67946\", 1, 2);", "call(\"67983\", 1, 2);", "call(\"68022\", 1);", "or_consolestate(1);", "or_input(1, 2);" })
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", ScriptRunner.Run(call));
        }
    }
}
