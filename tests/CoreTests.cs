using Sputnik;
using Xunit;

namespace Interpreter.Tests
{
    public class CoreTests
    {
        [Fact]
        public void FunctionListMatchesAnyAliasOfTheQuery()
        {
            COREFunctionList list = new COREFunctionList();
            list.Add(new cfPrint());
            // Find splits the query on "|" and returns the entry for the first alias that matches,
            // ignoring case. Contains needs the whole name, so "prin" is not found.
            Assert.Same(list.All()[0], list.Find("nothing|Print"));
            Assert.True(list.Contains("PRINT"));
            Assert.False(list.Contains("prin"));
            Assert.Null(list.Find("nothing"));
        }

        [Fact]
        public void ScriptFileRunsFromTheStart()
        {
            Assert.Equal("Hello, world\n", ScriptRunner.Run("PRINT(\"Hello, \");\nPRINT(\"world\", \"\\n\");\n"));
        }

        [Fact]
        public void ArgumentThatIsNoFileRunsAsScriptText()
        {
            int exitCode;
            // The argument names no existing file, so it runs as script text; single-quoted
            // strings work there too.
            Assert.Equal("direct", ScriptRunner.RunArgument("PRINT('direct');", out exitCode));
        }

        [Fact]
        public void SyntaxErrorShowsTheLineAndStops()
        {
            string output = ScriptRunner.Run("PRINT(\"a\");\nPRINT(\"b\" \"c\");\nPRINT(\"after\");\n");
            Assert.Contains("PRINT(\"b\" \"c\");", output);
            // The syntax error is caught before anything runs, so even the first line prints
            // nothing.
            Assert.False(output.StartsWith("a"));
            Assert.DoesNotContain("after", output);
        }

        [Fact]
        public void SyntaxErrorAtTheEndOfTheScriptShowsTheLastLine()
        {
            string output = ScriptRunner.Run("PRINT(\"a\");\nPRINT(\n");
            // At the end of the script the last line is shown after a blank line, with no raw
            // exception text.
            Assert.Contains("\n\nPRINT(\n", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void ScriptErrorIsReportedWithItsNumberAndStops()
        {
            string output = ScriptRunner.Run("PRINT(\"a\");\nPRINT();\nPRINT(\"after\");\n");
            // A runtime error stops the script only at the failing line; the lines before it have
            // already printed.
            Assert.StartsWith("a", output);
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
            Assert.Contains("ERR_FUNCTION_WRONG_PARAM_COUNT", output);
            Assert.DoesNotContain("after", output);
        }
    }
}
