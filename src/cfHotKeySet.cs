/*
 * Implements HotKeySet, which binds a named key combination to script code or removes that
 * binding. The whole call runs under a static lock. On first use it creates the shared
 * Program.hotKeyHandler and adds it as an application message filter, and later calls reuse it. To
 * bind, it parses the second argument as script source, converts the key name to a key code and
 * modifier flags, and registers the hotkey. It then stores a HotkeyObj under the key name, holding
 * the parsed declarations, a new stack and the optional third argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfHotKeySet : COREFunction
    {
        public override string Name { get { return "HotKeySet"; } }
        /// <summary>
        /// These modifier values match the Win32 MOD_ALT, MOD_CONTROL, MOD_SHIFT and MOD_WIN
        /// constants and are ORed together into keyCODEMOD, while WM_HOTKEY matches the Win32
        /// hotkey message id.
        /// </summary>
        public static uint MOD_ALT = 0x1;
        public static uint MOD_CONTROL = 0x2;
        public static uint MOD_SHIFT = 0x4;
        public static uint MOD_WIN = 0x8;
        public static uint WM_HOTKEY = 0x0312;
        public static readonly object myLock = new object(); // Syncronized Block

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            lock (myLock)
            {
                if ((Params.Count() != 1) && (Params.Count() != 2) && (Params.Count() != 3))
                {
                    mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "Requires 1-3 parameters: HotKeyName, [Suspend/Continue], [Sub-Call-Parameters]");
                    return;
                }

                if (Program.hotKeyHandler == null)
                {
                    // The handler is created with the first caller's stack and the main GUI window
                    // handle.
                    Program.hotKeyHandler = new Hotkey(mystack, Program.mainGUIHandle);
                    Application.AddMessageFilter(Program.hotKeyHandler);
                }

                string hotkeyText = U.getStr(U.asObjRef(Params[0], paramStack));
                string hotCall = "";
                if (Params.Count() >= 2)
                {
                    hotCall = U.getStr(U.asObjRef(Params[1], paramStack));
                }

                // A missing or empty second argument removes the binding for this key name instead
                // of adding one.
                if (hotCall == "")
                {
                    Program.hotKeyHandler.RemoveHotkey(hotkeyText);
                }
                else
                {
                    List<string> retList = new List<string>();
                    retList.Add(U.getStr(U.asObjRef(Params[1], paramStack)));

                    // The call text is parsed under an empty name, and a null result means it is
                    // not valid script, which sets PARSE_FAILED.
                    Start fStart = (Start)Parser.Instance.Parse("", retList);
                    if (fStart == null)
                    {
                        mystack.SetError(STACKErrors.PARSE_FAILED, this.Name + "Given call is not valid.");
                        return;
                    }

                    uint keyCODE = 0;
                    bool Shift = false;
                    bool Control = false;
                    bool Alt = false;
                    bool Win = false;
                    Program.hotKeyName2KeyCode(hotkeyText, out keyCODE, out Shift, out Control, out Alt, out Win);

                    // For example, Shift and Control both set give 0x4 | 0x2 = 0x6.
                    uint keyCODEMOD = 0;
                    if (Shift) keyCODEMOD |= MOD_SHIFT;
                    if (Control) keyCODEMOD |= MOD_CONTROL;
                    if (Alt) keyCODEMOD |= MOD_ALT;
                    if (Win) keyCODEMOD |= MOD_WIN;

                    int ID_Hotkey = Program.hotKeyHandler.RegisterHotkey((Keys)keyCODE, keyCODEMOD);
                    // Only a positive ID counts as success; otherwise nothing is stored and no
                    // error is set.
                    if (ID_Hotkey > 0)
                    {
                        HotkeyObj cb = new HotkeyObj();
                        cb.decls = fStart.decls.declList;
                        cb.ID = ID_Hotkey;
                        cb.text = hotkeyText;
                        cb.lastMS = 0;
                        // Each hotkey gets its own new STACK built on the caller's interpreter,
                        // separate from the caller's stack.
                        cb.myStack = new STACK(mystack.myInterp, true);
                        cb.ReturnState = new ReturnStruct();
                        cb.ReturnState.flag = ReturnFlag.NONE;
                        cb.ReturnState.label = "";
                        cb.ReturnState.sv = U.newSV("");
                        cb.DisposeME = false;
                        // The optional third argument is kept in paramSV, or null when it is not
                        // given.
                        cb.paramSV = Params.Count() >= 3 ? U.asObjRef(Params[2], paramStack) : null;

                        Program.hotKeyHandler.AddHotkey(hotkeyText, cb);
                    }

                }
            }
        }
    }
}
