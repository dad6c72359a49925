/*
 * Runs short scripts through ScriptRunner and compares their output for the text functions:
 * padding, case changes, searching, trimming and slicing, character tests, SPrintf, split,
 * grep_keys and regex replacement. Each test prints several results joined by separators such as
 * "|", so one expected string checks them all. The last test checks that a wrong argument count
 * stops the script before the next line prints.
 */
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// The string functions, character tests and regex functions, run as scripts. Functions whose
    /// names are hidden are reached through call("number", ...).
    /// </summary>
    public class TextTests
    {
        [Fact]
        public void PaddingFunctions()
        {
            // padRight and decPad leave longer text as it is, and padRight with an empty pad text
            // adds nothing. call("33001") with "xy" uses only the pad's first character, giving
            // xxx7.
            Assert.Equal("ab***|abcdef|ab|00042|123456|007|xxx7", ScriptRunner.Run(
                "PRINT(padRight(\"ab\", \"*\", 5), \"|\", padRight(\"abcdef\", \"*\", 3), \"|\", padRight(\"ab\", \"\", 5), \"|\");\n" +
                "PRINT(decPad(\"42\", 5), \"|\", decPad(\"123456\", 3), \"|\", call(\"33001\", \"7\", \"0\", 3), \"|\", call(\"33001\", \"7\", \"xy\", 4));\n"));
        }

        [Fact]
        public void CaseChanges()
        {
            Assert.Equal("hello|HELLO|one two|ABc|abC||wORD|Hello world|", ScriptRunner.Run(
                "PRINT(LC(\"HeLLo\"), \"|\", uc(\"HeLLo\"), \"|\", lcwords(\"ONE Two\"), \"|\", lcLast(\"ABC\"), \"|\");\n" +
                "PRINT(ucLast(\"abc\"), \"|\", ucLast(\"\"), \"|\", call(\"33016\", \"WORD\"), \"|\", UCFirst(\"hello world\"), \"|\", UCFirst(\"\"));\n"));
        }

        [Fact]
        public void SearchAndCompare()
        {
            // instr counts from 1 (the first "o" is at 5, the second at 8), gives 0 when nothing
            // is found and -1 for occurrence 0. SubstrCount counts 3 in "abcabcABC", so "ABC"
            // matches by default. With 1 as the fifth argument it counts 2, and from offset 1 in
            // "abcabc" it counts 1.
            Assert.Equal("101|5,8,5,0,0,-1|101|321|1011|e[]", ScriptRunner.Run(
                "$s = \"Hello World\";\n" +
                "PRINT(contains($s, \"World\"), contains($s, \"world\"), contains($s, \"world\", 1), \"|\");\n" +
                "PRINT(instr($s, \"o\"), \",\", instr($s, \"o\", 0, 2), \",\", instr($s, \"O\"), \",\", instr($s, \"O\", 1), \",\", instr($s, \"z\"), \",\", instr($s, \"o\", 0, 0), \"|\");\n" +
                "PRINT(StartsWith($s, \"Hell\"), StartsWith($s, \"hell\"), StartsWith($s, \"hell\", 1), \"|\");\n" +
                "PRINT(SubstrCount(\"abcabcABC\", \"abc\"), SubstrCount(\"abcabcABC\", \"abc\", 0, 9, 1), SubstrCount(\"abcabc\", \"abc\", 1), \"|\");\n" +
                "PRINT(Match(\"aab\", \"ba\"), Match(\"abc\", \"ab\"), Match(\"Ab\", \"bA\"), Match(\"Ab\", \"bA\", 1), \"|\", call(\"32912\", \"hello\", 1), \"[\", call(\"32912\", \"hello\", 9), \"]\");\n"));
        }

        [Fact]
        public void TrimSubstringAndRepeat()
        {
            // Out-of-range requests give empty text: left and Right with 9, Right with 0, and
            // substr from 4 with length 5 all print []. substr counts from 0, so substr("Hello",
            // 1, 3) is "ell". randstr(0) still gives one character, hence the final 1.
            Assert.Equal("[abc][ab][abc][ff]He[]ello|ell[]lo[][]cba|ababab|x+x|561", ScriptRunner.Run(
                "PRINT(\"[\", trimright(\"abc  \"), \"][\", trimright(\"abyxx\", \"xy\"), \"][\", trimLeft(\"  abc\"), \"][\", trimLeft(\"0x0ff\", \"0x\"), \"]\");\n" +
                "PRINT(left(\"Hello\", 2), \"[\", left(\"Hello\", 9), \"]\", substr(\"Hello\", 1), \"|\", substr(\"Hello\", 1, 3), \"[\", substr(\"Hello\", 4, 5), \"]\", Right(\"Hello\", 2), \"[\", Right(\"Hello\", 0), \"][\", Right(\"Hello\", 9), \"]\");\n" +
                "PRINT(reverse(\"abc\"), \"|\", repeat(\"ab\", 3), \"|\", join(repeat(\"x\", 2, 1), \"+\"), \"|\", strlen(\"Hello\"), strlen(randstr(6)), strlen(randstr(0)));\n"));
        }

        [Fact]
        public void CharacterTests()
        {
            // isascii returns the character code, 65 for "A", rather than 1.
            Assert.Equal("101010|101010|65|10", ScriptRunner.Run(
                "PRINT(isAlpha(\"abc\"), isAlpha(\"ab1\"), isSpace(\" \\t\"), isSpace(\" a\"), isupper(\"ABC\"), isupper(\"AbC\"), \"|\");\n" +
                "PRINT(is_lower(\"abc\"), is_lower(\"aBc\"), is_digit(\"123\"), is_digit(\"12a\"), is_an(\"ab12\"), is_an(\"ab 1\"), \"|\");\n" +
                "PRINT(isascii(\"A\"), \"|\", call(\"10662\", \"+<\"), call(\"10662\", \"a+\"));\n"));
        }

        [Fact]
        public void Sprintf()
        {
            // %05d of -42 keeps the sign before the zeros (-0042), %c takes a number or the first
            // character of a string, and %*d takes its width, 4, from the value list.
            Assert.Equal("ab-42- 3.14-ff-FF--0042-z   |AB 1.234568e+04 0.0001 %\n+5 10 0xff abc    7 3", ScriptRunner.Run(
                "PRINT(SPrintf(\"%s-%d-%5.2f-%x-%X-%05d-%-4s|%c%c %e %g %%\", \"ab\", 42, 3.14159, 255, 255, -42, \"z\", 65, \"Bee\", 12345.678, 0.0001), \"\\n\");\n" +
                "PRINT(SPrintf(\"%+d %o %#x %.3s %*d %u\", 5, 8, 255, \"abcdef\", 4, 7, 3));\n"));
        }

        [Fact]
        public void RegexFunctions()
        {
            // split treats its delimiter as a set of single characters unless the third argument
            // is 1, and an empty delimiter splits into characters. grep_keys with 1 keeps the keys
            // that do not match, so values gives 3, and on a list it matches the index keys 0 and
            // 2. The last replacement changes only the first "-".
            Assert.Equal("a+b+c|a+b+c|a+b+c|0|k1,k2|3|0,2|a+b+c|a#b#c|a+b-c", ScriptRunner.Run(
                "PRINT(join(split(\"a,b;c\", \",;\"), \"+\"), \"|\", join(split(\"a--b--c\", \"--\", 1), \"+\"), \"|\", join(split(\"abc\", \"\"), \"+\"), \"|\", ubound(split(\"a,b\", \",\", 2)), \"|\");\n" +
                "$h = Array(\"k1\" => 1, \"k2\" => 2, \"x\" => 3);\n" +
                "PRINT(join(keys(grep_keys($h, \"/^K/i\")), \",\"), \"|\", join(values(grep_keys($h, \"/^k/\", 1)), \",\"), \"|\", join(keys(grep_keys(Array(\"a\", \"b\", \"c\"), \"/[02]/\")), \",\"), \"|\");\n" +
                "PRINT(call(\"32929\", \"a-b-c\", \"-\", \"+\"), \"|\", call(\"32929\", \"a1b22c\", \"[0-9]+\", \"#\", 1), \"|\", call(\"32929\", \"a-b-c\", \"-\", \"+\", 0, 1));\n"));
        }

        [Fact]
        public void WrongArgumentCountsStopTheScript()
        {
            string[] calls = { "strlen()", "split(\"abc\")", "split()", "SPrintf(\"%d\")", "instr(\"a\")", "call(\"32929\", \"a\")", "Right(\"a\")", "UCFirst()" };
            foreach (string call in calls)
            {
                // The call is assigned, so a result is required, and the error must stop the
                // script before "after" prints.
                string output = ScriptRunner.Run("$r = " + call + ";\nPRINT(\"after\");\n");
                Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT", output);
                Assert.DoesNotContain("after", output);
            }
        }
    }
}
