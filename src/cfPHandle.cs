/*
 * Implements interpreter built-in functions. Each one checks its argument count, reads arguments
 * through CM.GetSV against paramStack, and writes its result into RS.sv as a long or a double.
 * Failures are mostly turned into a 0 result; the socket function also raises an interpreter
 * error. The key-state function walks a list of keys and returns 1 only if every one is held. For
 * string arguments it reads a notation of modifier symbols, braced key names from cfSendKeys'
 * tables and plain characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Sputnik {
    public sealed class cfPHandle : COREFunction {
        public cfPHandle() {}

        public override string Name {
            get { return "PHandle"; }
        }

        /// <summary>
        /// Takes no arguments and returns the current process handle widened to a long. If reading
        /// the handle throws, the result is 0.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 0) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() takes no parameters"));
                return;
            }
            try {
                SputnikValue s = RS.sv;
                IntPtr handle = Process.GetCurrentProcess().Handle;
                CM.SetSVlong(s, handle.ToInt64());
            } catch(Exception) {
                CM.SetSVlong(RS.sv, 0);
            }
        }
    }

    public sealed class cfIsPathRooted : COREFunction {
        public cfIsPathRooted() {}

        public override string Name {
            get { return "IsPathRooted"; }
        }

        /// <summary>
        /// Returns 1 when the argument, converted to a string, is a rooted path and 0 otherwise. An
        /// exception from Path.IsPathRooted is caught and also yields 0, so bad input reads the
        /// same as a relative path.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 1 parameter"));
                return;
            }

            string path = CM.ConvertSVToString(CM.GetSV(Params[0], paramStack));
            try {
                if (Path.IsPathRooted(path)) {
                    CM.SetSVlong(RS.sv, 1);
                } else {
                    CM.SetSVlong(RS.sv, 0);
                }
            } catch (Exception) {
                CM.SetSVlong(RS.sv, 0);
            }

        }
    }

    public sealed class cfSocketAvailable : COREFunction {
        public cfSocketAvailable() {}

        public override string Name {
            get { return "SocketAvailable"; }
        }

        /// <summary>
        /// Returns the number of bytes the socket's Available property reports. The result is
        /// written as 0 before every error is raised, so it is defined even after a failure.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 1 parameter"));
                return;
            }
            SputnikValue sv = CM.GetSV(Params[0], paramStack);

            // Two checks guard the cast: the value must be an OBJECT, and that object must be of
            // the SOCKET kind. Either failing falls to the same OBJECT_NULL error.
            if (CM.GetSVlangType(sv) == SVType.OBJECT) {
                if (CM.ObjTypesvobj(CM.GetSVobj(sv)) == SVObjType.SOCKET) {
                    SputnikSocket s = CM.ObjGetsvsocket(CM.GetSVobj(sv));
                    try {
                        CM.SetSVlong(RS.sv, s.socket.Available);
                    } catch (System.ArgumentNullException ane) {
                        CM.SetSVlong(RS.sv, 0);
                        mystack.Error(STACKErrors.THROW, string.Concat(this.Name, "() socket is null: ", ane.Message));
                    } catch (System.Net.Sockets.SocketException se) {
                        CM.SetSVlong(RS.sv, 0);
                        mystack.Error(STACKErrors.THROW, string.Concat(this.Name, "() socket error: ", se.Message));
                    } catch (Exception e) {
                        CM.SetSVlong(RS.sv, 0);
                        mystack.Error(STACKErrors.THROW, string.Concat(this.Name, "() error: ", e.Message));
                    }
                } else {
                    CM.SetSVlong(RS.sv, 0);
                    mystack.Error(STACKErrors.OBJECT_NULL, string.Concat(this.Name, "() parameter is not a socket object"));
                }
            } else {
                CM.SetSVlong(RS.sv, 0);
                mystack.Error(STACKErrors.OBJECT_NULL, string.Concat(this.Name, "() parameter is not a socket object"));
            }

        }
    }

    public sealed class cfMouseUp : COREFunction {
        public cfMouseUp() {}

        public override string Name {
            get { return "MouseUp"; }
        }

        /// <summary>
        /// Returns 0 when the argument converts to the long 0 and 1 for any other value, for
        /// example 5 gives 1. The test runs while WinFuncs.mouseLock is held.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 1 parameter"));
                return;
            }
            lock (WinFuncs.mouseLock) {
                if (CM.ConvertSVToLong(CM.GetSV(Params[0], paramStack)) == 0) {
                    CM.SetSVlong(RS.sv, 0);
                } else {
                    CM.SetSVlong(RS.sv, 1);
                }
            }
        }
    }

    public sealed class cfMin : COREFunction {
        public cfMin() {}

        public override string Name {
            get { return "Min"; }
        }

        /// <summary>
        /// Returns the smaller of the two arguments as a double. If either conversion throws, the
        /// empty catch leaves dbl at 0, so a failed conversion reads as 0. Math.Min returns NaN if
        /// either value is NaN.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 2) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 2 parameters"));
                return;
            }
            double dbl = 0;
            try {
                dbl = Math.Min(CM.ConvertSVToDouble(CM.GetSV(Params[0], paramStack)), CM.ConvertSVToDouble(CM.GetSV(Params[1], paramStack)));
            } catch {}
            CM.SetSVdouble(RS.sv, dbl);
        }
    }

    public sealed class cfMath : COREFunction {
        public cfMath() {}

        public override string Name {
            get { return "Math"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 1 parameter"));
                return;
            }
            string s = CM.ConvertSVToString(CM.GetSV(Params[0], paramStack));

            // Result is cleared before evaluation so that a value from an earlier call does not
            // carry over if Evaluate leaves Result untouched. The interpreter's single mathParser
            // is shared by all calls.
            mystack.myInterp.mathParser.Result = 0;
            bool success = mystack.myInterp.mathParser.Evaluate(s, mystack);

            // The result is written whatever Evaluate returned, so a failed expression still
            // produces a number, which is 0 if Result was not set.
            CM.SetSVdouble(RS.sv, mystack.myInterp.mathParser.Result);
        }
    }

    public sealed class cfAbs : COREFunction {
        public cfAbs() {}

        public override string Name {
            get { return "Abs"; }
        }

        /// <summary>
        /// Returns the absolute value of the argument as a double. If conversion throws, the result
        /// is 0.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires exactly 1 parameter"));
                return;
            }
            double dbl = 0;
            try {
                dbl = Math.Abs(CM.ConvertSVToDouble(CM.GetSV(Params[0], paramStack)));
            } catch {}
            CM.SetSVdouble(RS.sv, dbl);
        }
    }

    public sealed class cfRealGetKeyState : COREFunction {
        public cfRealGetKeyState() {}

        public override string Name {
            get { return "GetAsyncKeyState"; }
        }

        /// <summary>
        /// Returns 1 only if every argument names a key that is currently down. Checking stops at
        /// the first key found up, so later arguments are then not examined.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count < 1) {
                mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, "() requires at least 1 parameter"));
                return;
            }
            bool keysdown = true;
            foreach(Computable c in Params) {
                SputnikValue sv = CM.GetSV(c, paramStack);
                // String arguments go through the key notation parser. Any other type is converted
                // to an unsigned virtual-key code, so 0x10 tests Shift.
                if (CM.GetSVlangType(sv) == SVType.STRING) {
                    string szKey = CM.ConvertSVToString(sv);
                    if (this.IsKeyStringDown(szKey)) {
                        continue;
                    } else {
                        keysdown = false;
                        break;
                    }
                } else {
                    uint vk = CM.ConvertSVToULong(sv);
                    if (this.IsKeyDown(vk)) {
                        continue;
                    } else {
                        keysdown = false;
                        break;
                    }
                }
            }
            CM.SetSVlong(RS.sv, keysdown ? 1 : 0);
        }

        /// <summary>
        /// The key counts as down if the GetKeyState result, widened to long and masked with
        /// 0x80000000, is nonzero. Otherwise it falls back to bit 0x8000 of GetAsyncKeyState, which
        /// is set while the key is physically held.
        /// </summary>
        public bool IsKeyDown(uint vk) {
            if ((NativeMethods.GetKeyState((int)vk) & 0x80000000L) <= 0) {
                return((NativeMethods.GetAsyncKeyState((int)vk) & 0x8000) > 0);
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first key in the string that is up. An empty string checks nothing
        /// and returns true. For example "^{name}" requires both Control and the key named in
        /// braces.
        /// </summary>
        public bool IsKeyStringDown(string vkStr) {
            int x = 0;
            string tmp = "";
            for (int i = 0; i < vkStr.Length;) {
                char c = vkStr[i++];
                switch (c) {
                    // The symbols + ^ ! # stand for Shift, Control, Alt (VK.MENU) and the left
                    // Windows key. Each one must be down on its own; they do not modify the
                    // character that follows.
                    case '+':
                        if (!IsKeyDown((uint)VK.SHIFT) ) { return false; }
                        continue;
                    case '^':
                        if (!IsKeyDown((uint)VK.CONTROL)) { return false; }
                        continue;
                    case '!':
                        if (!IsKeyDown((uint)VK.MENU)) { return false; }
                        continue;
                    case '#':
                        if (!IsKeyDown((uint)VK.LWIN)) { return false; }
                        continue;
                    case '{':
                        // x keeps the index just past the '{' so parsing can resume there if the
                        // braced form is rejected.
                        x = i;
                        if (cfSendKeys.GetEndOffset('}', vkStr, out tmp, ref i) > 0) {
                            // When GetEndOffset returns a positive value, parsing rewinds to just
                            // after the brace. The brace character's code is then tested as a key
                            // and the following characters are read normally.
                            i = x;
                            if (!IsKeyDown((uint)('{')) ) { return false; }
                            continue;
                        }
                        // The braced name is lowercased and matched exactly against g_szKeyTable.
                        // y tracks the position so that g_nKeyCodes[y] supplies the matching code,
                        // which relies on the two tables being parallel.
                        tmp = tmp.ToLower();
                        int y = 0;
                        bool found = false;
                        foreach(string s in cfSendKeys.g_szKeyTable) {
                            if (string.Equals(tmp, s)) {
                                found = true;
                                if (!IsKeyDown(cfSendKeys.g_nKeyCodes[y])) {
                                    return false;
                                } else {
                                    break;
                                }
                            }
                            y++;
                        }
                        if (found) { continue; }
                        // A braced name that is not in the table makes the whole string count as
                        // not down.
                        return false;
                    default:
                        // Any other character's code is used directly as a virtual-key code.
                        // Uppercase letters and digits match their Windows key codes; for example
                        // 'A' is 65.
                        if (!IsKeyDown((uint)((int)c))) { return false; }
                        continue;
                }
            }
            return true;
        }
    }
}
