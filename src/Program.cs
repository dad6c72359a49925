/*
 * Program's entry point loads an unmanaged library and binds one of its exported functions,
 * creates a hidden main window, and sets up key sending, logging, profiling, built-ins and error
 * texts. It then builds an argument list from the default arguments plus either the lines of a
 * script file, a direct script text or a usage text, parses that list and runs the result through
 * the interpreter before ending the process. Hotkey keeps a lock-guarded table of HotkeyObj
 * entries keyed by ID. As a message filter, it runs an entry's declarations on that entry's stack
 * when a WM_HOTKEY message arrives for its window. hotKeyName2KeyCode turns hotkey text into a key
 * code and modifier flags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Concurrent;
using System.Reflection;
using System.Transactions;

using System.Data.SqlClient;


namespace Sputnik
{
    internal sealed class Program
    {
        public static bool COMPILED = false;
        public static bool ConsoleVisible = true;
        public static Hotkey hotKeyHandler = null;
        public static bool GuiEnabled = false;
        public static MainGUI mainGUI;
        /// <summary>
        /// Read-only alias of mainGUI, which Main assigns at startup.
        /// </summary>
        public static MainGUI form { get { return mainGUI; } }
        /// <summary>
        /// Main reads this from mainGUI.Handle, which makes WinForms create the native window even
        /// though the form stays hidden.
        /// </summary>
        public static IntPtr mainGUIHandle;

        public static bool isInDesignMode
        {
            get
            {
                // True when the application's base directory path contains "Microsoft Visual
                // Studio"; Main then reads install.conf instead of printing the usage text.
                return AppDomain.CurrentDomain.BaseDirectory.Contains("Microsoft Visual Studio");
            }
        }

        public static void TerminateNow(int iCode)
        {
            // theDLL must already be set, as Main does at startup, because Dispose is called on it
            // directly before the process ends.
            cfDLLCall.theDLL.Dispose();
            Environment.Exit(0);
        }
        /// <summary>
        /// Removes the control at the given index of the window's controls and disposes it.
        /// </summary>
        public static void KillControl(SPKWindow win, int id)
        {
            Control ctrl = win.Controls[id];
            win.Controls.Remove(ctrl);
            // The control is taken out of the collection first, so the window no longer holds a
            // disposed control.
            ctrl.Dispose();
        }
        public static bool InvokeStringMethod2(string typeName, string methodName, string stringParam)
        {
            // Type.GetType returns null for a name it cannot resolve, so InvokeMember then throws;
            // the method must be public and static, take one string and return a bool, or the
            // invoke or the cast throws.
            Type magicType = Type.GetType(typeName);
            bool returnVal = (bool)magicType.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { stringParam });
            return returnVal;
        }

        #region "MAIN"
        [STAThread]
        static void Main(string[] args)
        {
            // The library is loaded and the function bound only while DLLCall is still null, so a
            // second pass does not load it again.
            if (cfDLLCall.DLLCall == null)
            {
                cfDLLCall.theDLL = new UnmanagedLibrary("SQL_DLL.dll");
                cfDLLCall.DLLCall = cfDLLCall.theDLL.GetUnmanagedFunction<cfDLLCall.DLLCallDelegate>("CALL_SQL_DLL");
            }

            mainGUI = new MainGUI();
            mainGUI.Visible = false;
            // Reading Handle here forces the window to be created while it stays invisible.
            mainGUIHandle = mainGUI.Handle;

            // The bInitalized flag keeps Initialize from running twice.
            if (!cfSendKeys.bInitalized)
                cfSendKeys.Initialize();

            Logger.Setup();
            Profiling.Setup();

            // The built-in functions and the error texts are registered once, before the first
            // parse, because calls are bound to built-ins while a script is parsed.
            COREFunction.InitAll();
            ERRORS.InitAll();

            Parser parser = new Parser();
            string script = "";
            List<string> args2 = new List<string>();

            // Default arguments come first, so lines from a script file or install.conf follow
            // them; each gets a trailing newline.
            foreach (string arg in Configuration.defaultArgs)
                args2.Add(arg + "\n");

            //arguments
            if (args.Length == 0)
            {
                if (isInDesignMode)
                {
                    //read install.conf for default run file
                    script = "Application_Files\\install.conf";
                    // The relative path resolves against the current working directory.
                    StreamReader loadsr = System.IO.File.OpenText(script);

                    string l;
                    while ((l = loadsr.ReadLine()) != null)
                        args2.Add(l + "\n");

                    loadsr.Close();
                }
                else
                {
                    // With no arguments outside the designer, the usage lines (without trailing
                    // newlines) are printed and the process ends.
                    args2.Add("Usage: Sputnik [inputFile].sis");
                    args2.Add(" ");
                    args2.Add("--help");
                    args2.Add("Execute configuration file or input file name via .sis extention.");
                    args2.Add("--install");
                    args2.Add("Install Sputnik daemon to auto run after boot.");
                    args2.Add("--log");
                    args2.Add("Display log output window showing only newly written lines. Useful when running background services noting the log file.");
                    args2.Add("--version");
                    args2.Add("Prints the version of this interperator.");
                    foreach (string line in args2)
                        parser.WriteLine(line);
                    Program.TerminateNow(0);
                }
            }
            else if (args.Length == 1)
            {
                //if single argument, look for file
                script = args[0];
                bool fileExists = false;

                //search for file name as given
                if (File.Exists(script))
                    fileExists = true;

                //search for file name in each configured script path
                string[] scriptPaths = Configuration.configPaths.Split(';');
                // Each configured prefix is joined directly to the name with no separator added;
                // for example, "C:\\Tools\\" + "a.sis" gives "C:\\Tools\\a.sis", and the
                // Application_Files and Scripts subfolders are tried in that order.
                foreach (string s in scriptPaths)
                {
                    if (File.Exists(s + script))
                    {
                        script = s + script;
                        fileExists = true;
                    }
                    else if (File.Exists(s + "Application_Files\\" + script))
                    {
                        script = s + "Application_Files\\" + script;
                        fileExists = true;
                    }
                    else if (File.Exists(s + "Scripts\\" + script))
                    {
                        script = s + "Scripts\\" + script;
                        fileExists = true;
                    }
                }

                // A found file has each of its lines appended with a newline, and script keeps the
                // path that was found.
                if (fileExists)
                {
                    StreamReader sr = System.IO.File.OpenText(script);
                    string line;
                    while ((line = sr.ReadLine()) != null)
                        args2.Add(line + "\n");
                    sr.Close();
                }
                else
                {
                    //still no success, must be a direct script
                    args2.Add(script);
                    // When no file matches, the argument itself is treated as script text and the
                    // file name passed to Parse is empty.
                    script = "";
                }
            }
            else if (args.Length > 1) //either bad or trying direct execute
            {
                // Two or more arguments are rejected and the process ends.
                parser.WriteLine("Unknown command.");
                Program.TerminateNow(0);
            }

            parser.Parse(script, args2);
            Start stack = parser.Parse(script, args2);
            // A null result from Parse means nothing could be built to run, and an error is
            // reported instead.
            if (stack != null)
            {
                Interperator interp = new Interperator();
                interp.DoScript(true, stack, null);
            }
            else
                parser.Error("Unable to instantiate a configuration state.");

            // The process ends once the script has finished running.
            Program.TerminateNow(0);
        }
        #endregion

        /// <summary>
        /// Splits a hotkey text into its key and modifiers: leading '+' (Shift), '^' (Control),
        /// '!' (Alt) and '#' (Win), then one character or a key name between braces ("^{f1}").
        /// An unknown key name gives the code 0.
        /// </summary>
        public static void hotKeyName2KeyCode(string text, out uint keyCode, out bool shift, out bool control, out bool alt, out bool win)
        {
            // Every output is cleared first, so empty text or text with only modifiers gives key
            // code 0 with the flags found.
            shift = control = alt = win = false;
            keyCode = 0;
            int i = 0;
            // Only the four prefix characters pass the IndexOf test, so the default case handles
            // '#'.
            for (; i < text.Length && "+^!#".IndexOf(text[i]) >= 0; i++)
            {
                switch (text[i])
                {
                    case '+': shift = true; break;
                    case '^': control = true; break;
                    case '!': alt = true; break;
                    default: win = true; break;
                }
            }
            string tmp;
            // start points just past the opening brace; for "^{F1}" the loop stops at i = 1 with
            // control set, so start is 2.
            int start = i + 1;
            // The brace branch is used only when GetEndOffset returns 0; tmp then holds the text
            // looked up in the key table.
            if (i < text.Length && text[i] == '{' && cfSendKeys.GetEndOffset('}', text, out tmp, ref start) == 0)
            {
                // The lowercased name is searched in g_szKeyTable, and the same index is read from
                // g_nKeyCodes, so the two arrays must stay in the same order.
                int index = Array.IndexOf(cfSendKeys.g_szKeyTable, tmp.ToLower());
                if (index >= 0)
                    keyCode = cfSendKeys.g_nKeyCodes[index];
            }
            else if (i < text.Length)
                keyCode = char.ToUpper(text[i]);
        }
    };

    /// <summary>
    /// Holds one hotkey's script state: the declarations to run, the stack they run on, their
    /// return state and an optional parameter value.
    /// </summary>
    public sealed class HotkeyObj
    {
        public int ID;
        /// <summary>
        /// PreFilterMessage holds this lock while it runs the declarations, and Dispose takes it as
        /// well, so a run and a disposal never overlap.
        /// </summary>
        public readonly object myLock = new object();
        public List<Computable> decls;
        public string text;
        public long lastMS;
        public STACK myStack;
        public ReturnStruct ReturnState;
        /// <summary>
        /// When set, PreFilterMessage disposes the entry right after its next run.
        /// </summary>
        public bool DisposeME = false;
        public SputnikValue paramSV;

        public void initDispose()
        {
            this.DisposeME = true;
        }
        /// <summary>
        /// myStack, decls and ReturnState.sv must be non-null here, so a second call throws when
        /// myStack is cast and disposed.
        /// </summary>
        public void Dispose()
        {
            lock (myLock)
            {
                ((IDisposable)myStack).Dispose();
                myStack = null;

                decls.Clear();
                decls = null;

                ReturnState.sv.Clear();
                ((IDisposable)ReturnState.sv).Dispose();
                ReturnState.sv = null;

                if (paramSV != null)
                {
                    paramSV.Clear();
                    ((IDisposable)paramSV).Dispose();
                    paramSV = null;
                }
            }
        }
    };

    /// <summary>
    /// As an IMessageFilter, it sees window messages before they are dispatched and runs the
    /// matching hotkey script.
    /// </summary>
    public sealed class Hotkey : IMessageFilter
    {
        public IntPtr WindowHandle;
        public const int WM_HOTKEY = 0x0312;
        public readonly object myLock = new object();

        /// <summary>
        /// These values are the fsModifiers bits for RegisterHotKey and are combined with OR; for
        /// example, MOD_CONTROL | MOD_ALT is 3.
        /// </summary>
        public enum KeyFlags
        {
            MOD_ALT = 0x1,
            MOD_CONTROL = 0x2,
            MOD_SHIFT = 0x4,
            MOD_WIN = 0x8
        }

        public static int HotKeyDelay = 15; //in miliseconds
        /// <summary>
        /// Keyed by HotkeyObj.ID, which PreFilterMessage compares with the WParam of WM_HOTKEY.
        /// </summary>
        public Dictionary<long, HotkeyObj> HKeys;

        [DllImport("kernel32.dll")]
        public static extern uint GlobalAddAtom(String lpString);
        [DllImport("kernel32.dll")]
        public static extern uint GlobalDeleteAtom(uint nAtom);
        [DllImport("user32.dll")]
        public static extern uint RegisterHotKey(IntPtr hWnd, uint id, uint fsModifiers, uint vk);
        [DllImport("user32.dll")]
        public static extern uint UnregisterHotKey(IntPtr hWnd, uint id);

        public Hotkey(STACK mystack, IntPtr hWnd)
        {
            lock (myLock)
            {
                this.WindowHandle = hWnd;
                HKeys = new Dictionary<long, HotkeyObj>();
            }
        }

        #region "HOTKEYS"

        public int RegisterHotkey(Keys Key, uint keyflags)
        {
            // A new GUID string gives each registration its own global atom, and that atom is used
            // as the hotkey id; the result of RegisterHotKey is not checked.
            uint hkID = GlobalAddAtom(Guid.NewGuid().ToString());
            RegisterHotKey(this.WindowHandle, hkID, keyflags, (uint)Key);
            return (int)hkID;
        }

        /// <summary>
        /// The return codes of both API calls are ignored, so this returns true unless a call
        /// throws.
        /// </summary>
        bool UnregisterHotkey(uint key)
        {
            try
            {
                UnregisterHotKey(this.WindowHandle, key);
                uint id = GlobalDeleteAtom(key);
                return true;
            }
            catch { return false; }
        }

        #endregion

        public void RemoveHotkey(string KeyStr)
        {
            lock (myLock)
            {
                long id = 0;
                // The search is linear on the hotkey text, and the first match wins.
                foreach (KeyValuePair<long, HotkeyObj> entry in HKeys)
                {
                    if (entry.Value.text == KeyStr)
                    {
                        id = entry.Value.ID;
                        break;
                    }
                }

                // An ID of 0 is taken to mean no match, so an entry whose ID is 0 cannot be
                // removed this way.
                if (id != 0)
                {
                    HKeys[id].DisposeME = true;
                    HKeys.Remove(id);
                    UnregisterHotkey((uint)id);
                }
            }
        }

        public void AddHotkey(string KeyStr, HotkeyObj hKey)
        {
            lock (myLock)
            {
                // An entry with the same ID is flagged for disposal and replaced by the new one.
                if (HKeys.ContainsKey(hKey.ID))
                {
                    HKeys[hKey.ID].DisposeME = true;
                    HKeys[hKey.ID] = hKey;
                }
                else
                    HKeys.Add(hKey.ID, hKey);
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            // The table lock is held for the whole run of a hotkey script, so AddHotkey and
            // RemoveHotkey wait until it finishes.
            lock (myLock)
            {
                if (m.HWnd == WindowHandle)
                {
                    if (m.Msg == WM_HOTKEY)
                    {
                        IntPtr ptr = m.WParam;
                        long id = ptr.ToInt64();
                        if (HKeys.ContainsKey(id))
                        {
                            HotkeyObj myKey;
                            myKey = HKeys[id];
                            if (myKey.ID == id)
                            {
                                lock (myKey.myLock)
                                {
                                    try
                                    {
                                        // The parameter is assigned to $HotkeyParam on the entry's
                                        // stack before its declarations run.
                                        if (myKey.paramSV != null)
                                            Primitive.InterpretInto("$HotkeyParam", myKey.paramSV, SymEQType.EQ, myKey.myStack);

                                        // Exceptions from the run are swallowed by the empty
                                        // catch, so a failing script does not stop message
                                        // handling.
                                        myKey.myStack.ExecuteDECLS(ref myKey.ReturnState, myKey.decls);
                                        if (myKey.myStack.bExceptionTriggered)
                                            myKey.myStack.myInterp.Exception(myKey.myStack);
                                    }
                                    catch { }

                                    // Disposal happens after the run and still under the entry's
                                    // lock.
                                    if (myKey.DisposeME)
                                        myKey.Dispose();
                                }
                            }
                        }
                    }
                }
                // Returning false lets the message continue to normal dispatch.
                return false; // false to not skip message
            }

        }
    };
}
