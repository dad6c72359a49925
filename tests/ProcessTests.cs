using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using static Interpreter.Tests.ScriptRunner;

namespace Interpreter.Tests
{
    /// <summary>
    /// Processes that a script starts, waits for and finds; script threads with their sleep,
    /// resume and named locks; sleep.
    /// </summary>
    public class ProcessTests
    {
        [Fact]
        public void ProcessesStartAreFoundListedAndWaitedFor()
        {
            // A copy of sleep under a name no other process has.
            string name = "zs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The copy has no extension, so the process name equals the file name that the script
            // looks up.
            string program = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", program);
            try
            {
                // With processnamematchmode 2 a part of the name finds the process. wait($p, 0)
                // gives 0 while sleep still runs, and wait($p) gives 1 once it ends. wait gives 1
                // for the shell that exits with 3, so its result is not the exit code.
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
        public void RunShellStartsProgramsThatProcessWaitFinds()
        {
            string name = "zr" + Guid.NewGuid().ToString("N").Substring(0, 8), late = name + "l";
            string program = Path.Combine(Path.GetTempPath(), name), dir = program + "d";
            File.Copy("/bin/sleep", program);
            File.Copy("/bin/sleep", program + "l");
            Directory.CreateDirectory(dir);
            try
            {
                // The shell execs the second copy only after half a second. processwait by name
                // must wait for it to appear, and exec keeps the shell's pid, so it equals $q.
                // processwait with an unknown name and a 1 second limit gives 0.
                Assert.Equal("1 1 1 0 1 1 1", ScriptRunner.Run(@"$p = run-shell(""" + program + @""", ""2"");
PRINT(($p > 0) . "" "" . (es.processwait(""" + name + @""") == $p) . "" "" . (es.processwait($p, 0) == $p) . "" "" . es.processwait(""" + name + @"x"", 1) . "" "");
Opt(""processnamematchmode"", 2);
PRINT((es.processwait(""" + name.Substring(1, 6) + @""", 0) == $p) . "" "");
$q = run-shell(""sh"", ""-c 'sleep 0.5; exec " + program + @"l 1'"");
PRINT((es.processwait(""" + late + @""") == $q) . "" "" . (run-shell(""sh"", ""-c 'pwd > where.txt'"", """ + dir + @""") > 0));
"));
                // run-shell returns without waiting, so poll for up to 100 × 50 ms = 5 s for the
                // file.
                for (int i = 0; i < 100 && !File.Exists(Path.Combine(dir, "where.txt")); i++)
                    System.Threading.Thread.Sleep(50);
                // The file can exist before pwd has written to it.
                System.Threading.Thread.Sleep(100);
                // The third run-shell argument is the working directory, so pwd prints dir.
                Assert.Equal(dir + "\n", File.ReadAllText(Path.Combine(dir, "where.txt")));
            }
            finally
            {
                File.Delete(program);
                File.Delete(program + "l");
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RunWaitGivesExitCodeAndOutput()
        {
            // With these flags RunWait gives [exit code, stdout, stderr], and its third argument
            // is fed to stdin. Alone it gives the exit code: false, true and exit 9 give "109". A
            // missing program gives 0 from both process and RunWait.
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
            // BB variables are shared between threads. "51" is $g followed by ThreadExists inside
            // w1. Thread names ignore case: "Loop" is resumed as "LOOP", and creating "loop"
            // fails. While suspended the counter holds still, so "11". lk blocks on lock "k" until
            // the main thread leaves it, so "m" prints before "t".
            Assert.Equal("1 51 1 11 1 1 mt" + Err("THREAD_ALREADY_EXISTS", "th_create: thread already exists. Name: loop"),
                ScriptRunner.Run(@"BB $g = 5;
PRINT(th_create(""w1"", 'BB $seen = $g . ThreadExists(""w1""); BB $done = 1;'));
$t = 0; While (BB $done != 1 && $t < 300) { sleep(10); $t++; }
PRINT("" "" . BB $seen . "" "");
th_create(""Loop"", '$i = 0; While (1) { $i++; BB $cnt = $i; sleep(10); }');
sleep(100);
PRINT(threadsleep(""Loop"") . "" "");
sleep(100); $a = BB $cnt; sleep(300);
PRINT((BB $cnt == $a) . ($a > 0) . "" "" . ThreadResume(""LOOP"") . "" "");
sleep(300);
PRINT((BB $cnt > $a) . "" "");
ThreadLock (""k"") { th_create(""lk"", 'ThreadLock (""k"") { PRINT(""t""); }'); sleep(300); PRINT(""m""); }
sleep(300);
th_create(""loop"", '');
"));
        }

        [Fact]
        public void ThreadsAreListedQueriedAndKilled()
        {
            // Threads() lists names as created. A sleeping thread reports ws_sleep_join. After
            // call("32819", name) the thread is gone from ThreadExists and Threads(), and UBound
            // of the emptied list is 0.
            Assert.Equal("110 Alpha,beta, ws_sleep_join 10 beta, 11 0", ScriptRunner.Run(@"th_create(""Alpha"", 'While (1) { sleep(1000); }');
th_create(""beta"", 'While (1) { sleep(1000); }');
sleep(200);
PRINT(ThreadExists(""alpha"") . ThreadExists(""BETA"") . ThreadExists(""gamma"") . "" "");
Foreach (Threads() as $v) PRINT($v . "","");
PRINT("" "" . ThreadState(""ALPHA"") . "" "" . call(""32819"", ""Alpha"") . ThreadExists(""alpha"") . "" "");
Foreach (Threads() as $v) PRINT($v . "","");
PRINT("" "" . (PHandle() > 0) . call(""32819"", ""beta"") . "" "" . UBound(Threads()));
"));
        }

        [Fact]
        public void SleepWaitsTheGivenMilliseconds()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Zero and negative sleeps return at once, and the 1500 ms sleep sets the lower bound
            // checked below.
            Assert.Equal("ab", ScriptRunner.Run("sleep(0); sleep(-5); PRINT(\"a\"); sleep(1500); PRINT(\"b\");"));
            Assert.True(watch.ElapsedMilliseconds >= 1500);
        }

        [Fact]
        public void MistakesAreReported()
        {
            // A wrong argument count stops the script, so "a" prints and "b" does not.
            Assert.Equal("a" + Err("FUNCTION_WRONG_PARAM_COUNT", "sleep: MSG_BAD_ARGS"), ScriptRunner.Run("PRINT(\"a\"); sleep(); PRINT(\"b\");"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "wait(proc[, timeout])' Illegal number of output parameters!  This function requires 1 [, 2] statements)"),
                ScriptRunner.Run("wait(1, 2, 3);"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "th_create requires 2 parameters"), ScriptRunner.Run("th_create(\"a\");"));
            Assert.Equal(Err("THREAD_DOES_NOT_EXIST", "threadsleep, Thread , nosuch,  does not exist."), ScriptRunner.Run("threadsleep(\"NoSuch\");"));
            // The name shows up trimmed and in lower case.
            Assert.Equal(Err("THREAD_DOES_NOT_EXIST", "Sputnik.cfThreadResumeThreadResume()nosuch does not exit"), ScriptRunner.Run("ThreadResume(\" nosuch \");"));
            // The call still prints 0 before its error is reported.
            Assert.Equal("0" + Err("THREAD_DOES_NOT_EXIST", "3281932840nosuch32879"), ScriptRunner.Run("PRINT(call(\"32819\", \"nosuch\"));"));
            Assert.Equal(Err("THREAD_DOES_NOT_EXIST", "ThreadState(nosuch) thread does not exist"), ScriptRunner.Run("PRINT(ThreadState(\"NoSuch\"));"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "ThreadExists() takes 1 parameters, ie: ThreadExists(string thread)."), ScriptRunner.Run("ThreadExists();"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "Threads() takes 0 parameters, ie: Threads()."), ScriptRunner.Run("Threads(1);"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "PHandle() takes no parameters"), ScriptRunner.Run("PHandle(1);"));
            Assert.Equal(Err("FUNCTION_WRONG_PARAM_COUNT", "es.processwait: Syntax: (string command);"), ScriptRunner.Run("es.processwait();"));
            // run-shell of a missing program gives 0 and then reports the error.
            Assert.Equal("0" + Err("FILE_NOT_FOUND", "no_such_program_x: Cannot find the specified file"), ScriptRunner.Run("PRINT(run-shell(\"no_such_program_x\"));"));
        }
    }
}
