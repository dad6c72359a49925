using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// Processes that a script starts, waits for and finds; script threads with their sleep,
    /// resume and named locks; sleep.
    /// </summary>
    public class ProcessTests
    {
        static string Err(string code, string detail)
        {
            return "\nERROR #" + code + " ------------------\nAn exception was triggered\nDetail:\n" + detail
                + "\nMessage:\nERR_" + code + "\nERROR #" + code + " ------------------ END\n";
        }

        [Fact]
        public void ProcessesStartAreFoundListedAndWaitedFor()
        {
            // A copy of sleep under a name no other process has.
            string name = "zs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string program = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", program);
            try
            {
                Assert.Equal("1 1 0 " + name + " 1 1 1 0 0 1 0 1|", ScriptRunner.Run(@"$p = process(""" + name + @""", ""1"");
$pid = processExists(""" + name + @""");
PRINT(($pid > 0) . "" "" . (processExists($pid) == $pid) . "" "" . processExists(""" + name + @"x"") . "" "");
$l = FUNC_PROCESS_LIST(""" + name + @""");
PRINT($l[0][0] . "" "" . ($l[0][1] == $pid) . "" "");
$n = 0; Foreach (FUNC_PROCESS_LIST() as $v) If ($v[1] == $pid) $n++;
Opt(""processnamematchmode"", 2);
PRINT($n . "" "" . (processExists(""" + name.Substring(1, 6) + @""") == $pid) . "" "");
PRINT(processsetpriority(""" + name + @"x"", 1) . "" "" . wait($p, 0) . "" "" . wait($p) . "" "" . processExists($pid) . "" "");
PRINT(wait(process(""sh"", ""-c 'exit 3'""), 40) . ""|"");
"));
            }
            finally
            {
                File.Delete(program);
            }
        }

        [Fact]
        public void RunWaitGivesExitCodeAndOutput()
        {
            Assert.Equal("4|out\n|err\n fed in 109 00", ScriptRunner.Run(@"$r = RunWait(""sh -c 'echo out; echo err >&2; exit 4'"", 1, """", """", 0, 2);
PRINT($r[0] . ""|"" . $r[1] . ""|"" . $r[2]);
$r = RunWait(""cat"", 1, ""fed in"", """", 0, 2);
PRINT("" "" . $r[1] . "" "" . RunWait(""false"") . RunWait(""true"") . RunWait(""sh -c 'exit 9'""));
PRINT("" "" . process(""no_such_program_x"") . RunWait(""no_such_program_x""));
"));
        }

        [Fact]
        public void ThreadsRunSleepResumeAndShareNamedLocks()
        {
            Assert.Equal("1 5 1 11 1 1 mt" + Err("THREAD_ALREADY_EXISTS", "th_create: thread already exists. Name: loop"),
                ScriptRunner.Run(@"BB $g = 5;
PRINT(th_create(""w1"", 'BB $seen = $g; BB $done = 1;'));
$t = 0; While (BB $done != 1 && $t < 300) { sleep(10); $t++; }
PRINT("" "" . BB $seen . "" "");
th_create(""loop"", '$i = 0; While (1) { $i++; BB $cnt = $i; sleep(10); }');
sleep(100);
PRINT(threadsleep(""loop"") . "" "");
sleep(100); $a = BB $cnt; sleep(300);
PRINT((BB $cnt == $a) . ($a > 0) . "" "" . ThreadResume(""loop"") . "" "");
sleep(300);
PRINT((BB $cnt > $a) . "" "");
ThreadLock (""k"") { th_create(""lk"", 'ThreadLock (""k"") { PRINT(""t""); }'); sleep(300); PRINT(""m""); }
sleep(300);
th_create(""loop"", '');
"));
        }

        [Fact]
        public void SleepWaitsTheGivenMilliseconds()
        {
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal("ab", ScriptRunner.Run("sleep(0); sleep(-5); PRINT(\"a\"); sleep(1500); PRINT(\"b\");"));
            Assert.True(watch.ElapsedMilliseconds >= 1500);
        }

        [Fact]
        public void MistakesAreReported()
        {
            Assert.Equal("a" + Err("FUNCTION_WRONG_PARAM_COUNT", "sleep: MSG_BAD_ARGS"), ScriptRunner.Run("PRINT(\"a\"); sleep(); PRINT(\"b\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "wait(proc[, timeout])' Illegal number of output parameters!  This function requires 1 [, 2] statements)"),
                ScriptRunner.Run("wait(1, 2, 3);"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "th_create requires 2 parameters"), ScriptRunner.Run("th_create(\"a\");"));
            Assert.Equal(Err("THREAD_DOES_NOT_EXIST", "threadsleep, Thread , nosuch,  does not exist."), ScriptRunner.Run("threadsleep(\"NoSuch\");"));
            Assert.Equal(Err("THREAD_DOES_NOT_EXIST", "Sputnik.cfThreadResumeThreadResume()nosuch does not exit"), ScriptRunner.Run("ThreadResume(\" nosuch \");"));
        }
    }
}
