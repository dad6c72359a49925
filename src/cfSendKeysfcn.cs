/*
 * Implements script-callable core functions plus a Windows Forms message filter that runs script
 * code. Each cf class is a COREFunction that reports its script name through Name. Its Call method
 * first checks the parameter count, raising FUNCTION_WRONG_PARAM_COUNT and returning early on a
 * mismatch. Otherwise it computes its parameters against paramStack and writes its result into
 * RS.sv. MsgFilter runs a list of script declarations for every message sent to one window,
 * exposing the message fields as script variables, and unhooks itself once the declarations leave
 * a positive result. WinGetCaretPos holds cfSendKeys.myLock while it reads the caret.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace Sputnik
{	
    /// <summary>
    /// Observes a thread's message loop for one window handle and runs script declarations on each
    /// matching message, without ever consuming the message.
    /// </summary>
    public sealed class MsgFilter : IMessageFilter
    {
        /// <summary>
        /// Only messages whose HWnd equals this handle are handled; all others pass by untouched.
        /// </summary>
        public IntPtr hWnd;
        /// <summary>
        /// Declarations run once per matching message; they are freed and set to null on Dispose.
        /// </summary>
        public List<Computable> decls;
        /// <summary>
        /// Private stack, so the variables assigned per message live apart from the stack passed to
        /// the constructor.
        /// </summary>
        public STACK myStack;
        /// <summary>
        /// Reused across messages; its sv carries the value the declarations leave and decides
        /// whether to unhook.
        /// </summary>
        public ReturnStruct myRS;
        public bool bDisposed;
        
        /// <summary>
        /// Taken by the constructor and by PreFilterMessage, so message handling and disposal from
        /// inside it never overlap.
        /// </summary>
        public readonly Object myLock = new Object();

        public MsgFilter( STACK mystack, IntPtr hWnd, List<Computable> decls )
        {
            lock (myLock)
            {
                this.hWnd = hWnd;
                this.decls = decls;
                // Builds a new STACK on the same interpreter as the passed stack instead of
                // sharing that stack.
                myStack = new STACK(mystack.myInterp, true);
                myRS = new ReturnStruct();
                // Sets every field so the first ExecuteDECLS call starts from a blank return with
                // an empty-string value.
                myRS.flag = ReturnFlag.NONE; myRS.label = ""; myRS.myThread = ""; myRS.sv = new SputnikValue(""); 
                bDisposed = false;
            }
        }

        /// <summary>
        /// Idempotent through bDisposed: a second call frees nothing. It takes no lock itself, but
        /// when reached from PreFilterMessage it runs under myLock. After it, PreFilterMessage
        /// ignores every message.
        /// </summary>
        public void Dispose()
        {
            if (!bDisposed)
            {
                bDisposed = true;
                myRS.sv.ReInit();
                myRS.sv.Dispose();
                myStack.Dispose();
                foreach (Computable c in decls) c.FreeMEM();
                decls = null;
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            lock (myLock)
            {
                if (!bDisposed && m.HWnd == hWnd)
                {
                    // Clears the previous result so a positive value left by an earlier message
                    // cannot unhook the filter by itself.
                    SputnikValue.setSV(myRS.sv, "");
                    myStack.Assign(
                        "keyDataUP", 
                        new SputnikValue(m.WParam.ToInt64()), 
                        SymEQType.EQ );
                    myStack.Assign(
                        "lParamUP", 
                        new SputnikValue(m.LParam.ToInt64()), 
                        SymEQType.EQ );
                    // flagsUP receives the same LParam value as lParamUP.
                    myStack.Assign(
                        "flagsUP", 
                        new SputnikValue(m.LParam.ToInt64()), 
                        SymEQType.EQ );
                    // The message id, which lets the declarations tell one kind of message from
                    // another.
                    myStack.Assign(
                        "TypeKeyUP", 
                        new SputnikValue((Int64)m.Msg), 
                        SymEQType.EQ );
                    myStack.ExecuteDECLS(ref myRS, decls);
                    // A result that converts to an integer above zero, such as 1, unhooks the
                    // filter; any other result keeps it installed for the next message.
                    if (SputnikValue.SvToInt(myRS.sv) > 0)
                    {
                        // Unhook after done.
                        Dispose();
                        Application.RemoveMessageFilter(this);
                    }                    
                }
                // Always false, so every message still reaches its normal handler and the filter
                // only observes.
                return false;
            }
        }
    }


    public sealed class cfWinGetCaretPos : COREFunction
    {
        public cfWinGetCaretPos() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "WinGetCaretPos";
            }
        }

        /// <summary>
        /// Returns an array of [x, y], or an empty array when the caret position cannot be read.
        /// </summary>
        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            if (Params.Count != 0)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 0 parameters.");
                return;

            }
            RS.sv.ReInit();

            // The array is cleared up front, so a failed caret read leaves RS.sv as an empty array
            // rather than stale values.
            RS.sv.SetValueArray(); SVList resultList = RS.sv.GetArray();
            resultList.Clear();

                WinFuncs.POINT lpPoint;
                WinFuncs.POINT ptFold;
                IntPtr clientHwnd;
                object o;

                // Held for the whole read, so other holders of cfSendKeys.myLock cannot run
                // between the attach and the detach.
                Monitor.Enter(o = cfSendKeys.myLock); try{

                    lpPoint = new WinFuncs.POINT();
                    ptFold = new WinFuncs.POINT();

                    clientHwnd = WinFuncs.GetClientHwnd();
                    // The attach is paired with the detach further down, so GetCaretPos runs
                    // between them.
                    NativeMethods.AttachThreadInput(clientHwnd, true);

                    if (NativeMethods.GetCaretPos(out lpPoint))
                    {
                        // GetCaretPos gives client-relative coordinates; these become screen
                        // coordinates before the offset is taken.
                        bool c = NativeMethods.ClientToScreen(clientHwnd, ref lpPoint);
                        // Only X and Y of the rectangle read for CoordCaretMode are used, as the
                        // origin the caret is measured from. For example, a caret at screen
                        // (500,300) with origin (100,50) yields (400,250).
                        NativeMethods.GetWindowRect(WinFuncs.CoordCaretMode, out ptFold);                       
                        lpPoint.X = lpPoint.X - ptFold.X;
                        lpPoint.Y = lpPoint.Y - ptFold.Y;

                        resultList.Push(new SputnikValue((Int64)lpPoint.X) );
                        resultList.Push(new SputnikValue((Int64)lpPoint.Y) );

                    }

                    // Runs whether or not the caret was found, so the input attached above is
                    // always released.
                    NativeMethods.AttachThreadInput(clientHwnd, false);

                } finally { Monitor.Exit(o); }
        }
    }

    /// <summary>
    /// Returns 1 only when the argument is an object of type CLIENT that holds the client
    /// ssconnect made. Any other value, including a non-object, returns 0 and raises no error.
    /// </summary>
    public sealed class cfIsVarClientSocket : COREFunction
    {
        public cfIsVarClientSocket() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "IsVarClientSocket";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not exactly 1 parm, throw error.

            if (Params.Count != 1)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 1 parameter.");
                return;
            }

            #endregion

            // The three nested checks must all pass; failing any one of them falls through to the
            // 0 result below.
            SputnikValue result = Params[0].Compute(paramStack);
            if (result.type == SVType.OBJECT)
            {
                if (result.o.type == SVObjType.CLIENT)
                {
                    if (result.o.obj is SputnikClient)
                    {
                        SputnikValue.setSV(RS.sv, 1L);
                        return;
                    }
                }
            }
            SputnikValue.setSV(RS.sv, 0L);
        }
    }

    public sealed class cfStr2Hex : COREFunction
    {
        public cfStr2Hex() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "Str2Hex";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not 1 or 2 parms, throw error.

            if (Params.Count != 1 && Params.Count != 2)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 1 or 2 parameters.");
                return;
            }

            #endregion

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            char step;            

            // The second parameter is computed only when two are given; a value above zero selects
            // uppercase digits. For example, "Az" gives "0041007A" in uppercase and "0041007a"
            // otherwise.
            if (Params.Count == 2 && SputnikValue.SvToInt(Params[1].Compute(paramStack)) > 0)
            {
                String xx = Params[0].Compute(paramStack);
                for (int i = 0; i < xx.Length; i++)
                {
                    step = xx[i];
                    // Each UTF-16 char becomes exactly four hex digits, so the output is always
                    // four times the input length.
                    sb.Append( String.Format("{0:X4}", (short)step) );
                }
            }
            else
            {
                String sX = Params[0].Compute(paramStack);
                for (int i = 0; i < sX.Length; i++)
                {
                    step = sX[i];
                    sb.Append(String.Format("{0:x4}", (short)step));
                }
            }

            SputnikValue.setSV(RS.sv, sb.ToString());
            // Empties the builder once its text has been copied into RS.sv.
            sb.Length = 0; sb.Capacity = 0; sb = null;
        }
    }

    public sealed class cfRight : COREFunction
    {
        public cfRight() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "Right";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not enough parms, throw error.

            if (Params.Count != 2)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 2 parameters.");
                return;
            }

            #endregion

            String rString = "";
            String s = Params[0].Compute(paramStack);
            // r counts characters from the end: "hello" with r = 2 starts at index 3 and yields
            // "lo".
            int r = SputnikValue.SvToInt(Params[1].Compute(paramStack));
            try
            {
                // A negative start (r greater than the length) or a start past the end (r
                // negative) throws, and the empty catch leaves "" as the result; r = 0 gives "" as
                // well.
                rString = s.Substring(s.Length - r);
            }
            catch
            {
            }
            SputnikValue.setSV(RS.sv, rString);
        }
    }

    #region Function def:  DHex.   
    ////////////////////////////////////////
    //- Function def:  DHex.           
    ////////////////////////////////////////		
    public sealed class cfDHex : COREFunction
    {
        public cfDHex() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "DHex";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not 1 or 2 parms, throw error.

            if (Params.Count != 1 && Params.Count != 2)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 1 parameter.");
                return;
            }

            #endregion

            // The parameter is converted to long, then to double, before its bits are taken.
            double value = (double)(long)Params[0].Compute(paramStack);
            try
            {
                // Reinterprets the double's IEEE 754 bit pattern as a long; for example, 1 becomes
                // 0x3FF0000000000000. The long is then passed with "D8" to Utils.myFasterToHex.
                var myLong = BitConverter.ToInt64(BitConverter.GetBytes(value), 0);
                SputnikValue.setSV(RS.sv, Utils.myFasterToHex(ref myLong, "D8"));
            }
            catch
            {
                // Any exception from the conversion or the formatting yields an empty string
                // instead of a script error.
                SputnikValue.setSV(RS.sv, "");
            }

        }
    }

    public sealed class cfDecryptString : COREFunction
    {
        public cfDecryptString() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "DecryptString";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not exactly 2 parms, throw error.

            if (Params.Count != 2)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 2 parameters.");
                return;
            }

            #endregion

            String s = Params[0].Compute(paramStack);
            String sK = Params[1].Compute(paramStack);

            // The first parameter is passed as the text and the second as the key; whatever
            // WinCrypt.DecryptString returns is stored unchanged.
            SputnikValue.setSV(RS.sv, WinCrypt.DecryptString(s, sK) );
        }
    }
    #endregion

    #region Function def:  getfullpath.   
    ////////////////////////////////////////
    //- Function def:  getfullpath.            
    ////////////////////////////////////////		
    public sealed class cfGetFullPath : COREFunction
    {
        public cfGetFullPath() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "GetFullPath";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not exactly 1 parm, throw error.

            if (Params.Count != 1)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 1 parameter.");
                return;
            }

            #endregion
            // Preset so that an invalid path, whose exception is swallowed below, returns ""
            // instead of leaving an earlier value.
            SputnikValue.setSV(RS.sv, "");
            String s = Params[0].Compute(paramStack);
            try {
                SputnikValue.setSV(RS.sv, System.IO.Path.GetFullPath(s) );
            } catch {
            }
        }
    }
    #endregion

    #region Function def:  SocketIsBound.  
    ////////////////////////////////////////
    //- Function def:  SocketIsBound.           
    ////////////////////////////////////////		
    public sealed class cfSocketIsBound : COREFunction
    {
        public cfSocketIsBound() : base()
        {
        }

        public override String Name
        {
            get
            {
                return "SocketIsBound";
            }
        }

        public override void Call(
        ref Object myObject,
        ref ReturnStruct RS,
        List<Computable> Params,
        STACK paramStack,
        STACK mystack)
        {
            #region If not exactly 1 parm, throw error.

            if (Params.Count != 1)
            {
                STACK.STACKError(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " is exceptionally requiring 1 parameter.");
                return;
            }

            #endregion

            // Preset to 0, so an exception reported below still leaves a defined result.
            SputnikValue.setSV(RS.sv, 0L);

            SputnikValue result = Params[0].Compute(paramStack);
            if (result.type == SVType.OBJECT)
            {
                if (result.o.type == SVObjType.SOCKET)
                {
                    // The object-type check above means only SOCKET values reach this cast.
                    SputnikSocket currSocket = (SputnikSocket)result.o.obj;
                    try
                    {
                        // Maps the IsBound state of the wrapped socket to 1 or 0.
                        SputnikValue.setSV(RS.sv, currSocket.socket.IsBound == true ? 1L : 0L);
                    }
                    catch (ArgumentNullException ae)
                    {
                        STACK.STACKError(mystack, STACKErrors.THROW, this.Name + ".  " + ae.ToString());
                    }
                    catch (System.Net.Sockets.SocketException se)
                    {
                        STACK.STACKError(mystack, STACKErrors.THROW, this.Name + ".  " + se.ToString());
                    }
                    catch (Exception e)
                    {
                        STACK.STACKError(mystack, STACKErrors.THROW, this.Name + ".  " + e.ToString());
                    }
                    // Returns here for any socket object, whether the read succeeded or raised
                    // THROW.
                    return;
                }
            }
            // Reached for any non-object value and for an object of any type other than SOCKET.
            STACK.STACKError(mystack, STACKErrors.OBJECT_NULL, this.Name + "() cannot clip variable 0 as it is not defined as an object.");
        }
    }
    #endregion
}
