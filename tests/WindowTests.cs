using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Interpreter.Tests
{
    /// <summary>
    /// xUnit never runs two tests of one collection at the same time, so these tests take turns at
    /// the display and the clipboard.
    /// </summary>
    [Collection("X display")]
    public class WindowTests
    {
        [Fact]
        public void ColourFunctionsSplitAndNameColours()
        {
            string output = ScriptRunner.Run(
                "print(GetGValue(0x123456) . ' ' . GetBValue(0x123456) . ' ' . GetGValue(-1) . ' ');\n" +
                "print(GetVarType(colour('DarkRed')) . ' ' . GetVarType(colour('WHITE')) . \"\\n\");\n" +
                "colour('dark red');\nprint('after');\n");
            // 0x123456 splits into 0x34 = 52 and 0x12 = 18, and -1 gives 255. Colour names ignore
            // case, as 14 twice shows, but "dark red" with a space is a type error that ends the
            // script.
            Assert.StartsWith("52 18 255 14 14\n\nERROR #FUNCTION_WRONG_PARAM_TYPE", output);
            Assert.Contains("colour unknown color 'dark red'", output);
            Assert.DoesNotContain("after", output);
        }

        [Fact]
        public void RgbPacksWhatGetValueAndTheColourPropertiesRead()
        {
            // "67843" packs red in the low byte, as GetGValue/GetBValue and a window's BackColor
            // read it; each part is cut to a byte.
            string output = ScriptRunner.Run(
                "$c = call('67843', 0x56, 0x34, 0x12);\n$w = GUICREATE('WINDOW', 'x');\nGUI_SET_PROP_NAME($w, 'BackColor', call('67843', 255, 0, 0));\n" +
                "print($c . ' ' . GetGValue($c) . ' ' . GetBValue($c) . ' ' . GUIGETPROP($w, 'BackColor') . ' ');\n" +
                "GUI_SET_PROP_NAME($w, 'BackColor', colour('Blue'));\nprint((GUIGETPROP($w, 'BackColor') == call('67843', 0, 0, 255)) . ' ' . call('67843', 300, -1, 0));\n");
            // 0x56 + 0x34*256 + 0x12*65536 = 1193046. 300 is cut to 44 and -1 to 255, so 44 +
            // 255*256 = 65324.
            Assert.Equal("1193046 52 18 255 1 65324", output);
        }

        [Fact]
        public void ClipGetReadsTheTextOfTheClipboard()
        {
            string empty = null, full = null;
            // The clipboard can be used only from an STA thread, and a new thread is MTA unless it
            // is set before Start.
            Thread sta = new Thread(() =>
            {
                // The clipboard's owner (this process) answers the program's request while it waits.
                Clipboard.Clear();
                empty = RunPumping("print('[' . clipget('text') . ']');");
                Clipboard.SetText("copied text");
                full = RunPumping("print('[' . clipget('TEXT') . ']');\nclipget('image');\nprint('after');");
            });
            sta.SetApartmentState(ApartmentState.STA);
            sta.Start();
            sta.Join();
            // An empty clipboard reads as 0, not as an empty string.
            Assert.Equal("[0]", empty);
            Assert.StartsWith("[copied text]\nERROR #NONE", full);
            Assert.Contains("clipget: 'image' invalid parameter.", full);
            Assert.DoesNotContain("after", full);
        }

        /// <summary>
        /// This must run on the thread that set the clipboard. Blocking in a plain Join would leave
        /// the program's clipboard request unanswered, so messages are pumped every 10 ms while it
        /// runs.
        /// </summary>
        private static string RunPumping(string script)
        {
            string output = null;
            Thread run = new Thread(() => output = ScriptRunner.Run(script));
            run.Start();
            while (!run.Join(10))
                Application.DoEvents();
            return output;
        }

        [Theory]
        [InlineData("winexists('x')")]
        [InlineData("winmove('x', '', 1, 2, 0, 0, 50)")]
        [InlineData("WinList()")]
        [InlineData("WinClose('x')")]
        [InlineData("WinWaitActive('x', '', 1)")]
        [InlineData("WinWaitActive('x')")]
        [InlineData("WinWaitNotActive('x', '', 1)")]
        [InlineData("winGetHandle(5)")]
        [InlineData("winGetProcess('x', '')")]
        [InlineData("WinGetState(5)")]
        [InlineData("winsettitle('x', '', 'y')")]
        [InlineData("Win_SetState('x', '', 5)")]
        [InlineData("win_minimize_all()")]
        [InlineData("WinGetClassList('x')")]
        [InlineData("KCfWinKill('x')")]
        [InlineData("KCfWinActive('x', '')")]
        [InlineData("KCfWinActivate('x')")]
        [InlineData("ControlEnable('x', '', 'Button1')")]
        [InlineData("control_disable('x', '', 'Button1')")]
        [InlineData("ControlGetPos('x', '', 'Button1')")]
        [InlineData("ControlHide('x', '', 5)")]
        [InlineData("ControlShow('x', '', 'Button1')")]
        [InlineData("PixelSearch(0, 0, 10, 10, 0xFF0000, 300, 2, 0)")]
        [InlineData("PixelChecksum(0, 0, 10, 10, 2)")]
        [InlineData("mouseMove(1, 2)")]
        [InlineData("GetAsyncKeyState('+{enter}')")]
        [InlineData("HotKeySet('^{f1}', 'print(1);')")]
        [InlineData("msgbox('text', 'title')")]
        [InlineData("msgbox('text', 'title', 4, 1)")]
        [InlineData("pixelgetmouse()")]
        public void WindowFunctionsGoOnUpToTheWin32Call(string call)
        {
            // Here user32/kernel32/gdi32 are missing: the call ends the program at the API, after
            // the function was found and its arguments were read without a script error.
            int exitCode;
            string output = ScriptRunner.Run("print('a');\nprint(" + call + ");\nprint('after');\n", out exitCode);
            // Only "a" appears: the call prints nothing and "after" is never reached.
            Assert.Equal("a", output);
            Assert.NotEqual(0, exitCode);
        }

        [Fact]
        public void WindowFunctionsAnswerWithoutTheApiWhereTheirCodeDecides()
        {
            // No wait time, a failure caught by the function, an unknown key name, a hotkey that
            // is not set, and MouseUp's plain answer.
            string output = ScriptRunner.Run(
                "print(WinWaitActive('x', '', 0) . WinWaitNotActive('x', '', 0) . winSetTrans('x', '', 100));\n" +
                "print(GetAsyncKeyState('{nosuchkey}') . MouseUp(7) . MouseUp(0) . '|' . HotKeySet('^a') . '|');\n");
            // The digits come from the three wait/transparency calls, the unknown key, MouseUp(7)
            // giving 1 and MouseUp(0) giving 0. HotKeySet('^a') prints nothing.
            Assert.Equal("000010||", output);
        }

        [Theory]
        [InlineData("winmove('x', '', 1)")]
        [InlineData("WinList('x', '', 1)")]
        [InlineData("ControlHide('x', '')")]
        [InlineData("KCfWinKill()")]
        [InlineData("WinGetState()")]
        [InlineData("PixelChecksum(1, 2, 3)")]
        [InlineData("mouseMove(1)")]
        [InlineData("HotKeySet()")]
        [InlineData("clipget()")]
        [InlineData("colour('red', 'blue')")]
        [InlineData("msgbox()")]
        [InlineData("pixelgetmouse(1)")]
        [InlineData("call('67843', 1, 2)")]
        public void ArgumentCountsAreCheckedBeforeAnythingElse(string call)
        {
            string output = ScriptRunner.Run(call + ";\nprint('after');\n");
            // The output begins with the count error, so nothing else runs first. colour('red',
            // 'blue') fails on its count, not on its names.
            Assert.StartsWith("\nERROR #FUNCTION_WRONG_PARAM_COUNT", output);
            Assert.DoesNotContain("after", output);
        }

        [Fact]
        public void OtherFunctionsOfTheWindowFiles()
        {
            string output = ScriptRunner.Run(
                "print(KCfIsVarSInt(5) . KCfIsVarDouble(1.5) . KCfIsVarDouble(2) . IsVarInt64(5) . IsVarInt64('5') . GetVarGUIOBJType(5) . ThreadExists('none') . ' ');\n" +
                "print(UCFirst('abc') . ' ' . DDec('3FF8000000000000') . ' ' . Abs(-4.5) . ' ' . Min(3, -2) . ' ' . ASin(0) . ' ' . IsPathRooted('/tmp') . IsPathRooted('a/b') . ' ' . (PHandle() != 0));\n");
            // "01010-10" comes from the type tests in order, with GetVarGUIOBJType(5) giving -1.
            // DDec reads the 16 hex digits as the bits of a double, which gives 1.5.
            Assert.Equal("01010-10 Abc 1.5 4.5 -2 0 10 1", output);
        }
    }
}
