/*
 * Runs interpreter scripts that build and drive GUI windows and controls through ScriptRunner.Run,
 * then compares the printed output with expected text. Tests that open dialogs or wait for typing
 * start a background task that uses the nested X11 class to find a window by its title and send it
 * key events. That task is joined after the script returns, so its exceptions also fail the test.
 * The error test runs each bad call after the shared window script and checks the reported code
 * and message. All tests share one xUnit collection, so they run one after another against the
 * same X display.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Interpreter.Tests
{
    [Collection("X display")]
    public class GuiTests
    {
        /// <summary>
        /// Script prefix shared by most tests: a window titled Main, 300 wide, 200 high, at 10,20,
        /// held in $w. The first expected line of the next test reads these back as
        /// Main|300x200|10,20, which fixes the argument order as text, width, height, x, y.
        /// </summary>
        const string Win = "$w = GUICREATE(\"WINDOW\", \"Main\", 300, 200, 10, 20);\n";

        [Fact]
        public void WindowIsCreatedShownAndItsPropertiesReadAndSet()
        {
            // Line three traces as: Location set to Array(5, 7) reads back 5,7, setting BackColor
            // returns 1, and reading it gives 255 (0xFF). On line four, destroy with 0 gives 1 and
            // with 3 gives 0, then guiunload, debug(1) and debug(0) print 110.
            Assert.Equal("Main|300x200|10,20\n1110\n5,7|1|255\n1|0|110\n",
                ScriptRunner.Run(Win +
                    "$l = GUIGETPROP($w, \"Location\");\n" +
                    "PRINT(GUIGETPROP($w, \"Text\"), \"|\", GUIGETPROP($w, \"Width\"), \"x\", GUIGETPROP($w, \"Height\"), \"|\", $l[0], \",\", $l[1], \"\\n\");\n" +
                    "PRINT(GUI_SET_PROP_NAME($w, \"Visible\", 1), GUIGETPROP($w, \"Visible\"), HWND() > 0, GUIStatus($w), DoEvents(), \"\\n\");\n" +
                    "$b = GUICREATE(\"LABEL\", $w, \"Lab\");\n" +
                    "GUI_SET_PROP_NAME($b, \"Location\", Array(5, 7));\n$l = GUIGETPROP($b, \"Location\");\n" +
                    "PRINT($l[0], \",\", $l[1], \"|\", GUI_SET_PROP_NAME($b, \"BackColor\", 0xFF), \"|\", GUIGETPROP($b, \"BackColor\"), \"\\n\");\n" +
                    "PRINT(guiwindow($w, \"destroy\", 0), \"|\", guiwindow($w, \"destroy\", 3), \"|\", guiunload($w), debug(1), debug(0), \"\\n\");\n"));
        }

        [Fact]
        public void ControlsAreCreatedInTheirContainersAndRead()
        {
            // Traced: setting Text returns true, so the ternary reads Changed. Setting Enabled to
            // 0 returns 1, minus the read-back 0, prints 1. WINDOW_RAW reads ControlBox 0 and Left
            // 5 (its x argument), and copying the Font of $w onto it returns 1.
            Assert.Equal("Press|Changed|1\n11|Group|Inner|Page|1|rich\n0|5|File|1\n",
                ScriptRunner.Run(Win +
                    "$b = GUICREATE(\"BUTTON\", $w, \"Press\", 10, 10, 80, 25);\n" +
                    "PRINT(GUIGETPROP($b, \"Text\"), \"|\", GUI_SET_PROP_NAME($b, \"Text\", \"Changed\") ? GUIGETPROP($b, \"Text\") : \"\", \"|\", GUI_SET_PROP_NAME($b, \"Enabled\", 0) - GUIGETPROP($b, \"Enabled\"), \"\\n\");\n" +
                    "$k = GUICREATE(\"CHECKBOX\", $w, \"Check\");\n$g = GUICREATE(\"GROUPBOX\", $w, \"Group\");\n$l = GUICREATE(\"LABEL\", $g, \"Inner\");\n" +
                    "$t = GUICREATE(\"TAB\", $w);\n$p = GUICREATE(\"TABPAGE\", $t, \"Page\");\n$m = GUICREATE(\"MULTILINETEXTBOX\", $p, \"line\");\n$r = GUICREATE(\"RICHTEXTBOX\", $w, \"rich\");\n" +
                    "PRINT(GUI_SET_PROP_NAME($k, \"CheckState\", 1), GUIGETPROP($k, \"Checked\"), \"|\", GUIGETPROP($g, \"Text\"), \"|\", GUIGETPROP($l, \"Text\"), \"|\", GUIGETPROP($p, \"Text\"), \"|\", GUIGETPROP($m, \"Multiline\"), \"|\", GUIGETPROP($r, \"Text\"), \"\\n\");\n" +
                    "$x = GUICREATE(\"WINDOW_RAW\", \"Raw\", 100, 100, 5, 6);\n$mm = GUICREATE(\"MENU\", $x);\n$mi = GUICREATE(\"MENUITEM\", $mm, \"File\");\n" +
                    "PRINT(GUIGETPROP($x, \"ControlBox\"), \"|\", GUIGETPROP($x, \"Left\"), \"|\", GUIGETPROP($mi, \"Text\"), \"|\", GUI_SET_PROP_NAME($x, \"Font\", GUIGETPROP($w, \"Font\")), \"\\n\");\n"));
        }

        [Fact]
        public void ListBoxComboBoxAndDataGridHoldAndChangeTheirItems()
        {
            // List box trace: adda of Array("a", "b", "k" => "c") adds a, b, c and returns 1.
            // Insert x at 1 gives a,x,b,c and returns 1, but insert y at 9 returns 0, so get still
            // shows axbc. After removea 0 drops a and remove "c" drops c, the list is x,b. Per the
            // grid line, the two isselected calls print Bob and 42, and after removecolumn with
            // "z" the same call prints z.
            Assert.Equal("1|10|axbc|1|2|b|11|xb\n1|1|onefour|1|TWO\n11|2|Bob42|NameAge|1|0|z\n",
                ScriptRunner.Run(Win +
                    "$lb = GUICREATE(\"LISTBOX\", $w, 10, 10, 100, 100);\n" +
                    "PRINT(GUIListBox($lb, \"adda\", Array(\"a\", \"b\", \"k\" => \"c\")), \"|\", GUIListBox($lb, \"insert\", \"x\", 1), GUIListBox($lb, \"insert\", \"y\", 9), \"|\");\n" +
                    "$i = GUIListBox($lb, \"get\");\nPRINT($i[0], $i[1], $i[2], $i[3], \"|\", GUIListBox($lb, \"selectedindex\", 2), \"|\", GUIListBox($lb, \"selectedindex\"), \"|\", GUIListBox($lb, \"selectedtext\"), \"|\");\n" +
                    "PRINT(GUIListBox($lb, \"removea\", 0), GUIListBox($lb, \"remove\", \"c\"), \"|\");\n$i = GUIListBox($lb, \"get\");\nPRINT($i[0], $i[1], \"\\n\");\n" +
                    "$c = GUICREATE(\"COMBOBOX\", $w);\n" +
                    "PRINT(GUI.ComboBox($c, \"Add\", Array(\"one\", \"two\")), \"|\", GUI.ComboBox($c, \"AddDict\", Array(\"k\" => \"four\")), \"|\");\n" +
                    "$l = GUI.ComboBox($c, \"GetList\");\nPRINT($l[0], $l[2], \"|\", GUI.ComboBox($c, \"SetSelectedIndex\", \"TWO\", 1), \"|\", GUI.ComboBox($c, \"SelectNextItem\", 1) ? GUI.ComboBox($c, \"GetSelectedIndex\") : \"\", \"\\n\");\n" +
                    "$g = GUICREATE(\"DATAGRID\", $w, 1);\n" +
                    "PRINT(guidatagrid($g, \"addcolumns\", Array(\"Name\", \"Age\")), guidatagrid($g, \"setheaders\", Array(\"Bob\", \"42\")), \"|\", guidatagrid($g, \"indexcolumn\"), \"|\");\n" +
                    "$h = guidatagrid($g, \"columns\");\n" +
                    "PRINT(guidatagrid($g, \"isselected\", 0, 0), guidatagrid($g, \"isselected\", 1, 0), \"|\", $h[0], $h[1], \"|\", guidatagrid($g, \"removecolumn\", 1, 0, \"z\"), \"|\", guidatagrid($g, \"removecolumnwithheaderat\", 5), \"|\", guidatagrid($g, \"isselected\", 1, 0), \"\\n\");\n"));
        }

        [Fact]
        public void TimerAndProgressBarAreDriven()
        {
            // Timer trace: enabled 0, start 1, enabled 1, interval 50 print 01150. setInterval 200
            // returns 1, then interval 200 and stop 1 print 12001. On the progress bar, the
            // marquee style returns 1 and "nothing" returns 0. Value set returns 1, times the
            // read-back 40, divided by 40, prints 1.
            Assert.Equal("01150|12001|0\n10|1\n",
                ScriptRunner.Run(Win +
                    "$t = GUICREATE(\"TIMER\", $w, 50);\n" +
                    "PRINT(_GUITIMER($t, \"enabled\"), _GUITIMER($t, \"start\"), _GUITIMER($t, \"enabled\"), _GUITIMER($t, \"interval\"), \"|\");\n" +
                    "PRINT(_GUITIMER($t, \"setInterval\", 200), _GUITIMER($t, \"interval\"), _GUITIMER($t, \"stop\"), \"|\", _GUITIMER($t, \"enabled\"), \"\\n\");\n" +
                    "$p = GUICREATE(\"PROGRESSBAR\", $w, 1, 2, 200, 15);\n" +
                    "PRINT(GUIProgressBarStyle($p, \"blocks\", \"marquee\"), GUIProgressBarStyle($p, \"blocks\", \"nothing\"), \"|\", GUI_SET_PROP_NAME($p, \"Value\", 40) * GUIGETPROP($p, \"Value\") / 40, \"\\n\");\n"));
        }

        [Fact]
        public void ModalDialogsReturnWhatTheUserEnteredOrNothingOnCancel()
        {
            // A unique temp file name keeps parallel runs apart. The file is written so it exists
            // for the open dialog to accept.
            string file = Path.Combine(Path.GetTempPath(), "gui-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "x");
            try
            {
                // Each SendKeys call waits for its own title, so the keys reach the four dialogs
                // in the order the script opens them.
                Task keys = Task.Run(() =>
                {
                    X11.SendKeys("AskTitle", "h", "i", "Return");
                    X11.SendKeys("PickOne", "Return");
                    X11.SendKeys("PickTwo", "Escape");
                    X11.SendKeys("Browse For Folder", "Return");
                });
                string output = ScriptRunner.Run(
                    "PRINT(\"[\", InputBoxEx(\"AskTitle\", \"Prompt\", \"default\"), \"]\");\n" +
                    "$r = FileOpenDialog(\"" + file + "\", \"Text|*.txt\", \"PickOne\");\nPRINT(\"[\", $r[0], \"]\");\n" +
                    "PRINT(\"[\", FileOpenDialog(\"\", \"All|*.*\", \"PickTwo\", 1), \"]\");\n" +
                    "PRINT(\"[\", cffolderselectdialog(\"" + Path.GetDirectoryName(file) + "\", \"desktop\", 1, \"Choose\"), \"]\");\n");
                // Joined only after Run returns, because the script blocks in each modal dialog
                // until the keys arrive.
                keys.GetAwaiter().GetResult();
                // Typing h,i then Return gives hi. Return in the open dialog gives the preset file
                // as $r[0]. Escape gives an empty result. Return in the folder dialog gives the
                // preset directory.
                Assert.Equal("[hi][" + file + "][][" + Path.GetDirectoryName(file) + "]", output);
            }
            finally
            {
                // Deletes the temp file even when the assertion or the script fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void LinkedEventsRunScriptCodeWithThisAndWindow()
        {
            // The keys typed into the text box start the timer (its THIS); the timer's second
            // tick stops it and selects an item of the list (its THIS). Handler variables are the
            // handler's own; an error in a handler ends that handler only.
            Task keys = Task.Run(() => X11.SendKeys("LinkWin", "h", "i"));
            // The fourth guilink argument becomes $THIS, and $__WINDOW is the object the event is
            // linked on. This is why the TextChanged handler reads the text box Text and starts
            // the timer, and the tick handler stops the timer and selects in the list. The While
            // loop pumps events every 10 ms for up to 3000 passes, until the selection reaches 1.
            string output = ScriptRunner.Run(
                "$w = GUICREATE(\"WINDOW\", \"LinkWin\", 300, 200, 10, 20);\n" +
                "$tb = GUICREATE(\"TEXTBOX\", $w, \"\");\n" +
                "$lb = GUICREATE(\"LISTBOX\", $w, 10, 40, 100, 100);\n" +
                "GUIListBox($lb, \"adda\", Array(\"a\", \"b\"));\n" +
                "$t = GUICREATE(\"TIMER\", $w, 30);\n" +
                "PRINT(GUIStatus($w), call(\"4381\", $w), GUIStatus($w), \"|\");\n" +
                "PRINT(guilink($tb, \"keypress\", 'PRINT(\"key \", $__META, \"|\"); nosuch($__META);'), guilink($lb, \"SelectedIndexChanged\", 'PRINT(\"sel \", $__META[0], $__META[1], \"|\");'));\n" +
                "PRINT(guilink($tb, \"TextChanged\", 'PRINT(\"text \", GUIGETPROP($__WINDOW, \"Text\"), \"|\"); if (GUIGETPROP($__WINDOW, \"Text\") == \"hi\") { _GUITIMER($THIS, \"start\"); }', $t));\n" +
                "PRINT(guilink($t, \"tick\", '$k++; PRINT(\"tick \", $k, \"|\"); if ($k == 2) { _GUITIMER($__WINDOW, \"stop\"); GUIListBox($THIS, \"selectedindex\", 1); }', $lb), \"\\n\");\n" +
                "$i = 0;\n" +
                "While (GUIListBox($lb, \"selectedindex\") != 1 && $i < 3000) { DoEvents(); sleep(10); $i++; }\n" +
                "PRINT(\"\\n\", $k, _GUITIMER($t, \"enabled\"), \"\\n\");\n");
            keys.GetAwaiter().GetResult();
            // The first line shows GUIStatus reading 0 before the call and 1 after, and each
            // guilink printing 1. At the end, $k prints nothing because the top-level $k was never
            // set, and 0 is the timer's disabled state.
            Assert.Equal("011|1111\nkey h|text h|key i|text hi|tick 1|tick 2|sel 1b|\n0\n", output);
        }

        [Fact]
        public void InputColourAndFontDialogsReturnTheChoiceOrNothingOnCancel()
        {
            // The titles Color and Font each appear twice, for the accepted and then the cancelled
            // dialog. They must match the order the script opens them.
            Task keys = Task.Run(() =>
            {
                X11.SendKeys("AskBox", "h", "i", "Return");
                X11.SendKeys("AskTwo", "Escape");
                X11.SendKeys("Color", "Return");
                X11.SendKeys("Color", "Escape");
                X11.SendKeys("Font", "Return");
                X11.SendKeys("Font", "Escape");
            });
            // FontDialog is seeded with the Font of a fresh window. A bare FontDialog() is the
            // cancelled second dialog.
            string output = ScriptRunner.Run(
                "PRINT(\"[\", inputbox(\"Prompt\", \"AskBox\", \"def\"), \"][\", inputbox(\"Other\", \"AskTwo\", \"keep\"), \"]\\n\");\n" +
                "$r = call(\"67850\");\nPRINT(UBound($r), \"|\", $r[0], \",\", $r[1], \",\", $r[2], \",\", $r[3], \"|\", UBound(call(\"67850\")), \"\\n\");\n" +
                "$r = FontDialog(GUIGETPROP(GUICREATE(\"WINDOW\", \"x\"), \"Font\"));\nPRINT(UBound($r), \"|\", $r[1], $r[2], $r[3], $r[4], $r[5], \"|\", UBound(FontDialog()), \"|\", $r[0]);\n");
            keys.GetAwaiter().GetResult();
            // A regex is used because the accepted font's first entry varies with the system. The
            // pattern only requires a letter there. The accepted call("67850") gives five entries
            // printing 0,0,0,-16777216, the accepted font gives seven with entries 1 to 5 printing
            // 80000, and each cancelled dialog has UBound 0.
            Assert.Matches("^\\[hi\\]\\[\\]\n4\\|0,0,0,-16777216\\|0\n6\\|80000\\|0\\|[A-Za-z]", output);
        }

        /// <summary>
        /// Per the expected line, the four setup calls each print 1. After 20 DoEvents passes of 10
        /// ms the label reads both, which the first filter sets only once $a is 1.
        /// </summary>
        [Fact]
        public void WindowMessageHandlersRunOnTheWindowsStack()
        {
            // The filter added first runs after the handler set by "50460", on the same stack:
            // it sees $a and the WndProcParam label.
            Assert.Equal("1|1|1|1|both\n", ScriptRunner.Run(Win +
                "$l = GUICREATE(\"LABEL\", $w, \"none\");\n" +
                "PRINT(GUIMsgFilter($w, 'if ($a == 1 && GUIGETPROP($WndProcParam, \"Text\") != \"both\") { GUI_SET_PROP_NAME($WndProcParam, \"Text\", \"both\"); }'), \"|\");\n" +
                "PRINT(call(\"50460\", $w, '$a = 1;', $l), \"|\", GUIMsgFilter($w, '$m++;'), \"|\", call(\"4381\", $w), \"|\");\n" +
                "$i = 0;\nWhile ($i < 20) { DoEvents(); sleep(10); $i++; }\nPRINT(GUIGETPROP($l, \"Text\"), \"\\n\");\n"));
        }

        /// <summary>
        /// GetRValue of the colour name Red gives 255; or_consolestate and toolTipKill(123) give 0.
        /// </summary>
        [Fact]
        public void OtherFunctionsOfTheGuiFilesRun()
        {
            // The native helper's tooltip hands back the old handle (0); toolTipKill gives 0.
            Assert.Equal("255|0|0|000\n", ScriptRunner.Run("PRINT(GetRValue(\"Red\"), \"|\", or_consolestate(), \"|\", toolTipKill(123), \"|\", ToolTip(\"tip\"), ToolTip(\"tip\", 100), toolTipKill(ToolTip(\"tip\", 5, 200)), \"\\n\");\n"));
        }

        [Fact]
        public void WrongArgumentsAndObjectsAreReportedAsErrors()
        {
            // Each row holds a statement run after the window prefix, the error code expected
            // after "ERROR #", and a fragment of the message. Linking the same event twice,
            // differing only in case, fails with PARSE_FAILED.
            string[][] cases =
            {
                new[] { "GUICREATE(\"SLIDER\", $w);", "OBJECT_NULL", "Invalid SUBFUNCTION 'SLIDER'" },
                new[] { "GUICREATE(\"BUTTON\", 5, \"x\");", "OBJECT_NULL", "Non-GUIOBJECT passed" },
                new[] { "GUICREATE(\"LABEL\", GUICREATE(\"BUTTON\", $w, \"x\"), \"y\");", "OBJECT_NULL", "Invalid parent object" },
                new[] { "GUICREATE(\"TIMER\", $w);", "FUNCTION_WRONG_PARAM_COUNT", "int <tick_time>" },
                new[] { "GUIGETPROP($w, \"NoSuchProp\");", "OBJECT_NULL", "'NoSuchProp'" },
                new[] { "GUI_SET_PROP_NAME($w, \"Handle\", 5);", "OBJECT_NULL", "property Handle does not have a field" },
                new[] { "GUI_SET_PROP_NAME($w, \"Cursor\", \"Nope\");", "FUNCTION_EXCEPTION", "property Cursor cannot be assigned" },
                new[] { "_GUITIMER($w, \"start\");", "OBJECT_NULL", "incorrectly defined GUIObject" },
                new[] { "_GUITIMER(GUICREATE(\"TIMER\", $w, 9), \"Start\");", "OBJECT_NULL", "incorrect function name Start" },
                new[] { "GUIListBox(GUICREATE(\"LISTBOX\", $w), \"adda\", \"x\");", "OBJECT_NULL", "incorrect type of parameter #3" },
                new[] { "GUI.ComboBox($w, \"GetList\");", "OBJECT_NULL", "GUI.ComboBox/EXPECTED A COMBOBOX!" },
                new[] { "GUI.ComboBox($w);", "FUNCTION_WRONG_PARAM_COUNT", "GUI.ComboBox/TOO MANY PARAMS!" },
                new[] { "guidatagrid(GUICREATE(\"DATAGRID\", $w, 1), \"setheaders\", 1);", "FUNCTION_WRONG_PARAM_TYPE", "must be of type array" },
                new[] { "GUIProgressBarStyle($w, \"blocks\", \"false\");", "OBJECT_NULL", "Could not find the supplied object" },
                new[] { "guiwindow($w, \"resize\", 1);", "OBJECT_NULL", "resize is not a valid operation" },
                new[] { "guiunload(GUICREATE(\"BUTTON\", $w, \"x\"));", "OBJECT_NULL", "not a window" },
                new[] { "GUIStatus(5);", "OBJECT_NULL", "GUIStatus()" },
                new[] { "DoEvents(1);", "FUNCTION_WRONG_PARAM_COUNT", "DoEvents()" },
                new[] { "InputBoxEx(\"a\");", "FUNCTION_WRONG_PARAM_COUNT", "Requires 3 Parameters" },
                new[] { "FileOpenDialog(\"a\");", "FUNCTION_WRONG_PARAM_COUNT", "FileOpenDialog" },
                new[] { "cffolderselectdialog(\"a\");", "FUNCTION_WRONG_PARAM_COUNT", "requires 2 arguments" },
                new[] { "toolTipKill();", "FUNCTION_WRONG_PARAM_COUNT", "should be 1" },
                new[] { "guilink($w, \"tick\", '$x = 1;');", "OBJECT_NULL", "Unknown event 'TICK'" },
                new[] { "guilink($w, \"click\", '$x = 1;'); guilink($w, \"Click\", '$x = 2;');", "PARSE_FAILED", "Cannot link a block" },
                new[] { "$g = GUICREATE(\"DATAGRID\", $w, 1); guilink($g, \"celleditbegin\", '$x = 1;'); guilink($g, \"CellEditBegin\", '$x = 2;');", "PARSE_FAILED", "Cannot link a block" },
                new[] { "$g = GUICREATE(\"DATAGRID\", $w, 1); guilink($g, \"deletingdatagridrow\", '$x = 1;'); guilink($g, \"deletingdatagridrow\", '$x = 2;');", "PARSE_FAILED", "Cannot link a block" },
                new[] { "guilink(5, \"click\", '$x = 1;');", "OBJECT_NULL", "Object not the expected type" },
                new[] { "guilink($w, \"click\");", "FUNCTION_WRONG_PARAM_COUNT", "Expected 3/4 params" },
                new[] { "inputbox(\"a\", \"b\");", "FUNCTION_WRONG_PARAM_COUNT", "Expected 3 params" },
                new[] { "call(\"4381\", GUICREATE(\"LABEL\", $w, \"x\"));", "OBJECT_NULL", "43814396" },
                new[] { "GUIMsgFilter(GUICREATE(\"LABEL\", $w, \"x\"), '$x = 1;');", "OBJECT_NULL", "called on a window object" },
                new[] { "call(\"50460\", $w);", "FUNCTION_WRONG_PARAM_COUNT", "504603200" },
                new[] { "FontDialog($w);", "FUNCTION_WRONG_PARAM_COUNT", "instead it was of type 'GUIOBJECT'" },
                new[] { "call(\"67850\", 1);", "FUNCTION_WRONG_PARAM_COUNT", "678504340" },
                new[] { "ToolTip();", "FUNCTION_WRONG_PARAM_COUNT", "ToolTip(szTitle" },
            };
            foreach (string[] c in cases)
            {
                // Each case runs in a fresh script with its own $w. The trailing PRINT("after")
                // must never show, proving that an error ends the script.
                string output = ScriptRunner.Run(Win + c[0] + "\nPRINT(\"after\");\n");
                Assert.Contains("ERROR #" + c[1], output);
                Assert.Contains(c[2], output);
                Assert.DoesNotContain("after", output);
            }
        }

        /// <summary>
        /// Sends key presses to a window of the program, found by its title, as X events.
        /// </summary>
        static class X11
        {
            /// <summary>
            /// Size = 192 makes the struct as large as Xlib's XEvent union on a 64-bit platform,
            /// since XSendEvent reads a whole XEvent from this pointer.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 192)]
            struct XKeyEvent
            {
                /// <summary>
                /// Field order follows Xlib's XKeyEvent. IntPtr stands in for the C long-sized
                /// fields (serial, display, window ids, time), so offsets match on 64-bit Linux.
                /// </summary>
                public int type; public IntPtr serial; public int send_event; public IntPtr display;
                public IntPtr window, root, subwindow, time; public int x, y, x_root, y_root;
                public uint state, keycode; public int same_screen;
            }
            const string Lib = "libX11.so.6";
            [DllImport(Lib)] static extern IntPtr XOpenDisplay(IntPtr name);
            [DllImport(Lib)] static extern int XCloseDisplay(IntPtr d);
            [DllImport(Lib)] static extern IntPtr XDefaultRootWindow(IntPtr d);
            [DllImport(Lib)] static extern int XQueryTree(IntPtr d, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr children, out uint n);
            [DllImport(Lib)] static extern int XFetchName(IntPtr d, IntPtr w, out IntPtr name);
            [DllImport(Lib)] static extern int XFree(IntPtr p);
            [DllImport(Lib)] static extern IntPtr XStringToKeysym(string s);
            [DllImport(Lib)] static extern byte XKeysymToKeycode(IntPtr d, IntPtr keysym);
            [DllImport(Lib)] static extern int XSendEvent(IntPtr d, IntPtr w, bool propagate, IntPtr mask, ref XKeyEvent e);
            [DllImport(Lib)] static extern int XFlush(IntPtr d);

            /// <summary>
            /// Depth-first search from w for a window whose name equals title exactly. Returns the
            /// first match in child order, or IntPtr.Zero when none matches.
            /// </summary>
            static IntPtr Find(IntPtr d, IntPtr w, string title)
            {
                IntPtr name, root, parent, children;
                uint n;
                // XFetchName returns nonzero only when a name is set. The string is allocated by
                // Xlib, so it is freed with XFree right after comparing.
                if (XFetchName(d, w, out name) != 0 && name != IntPtr.Zero)
                {
                    bool found = Marshal.PtrToStringAnsi(name) == title;
                    XFree(name);
                    if (found) return w;
                }
                IntPtr hit = IntPtr.Zero;
                // children points to n window ids, each IntPtr.Size bytes. The loop stops at the
                // first hit, and the array is freed either way.
                if (XQueryTree(d, w, out root, out parent, out children, out n) != 0 && children != IntPtr.Zero)
                {
                    for (int i = 0; i < n && hit == IntPtr.Zero; i++)
                        hit = Find(d, Marshal.ReadIntPtr(children, i * IntPtr.Size), title);
                    XFree(children);
                }
                return hit;
            }

            public static void SendKeys(string title, params string[] keys)
            {
                // A null display name makes Xlib use the DISPLAY environment variable. Each call
                // opens its own connection, so it can run on a background task.
                IntPtr d = XOpenDisplay(IntPtr.Zero);
                try
                {
                    IntPtr w = IntPtr.Zero;
                    // Polls every 100 ms for up to 600 tries, about 60 seconds, because the script
                    // creates the window on its own schedule.
                    for (int i = 0; i < 600 && w == IntPtr.Zero; i++)
                    {
                        Thread.Sleep(100);
                        w = Find(d, XDefaultRootWindow(d), title);
                    }
                    // Waits half a second after the window is found before sending the first key.
                    Thread.Sleep(500);
                    foreach (string key in keys)
                    {
                        // X event types 2 and 3 are KeyPress and KeyRelease, so each key is
                        // pressed and then released.
                        foreach (int type in new[] { 2, 3 })
                        {
                            XKeyEvent e = new XKeyEvent { type = type, send_event = 1, display = d, window = w, root = XDefaultRootWindow(d), same_screen = 1 };
                            // Key names such as h, Return and Escape are keysym names, mapped to a
                            // keycode of the current keyboard map.
                            e.keycode = XKeysymToKeycode(d, XStringToKeysym(key));
                            // Mask 3 combines KeyPressMask and KeyReleaseMask.
                            XSendEvent(d, w, true, (IntPtr)3, ref e);
                        }
                        // Flushes so the events leave the client buffer now, then pauses 100 ms
                        // before the next key.
                        XFlush(d);
                        Thread.Sleep(100);
                    }
                }
                finally
                {
                    // Closed in finally so the connection is released even when finding or sending
                    // throws.
                    XCloseDisplay(d);
                }
            }
        }
    }
}
