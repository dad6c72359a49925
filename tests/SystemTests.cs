/*
 * Runs scripts that use include, require, eval, C and call, exit, Opt, GC, the compiled flag and
 * the functions that reach Windows settings, each in a fresh program process through ScriptRunner.
 * Files for include and require go to the temp folder under unique names and are deleted in
 * finally blocks, even when an assertion fails. Error cases compare the whole output with
 * ScriptRunner.Err, which builds the report the program prints. Two tests compare isAdmin with the
 * test process's own Windows administrator check.
 */
using System;
using System.IO;
using System.Security.Principal;
using Xunit;
using static Interpreter.Tests.ScriptRunner;

namespace Interpreter.Tests
{
    /// <summary>
    /// Script text run from a file or a string (include, eval), the end of the program with an exit
    /// code, the options of Opt, GC, the compiled flag and the functions that only reach Windows.
    /// </summary>
    public class SystemTests
    {
        [Fact]
        public void IncludeRunsAFileWithItsFunctionsAndResult()
        {
            string first = Path.Combine(Path.GetTempPath(), "inc-" + Guid.NewGuid().ToString("N") + ".sis");
            string second = Path.Combine(Path.GetTempPath(), "inc-" + Guid.NewGuid().ToString("N") + ".sis");
            // The file calls later before defining it and still prints "in 4", so a file's
            // functions exist before its statements run. Its Return value becomes include's
            // result, and $fromFile stays visible to the caller.
            File.WriteAllText(first, "PRINT(\"in \" . later(2));\nFunction later($a) { Return $a * 2; }\n$fromFile = 5;\nReturn \"res\";\n");
            File.WriteAllText(second, "PRINT(\"+\");\n");
            try
            {
                // The four includes of the second file print only three plus signs, so one of them
                // does not run, and the path wrapped in single quotes is still found.
                Assert.Equal("in 4 res 6 5 +++", ScriptRunner.Run("$r = include(\"" + first + "\");\nPRINT(\" \" . $r . \" \" . later(3) . \" \" . $fromFile . \" \");\n"
                    + "include(\"" + second + "\", 1); include(\"" + second + "\", 1); include(\"" + second + "\"); include(\"'" + second + "'\", 0);\n"));
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void RequireAddsTheFunctionsOfAFileOnce()
        {
            // Each line of the file gets the named separator text appended, so the file is one line
            // that ends in a comment.
            string lib = Path.Combine(Path.GetTempPath(), "req-" + Guid.NewGuid().ToString("N") + ".sis");
            File.WriteAllText(lib, "Function twice($a) { Return $a * 2; } //\n");
            try
            {
                // The path padded with spaces still names the same file, and requiring it a second
                // time does not stop the script.
                Assert.Equal("8", ScriptRunner.Run("require(\"" + lib + "\", 1); require(\" " + lib + " \", 1); PRINT(twice(4));"));
            }
            finally
            {
                File.Delete(lib);
            }
        }

        [Fact]
        public void ScriptTextAndFunctionsRunByNameAndShellCommandsWithTheEnvironment()
        {
            bool admin = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            // call finds script functions without regard to case ('A' reaches a) as well as
            // built-ins such as strlen. C runs its text in the caller's scope, so it reads $x and
            // leaves $y at 10. The value passed with R2B_CODE reaches the shell's environment, so
            // exit $R2B_CODE gives 3, which runshellwait returns.
            Assert.Equal("a1 b1 a1 4 in C 10 3 " + (admin ? 1 : 0), ScriptRunner.Run(@"Function a($x) { Return 'a' . $x; }
Function b($x) { Return 'b' . $x; }
Foreach(Array('a', 'b', 'A') as $n) { PRINT(call($n, 1), ' '); }
PRINT(call('strlen', 'four'), ' ');
$x = 5; C('$y = $x * 2; PRINT(""in C "");'); PRINT($y, ' ');
call('4643', 'R2B_CODE', '3');
PRINT(runshellwait('/bin/sh', 0, '-c ""exit $R2B_CODE""'), ' ', isAdmin());
"));
        }

        [Fact]
        public void EvalRunsTextInTheScopeOrAScopeOfItsOwnOrOnlyDefinesFunctions()
        {
            // Without a second argument, eval returns the text's Return value and sets variables
            // in the caller's scope. With 1, its Local variable is gone afterwards; with 2, only
            // the function is defined and the PRINT inside is skipped. Empty text gives an empty
            // result.
            Assert.Equal("42 3 [] 11 x[]", ScriptRunner.Run(@"PRINT(eval(""Return 6 * 7;"") . "" "");
eval('$ev = 3;'); PRINT($ev . "" "");
eval('Local $own = 1;', 1); PRINT(""["" . $own . ""] "");
eval('Function ef() { Return 11; } PRINT(""not run"");', 2); PRINT(ef() . "" "");
PRINT(""x["" . eval("""") . ""]"");
"));
        }

        [Fact]
        public void ExitEndsTheProgramWithTheCode()
        {
            int code;
            // exit stops the script at once, and its argument becomes the process exit code.
            Assert.Equal("a", ScriptRunner.Run("PRINT(\"a\"); exit(7); PRINT(\"b\");", out code));
            Assert.Equal(7, code);
            Assert.Equal("", ScriptRunner.Run("exit(); PRINT(\"b\");", out code));
            Assert.Equal(0, code);
            // es.exit prints its message between the two marker lines the test expects and ends
            // with code 0.
            Assert.Equal("a> 53673\nbye now\n> 53700\n", ScriptRunner.Run("PRINT(\"a\"); es.exit(\"bye now\"); PRINT(\"b\");", out code));
            Assert.Equal(0, code);
            // Started with no argument, the program prints its usage, ten line breaks in all,
            // ending with the --version entry.
            string usage = RunArgument(null, out code);
            Assert.StartsWith("Usage: ", usage);
            Assert.EndsWith("\n--version\nPrints the version of this interperator.\n", usage);
            Assert.Equal(10, usage.Split('\n').Length - 1);
            Assert.Equal(0, code);
        }

        [Fact]
        public void CallRunsFunctionsByNameAndCRunsScriptText()
        {
            bool admin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            // f(4, 5) and g(4, 5) give 9 and 20, and "F" reaches f again. Changes C makes to $g,
            // and the new $made, are seen by the caller afterwards. Both values passed with
            // call("4643", ...) show up in the command's environment, and $r[1] holds the
            // command's output with its line break.
            Assert.Equal("9 20 9 4 |in C 5 6 7|one-two two\n" + (admin ? "1" : "0"), ScriptRunner.Run(@"Function f($a, $b) { Return $a + $b; }
Function g($a, $b) { Return $a * $b; }
Foreach (Array(""f"", ""g"", ""F"") as $n) PRINT(call($n, 4, 5) . "" "");
PRINT(call(""strlen"", ""abcd"") . "" "");
$g = 5; C('PRINT(""|in C "" . $g . "" ""); $g = 6; $made = 7;'); PRINT($g . "" "" . $made . ""|"");
call(""4643"", ""R2D_A"", ""one""); call(""4643"", ""R2D_B"", ""two two"");
$r = RunWait('sh -c ""echo $R2D_A-$R2D_B""', 1, """", """", 0, 2); PRINT($r[1] . isAdmin());
"));
        }

        [Fact]
        public void OptGivesTheOldValueAndSetsTheNew()
        {
            // Each pair is the old value the set returns, followed by the new value read back.
            // Out-of-range values are not stored: processnamematchmode 5 and coordmode 3 leave 2,
            // and winwaitdelay 0 leaves 8. windetectnotitle returns 0, then 1, and reads 0 after
            // being given -1.
            Assert.Equal("0 7:8 7:8 1:2 1:2 1:2 7:8 1:0 1:0 1:0 7:8 7:8 1:0 1:0 1:2 1:0 1:2 7:8 7:8 7:8 1:2 |22 22 010 88",
                ScriptRunner.Run(@"$opts = Array(Array(""socketconnectedpoll"", 7, 8), Array(""HotKeyDelay"", 7, 8), Array(""processnamematchmode"", 1, 2),
 Array(""wintextmatchmode"", 1, 2), Array(""wintitlematchmode"", 1, 2), Array(""winwaitdelay"", 7, 8), Array(""windetectnotitle"", 1, 0),
 Array(""windetecthiddentext"", 1, 0), Array(""winsearchchildren"", 1, 0), Array(""sendkeydowndelay"", 7, 8), Array(""sendkeydelay"", 7, 8),
 Array(""sendcapslockmode"", 1, 0), Array(""sendattachmode"", 1, 0), Array(""coordmode"", 1, 2), Array(""coordmodebgr"", 1, 0), Array(""coordmodemouse"", 1, 2),
 Array(""mouseclickdelay"", 7, 8), Array(""mouseclickdowndelay"", 7, 8), Array(""mouseclickdragdelay"", 7, 8), Array(""coordmodecaret"", 1, 2));
PRINT(Opt(""processnamematchmode""));
Foreach ($opts as $o) Opt($o[0], $o[1]);
Foreach ($opts as $o) PRINT("" "" . Opt($o[0], $o[2]) . "":"" . Opt($o[0]));
PRINT("" |"" . Opt(""processnamematchmode"", 5) . Opt(""processnamematchmode"") . "" "" . Opt(""coordmode"", 3) . Opt(""coordmode"") . "" "");
PRINT(Opt(""windetectnotitle"", 1) . Opt(""windetectnotitle"", -1) . Opt(""windetectnotitle"") . "" "" . Opt(""winwaitdelay"", 0) . Opt(""winwaitdelay""));
"));
        }

        [Fact]
        public void GarbageCollectionAndTheCompiledFlag()
        {
            // GC prints nothing with or without an argument, and @COMPILED changes from 0 to 1
            // only after setcompiledflag.
            Assert.Equal("[][] 0 1", ScriptRunner.Run("PRINT(\"[\" . GC() . \"][\" . GC(1) . \"] \" . @COMPILED . \" \");\nsetcompiledflag();\nPRINT(@COMPILED);\n"));
        }

        [Fact]
        public void WindowsOnlyFunctionsKeepTheirSettingsOrStopAtTheWindowsCall()
        {
            // regwrite gives an empty value, runasset gives 1 with or without values, and
            // processsetpriority gives 0 for a process that does not exist.
            Assert.Equal("[]11 0", ScriptRunner.Run("PRINT(\"[\" . regwrite(\"HKCU\\\\Software\\\\x\", \"v\", \"REG_SZ\", \"d\") . \"]\" . runasset(\"user\", \"dom\", \"pw\", 1) . runasset() . \" \" . processsetpriority(\"no_such_process_x\", 1));"));
            int code;
            // Shutdown ends the program right after "a" is printed, with a non-zero exit code.
            string shutdown = ScriptRunner.Run("PRINT(\"a\"); Shutdown(0); PRINT(\"b\");", out code);
            Assert.StartsWith("a", shutdown);
            Assert.DoesNotContain("b", shutdown);
            Assert.NotEqual(0, code);
        }

        [Fact]
        public void MistakesAreReported()
        {
            // Output printed before the error stays, and nothing after it runs.
            Assert.Equal("a" + Err("FILE_NOT_FOUND", "include INCLUDE_ERR_FILE_Sno_such_file.sisINCLUDE_ERR_FILE_E"),
                ScriptRunner.Run("PRINT(\"a\"); include(\"no_such_file.sis\"); PRINT(\"b\");"));
            Assert.Equal(Err("FILE_NOT_FOUND", "include INCLUDE_ERR_FILE_S''INCLUDE_ERR_FILE_E"), ScriptRunner.Run("include(\"''\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "include PRINT_ERR_ARGS"), ScriptRunner.Run("include();"));
            Assert.Contains("ERROR #FUNCTION_WRONG_PARAM_COUNT ------------------\nAn exception was triggered\nDetail:\neval: Usage: eval(expr[,1])", ScriptRunner.Run("eval();"));
            int code;
            // A wrong argument count for exit is reported as an error, yet the process still ends
            // with code 0.
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "exit PRINT_ERR_ARGS"), ScriptRunner.Run("exit(1, 2);", out code));
            Assert.Equal(0, code);
            // The option name in the message is lower-cased.
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_TYPE", "Opt(\"nonesuch\") parameter should be string"), ScriptRunner.Run("Opt(\"NoneSuch\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "var Shutdown(int flags) expected 1 parameters."), ScriptRunner.Run("Shutdown();"));
            Assert.Equal(Err("OBJECT_NULL", "mysqlfetchreset(sqlObj)"), ScriptRunner.Run("mysqlfetchreset(1);"));
            Assert.Equal(Err("FILE_NOT_FOUND", "require:mspeerUnable to locate file required: 'no_such_file.sis'."), ScriptRunner.Run("require(\"no_such_file.sis\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "C not supplied with required parameters"), ScriptRunner.Run("C();"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "call requires at least 1 parameter"), ScriptRunner.Run("call();"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "46433352"), ScriptRunner.Run("call(\"4643\", \"A\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "isAdmin()"), ScriptRunner.Run("isAdmin(1);"));
            Assert.StartsWith("\nERROR #FILE_NOT_FOUND", ScriptRunner.Run("runshellwait(\"/no/such/program\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "runshellwait:mspeer"), ScriptRunner.Run("runshellwait();"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "es.exit: Syntax: (string to output);"), ScriptRunner.Run("es.exit();"));
            // A name that call cannot find is reported in upper case.
            Assert.Equal(Err("FUNCTION_NOT_FOUND", "Function NOSUCH could not be found."), ScriptRunner.Run("call(\"nosuch\", 1);"));
        }
    }
}
