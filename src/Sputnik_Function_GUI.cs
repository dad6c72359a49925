/*
 * Implements several built-in script functions as COREFunction subclasses: a message box with an
 * optional timeout, extraction of the green and blue bytes from a packed colour integer, writing a
 * byte array to an open file object, and reading or setting a file's creation time. Each class
 * gives its script name through Name and does its work in Call. Call checks the parameter count,
 * evaluates the Computable arguments against paramStack, reports errors on mystack and writes its
 * result into RS.sv.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Threading;


namespace Sputnik
{
	public sealed class MessageBoxFunction : COREFunction
	{
		/// <summary>
		/// CharSet.Auto makes the runtime marshal the strings for the platform's native MessageBox
		/// entry point, which is the Unicode one on current Windows.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern int MessageBox(IntPtr hWnd, String text, String caption, int options); 

		public MessageBoxFunction() {}
		public override string Name
		{
			get
			{
				return "msgbox";
			}
		}

		/// <summary>
		/// Arguments in order are the message, the title, the numeric button and icon flags, and a
		/// timeout in seconds; each later one is optional, so the title, flags and timeout fall
		/// back to the defaults below.
		/// </summary>
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// Zero parameters or more than four are rejected before anything is evaluated.
			if(Params.Count != 1 && Params.Count != 2 && Params.Count != 3 && Params.Count != 4)
			{
				mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "Attempted to call "+ Name + " but there were too few parameters");
				return;
			}

            string szTitle = "SputnikV2";
			string szMessage = "";
			int buttons = 64; // MB_OK | MB_ICONINFORMATION
            int iTimeOut = 0;

			if(Params.Count == 1)
			{
				SputnikValue tmpSV = Params[0].evaluate(paramStack);
				szMessage = tmpSV.getString();
			}
			else if(Params.Count == 2)
			{
				SputnikValue tmpSV = Params[0].evaluate(paramStack);
				szMessage = tmpSV.getString();
				tmpSV = Params[1].evaluate(paramStack);
                szTitle = tmpSV.getString();
			}
			else if(Params.Count == 3)
			{
				SputnikValue tmpSV = Params[0].evaluate(paramStack);
				szMessage = tmpSV.getString();
				tmpSV = Params[1].evaluate(paramStack);
                szTitle = tmpSV.getString();
				tmpSV = Params[2].evaluate(paramStack);
				// The flags are evaluated as a long and narrowed to int for the native call.
				buttons = (int)tmpSV.getInt();
			}
            else if (Params.Count == 4)
            {
                SputnikValue tmpSV = Params[0].evaluate(paramStack);
                szMessage = tmpSV.getString();
                tmpSV = Params[1].evaluate(paramStack);
                szTitle = tmpSV.getString();
                tmpSV = Params[2].evaluate(paramStack);
                buttons = (int)tmpSV.getInt();
                tmpSV = Params[3].evaluate(paramStack);
                iTimeOut = (int)tmpSV.getInt();
            }

            // Both flags are captured by the watcher closure, so the calling thread and the
            // watcher share them without any lock.
            bool bThreadBegin = false;
            bool bBoxClosed = false;
            if (Params.Count == 4)
            {
                // The watcher spins until the caller signals that it has started, then counts down
                // one second at a time. For example, a timeout of 3 gives at most three sleeps of
                // 1000 ms, and the countdown stops early once bBoxClosed is set. If the box is
                // still open afterwards, the watcher asks WinClose to close it.
                Thread t = new Thread(delegate()
                {
                    while (!bThreadBegin)
                    {
                        Thread.Sleep(1);
                    }

                    while (iTimeOut > 0 && !bBoxClosed)
                    {
                        iTimeOut -= 1;
                        Thread.Sleep(1000);
                    }

                    if (bBoxClosed)
                    {
                        return;
                    }
                    string[] oParams = new string[2] {szTitle, "" };
                    
                    // Passes the box's title and an empty second argument to the script function
                    // WinClose through the caller's stack.
                    COREFunction.CallFunc("WinClose", mystack, oParams);
                });
                
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                // Set only after Start, so the countdown begins once the watcher is actually
                // running, just before the blocking box is shown.
                bThreadBegin = true;
            }

			// MessageBox blocks this thread until the user or the watcher closes the box. It is
			// owned by the main GUI window, and the pressed button's id is returned as a long.
			RS.sv.setValue((long)MessageBox(Program.mainGUIHandle, szMessage, szTitle, buttons));
			// Lets a still-counting watcher return without calling WinClose.
			bBoxClosed = true;
		}
	}

    #region GetGValue
    public sealed class cfGetGValue : COREFunction
    {
        public cfGetGValue() {}
        public override string Name
        {
            get
            {
                return "GetGValue";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "Attempted to call " + Name + " but there were too few parameters");
                return;
            }

            // Masks bits 8 to 15 and shifts them down, so with red in the low byte as in a Windows
            // COLORREF, 0x123456 gives 0x34, which is 52.
            RS.sv.setValue((Int64)((((UInt32)Params[0].evaluate(paramStack).getInt()) & 0x00FF00) >> 0x08));
        }
    }
    #endregion
    #region GetBValue
    public sealed class cfGetBValue : COREFunction
    {
        public cfGetBValue() { }
        public override string Name
        {
            get
            {
                return "GetBValue";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "Attempted to call " + Name + " but there were too few parameters");
                return;
            }

            // Masks bits 16 to 23, so 0x123456 gives 0x12, which is 18.
            RS.sv.setValue((Int64)((((UInt32)Params[0].evaluate(paramStack).getInt()) & 0xFF0000) >> 0x10));
        }
    }
    #endregion

    #region cfFileWriteBinary
    public sealed class cfFileWriteBinary : COREFunction
    {
        public cfFileWriteBinary() { }
        public override string Name
        {
            get
            {
                return "FileWriteBinary";
            }
        }

        /// <summary>
        /// Expects a file object and a binary object. Returns 1 after a successful write and 0 when
        /// the write throws or the second argument is not binary. An error is pushed when the first
        /// argument is not an open file.
        /// </summary>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "Attempted to call " + Name + " but there were too few parameters");
                return;
            }

            SputnikValue objSV = Params[0].evaluate(paramStack);
            SputnikValue binarySV = Params[1].evaluate(paramStack);

            if (objSV.getType() == SVType.OBJECT)
            {
                if (objSV.GetObj().type == SVObjType.FILE)
                {
                    // A file object whose stream is null counts as closed.
                    FileStream fs = (FileStream)objSV.GetObject().oVal;
                    if (fs == null)
                    {
                        mystack.addError(STACKErrors.OBJECT_NULL, "Attempted to call " + Name + " but the file is CLOSED!");
                        return;
                    }
                    else if (binarySV.getType() == SVType.OBJECT)
                    {
                        if (binarySV.GetObj().type == SVObjType.BINARY)
                        {
                            try
                            {
                                // Writes the entire array at the stream's current position.
                                fs.Write(((byte[])binarySV.GetObject()), 0, ((byte[])binarySV.GetObject()).Length);
                                RS.sv.setValue(1);
                            }
                            catch
                            {
                                RS.sv.setValue(0);
                            }
                            return;
                        }
                    }
                    // Reached when the second argument is not a binary object; this is not treated
                    // as an error.
                    RS.sv.setValue(0);
                    return;
                }
            }
            // Any first argument that is not a file object gets the same closed-file error.
            mystack.addError(STACKErrors.OBJECT_NULL, "Attempted to call " + Name + " but the file is CLOSED!");
        }
    }
    #endregion
    #region cfFileCreationTime
    public sealed class cfFileCreationTime : COREFunction
    {
        public cfFileCreationTime() { }
        public override string Name
        {
            get
            {
                return "FileCreationTime";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1 && Params.Count != 2)
            {
                mystack.addError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, "Attempted to call " + Name + " but there were too few parameters");
                return;
            }

            // Takes a path, with an optional second argument, a time, that switches from reading
            // the creation time to setting it.
            string filepath = Params[0].evaluate(paramStack).getString();

            // A missing path skips both reading and setting and returns 0.
            if (File.Exists(filepath))
            {
                try
                {
                    // A positive second argument is the time to set, in the form that the read
                    // below returns (an OLE Automation date), and the result is left unchanged.
                    SputnikValue time = Params.Count > 1 ? Params[1].evaluate(paramStack) : null;
                    // A second argument of zero or less falls through to reading, so passing 0
                    // behaves like passing one argument.
                    if (time != null && time.getInt() > 0)
                    {
                        File.SetCreationTime(Path.GetFullPath(filepath), DateTime.FromOADate(time.ToDouble()));
                        return;
                    }
                    // The relative path is resolved against the process's current directory before
                    // the creation time is read.
                    RS.sv.setValue(File.GetCreationTime(Path.GetFullPath(filepath)));
                    return;
                }
                catch { }
            }

            // Also the result when reading or setting throws, since the empty catch swallows the
            // exception.
            RS.sv.setValue(0);
        }
    }
    #endregion

}
