/*
 * Implements several script-callable built-in functions, each as a sealed COREFunction with a
 * lowercase Name and a Call method. Each Call checks Params.Count, evaluates each parameter
 * against paramStack, and writes its result into RS.sv. Bad arguments are reported through
 * mystack.setError instead of by throwing. The functions cover a text prompt dialog, binding a GUI
 * event to a named script function, reading the screen pixel under the cursor, SHA-1 hashing of a
 * file, and opening and seeking files. fileopen returns a FileStream tagged SVObjType.FILE, and
 * fileseek expects that same kind of object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Net.Sockets;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace Sputnik
{
	public sealed class cfInputBox :COREFunction
	{
		public cfInputBox() { }
		override public string Name
		{
			get { return "inputbox"; }
		}
		/// <summary>
		/// Script order is prompt, title, default, but InputBox.Show takes title first, so the
		/// first two parameters are swapped when passed on.
		/// </summary>
		override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count != 3)
			{
				mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected 3 params");
				return;
			}
			string prompt = Params[0].Compute(paramStack).ToString();
			string title = Params[1].Compute(paramStack).ToString();
			string defaultValue = Params[2].Compute(paramStack).ToString();
			InputBoxResult result = InputBox.Show(title, prompt, defaultValue, null);
			RS.sv.Set(result.Text);
		}
	}

    public sealed class cfGUILink : COREFunction
    {
        public cfGUILink() { }
        override public string Name
        {
            get { return "guilink"; }
        }
        override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // The nested checks accept exactly 3 or 4 parameters, and reject any other count.
            if (Params.Count != 3)
                if (Params.Count != 4)
                {
                    mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected 3/4 params");
                    return;
                }
            // The result starts at 0 so every failure path returns 0. It becomes 1 only when
            // CreateLink succeeds.
            RS.sv.Set(0);
            SputnikValue obj = Params[0].Compute(paramStack);
            if (obj.type == SVType.OBJECT)
            {
                if (obj.GetObjType() == SVObjType.GUIOBJECT)
                {
                    GUIObject guiObj = ((GUIObject)obj.GetObj());
                    // The event name is upper-cased before it is validated, checked for an
                    // existing link and used to create the link.
                    string linkEvent = Params[1].Compute(paramStack).ToString().ToUpper();
                    if (guiObj.IsLinkValid(linkEvent))
                    {
                        List<string> names = new List<string>();
                        names.Add(Params[2].Compute(paramStack).ToString());
                        // A Start is built from the one requested function name, and its
                        // decls.declList is what gets attached to the event.
                        Start prg = new Start(Parser.Instance, "", names);
                        // The optional fourth parameter is passed to CreateLink as extraStack, or
                        // null when only three parameters were given.
                        SputnikValue extraStack = Params.Count > 3 ? Params[3].Compute(paramStack) : null;
                        if (prg == null)
                        {
                            mystack.setError(STACKErrors.PARSE_FAILED, this.ToString() + ":  could not parse contents of function '" + guiObj.ToString() + "'");
                            return;
                        }
                        // An event that DoesLinkExist reports as already linked is refused with
                        // PARSE_FAILED instead of being overwritten.
                        if (guiObj.DoesLinkExist(linkEvent))
                        {
                            mystack.setError(STACKErrors.PARSE_FAILED, this.ToString() + ":  Event in object '" + guiObj + "' contains vars.  Cannot link a block of 'global' vars");
                            return;
                        }
                        if (guiObj.CreateLink(linkEvent, prg.decls.declList, extraStack, mystack))
                        {
                            RS.sv.Set(1);
                            return;
                        }
                        mystack.setError(STACKErrors.PARSE_FAILED, this.ToString() + ":  Could not link '" + guiObj + "'");
                        return;
                    }
                    mystack.setError(STACKErrors.OBJECT_NULL, this.ToString() + ":  Unknown event '" + linkEvent + "' for object '" + guiObj + "'");
                    return;
                }
            }
            // Reached when the first parameter is not an object or is an object of another kind.
            mystack.setError(STACKErrors.OBJECT_NULL, this.ToString() + ":  Object not the expected type.");
        }
    }

	public sealed class cfPixelGetMouse : COREFunction
	{
		public cfPixelGetMouse() {}
		override public string Name { get { return "pixelgetmouse"; } }
		override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count != 0)
			{
				mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected no params");
				return;
			}
			// -1 is returned if no screen device context can be obtained.
			RS.sv.Set(-1);
			WinFuncs.POINT p;			
			bool pt = WinFuncs.GetCursorPos( out p);
			int x = p.X;
			int y = p.Y;			
			IntPtr hdc = IntPtr.Zero;
			// GetDC with a null window handle gives the device context of the whole screen, so the
			// cursor's screen coordinates can be used directly.
			if (( hdc = WinFuncs.GetDC(IntPtr.Zero))!= IntPtr.Zero)
			{
				int pixel = (int)WinFuncs.GetPixel(hdc, x, y);
                // GetPixel yields a COLORREF value. It goes through RBGSwap only when
                // ColourModeBGR is false, and otherwise the raw value is returned.
                if (!WinFuncs.ColourModeBGR)
                    WinFuncs.RBGSwap(ref pixel);
				RS.sv.Set(pixel);
				// The device context is released after the colour has been stored, on the path
				// where GetDC succeeded.
				bool releaseResult = WinFuncs.ReleaseDC(IntPtr.Zero, hdc);
			}
		}		
	}

    public sealed class cfFileSHA1 : COREFunction
    {
        public cfFileSHA1() { }
        override public string Name
        {
            get { return "filesha1"; }
        }
        override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected 1 param");
                return;
            }
            string fileName = Params[0].Compute(paramStack).ToString();
            // A path that does not exist returns an empty string, not a script error.
            if (File.Exists(fileName))
            {
                try
                {
                    // FileShare.ReadWrite allows hashing a file that another handle currently has
                    // open for writing.
                    using (FileStream inFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (SHA1Managed SHA1obj = new SHA1Managed())
                    {
                        byte[] hash = SHA1obj.ComputeHash(inFile);
                        // Each hash byte becomes two lowercase hex digits, so the 20-byte SHA-1
                        // digest gives a 40-character string. The builder grows past its initial
                        // capacity of 20.
                        StringBuilder sb = new StringBuilder(hash.Length);
                        foreach (byte b in hash)
                            sb.AppendFormat("{0:x2}", b);
                        RS.sv.Set(sb.ToString());
                        sb.Length = 0;
                        sb.Capacity = 0;
                    }
                }
                catch
                {
                    // Any failure while opening or reading also yields an empty string, so callers
                    // cannot tell it apart from a missing file.
                    RS.sv.Set("");
                }
                return;
            }
            RS.sv.Set("");
        }
    }

    public sealed class cfFileSeek : COREFunction
    {
        public cfFileSeek() { }
        override public string Name
        {
            get { return "fileseek"; }
        }
        override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2)
                if (Params.Count != 3)
                {
                    mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected 2/3 params");
                    return;
                }
            SputnikValue fileobj = Params[0].Compute(paramStack);
            // The offset is an explicit long conversion of the computed value. The origin defaults
            // to "begin" when only two parameters are given.
            long offset = (long)Params[1].Compute(paramStack);
            string origin = Params.Count > 2 ? Params[2].Compute(paramStack).ToString() : "begin";
            if (fileobj.type == SVType.OBJECT)
            {
                if (fileobj.GetObjType() == SVObjType.FILE)
                {
                    FileStream file = (FileStream)fileobj.GetObj();
                    if (file == null)
                    {
                        mystack.setError(STACKErrors.OBJECT_NULL, "File handle has been closed");
                        return;
                    }
                    try
                    {
                        // Origin matching ignores case. An empty or unrecognised origin seeks from
                        // the beginning. For example, origin "End" with offset -10 places the
                        // position 10 bytes before the end of the file.
                        switch (origin.ToLower())
                        {
                            case "begin":
                            case "":
                                file.Seek(offset, SeekOrigin.Begin);
                                break;
                            case "end":
                                long of = file.Seek(offset, SeekOrigin.End);
                                break;
                            case "current":
                                file.Seek(offset, SeekOrigin.Current);
                                break;
                            default:
                                long pos = file.Seek(offset, SeekOrigin.Begin);
                                break;
                        }
                        // 1 means Seek did not throw. Seeking before the start of the file or on a
                        // closed stream throws, which is turned into 0.
                        RS.sv.Set(1);
                    }
                    catch
                    {
                        RS.sv.Set(0);
                    }
                    return;
                }
            }
            // Non-object values and objects of another type get the same "closed" message as a
            // null handle.
            mystack.setError(STACKErrors.OBJECT_NULL, "File handle has been closed");
        }
    }

    public sealed class cfFileOpen : COREFunction
	{
		public cfFileOpen() { }
		override public string Name
		{
			get { return "fileopen"; }
		}
		override public void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count != 2)
            {
                mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.ToString() + ":  Expected 2 params");
                return;
            }
            // These defaults are used only if the mode string is null. Every branch below sets
            // both values explicitly.
            FileMode fm = FileMode.OpenOrCreate;
            FileAccess fa = FileAccess.Write;
            string fileName = Params[0].Compute(paramStack).ToString();
            string type;
            if ((type = Params[1].Compute(paramStack).ToString().ToUpper()) != null)
            {
                // "A" always appends. FileMode.Append creates the file if it is missing, and it
                // requires write-only access, which is why fa is Write.
                if (type == "A")
                {
                    fm = FileMode.Append;
                    fa = FileAccess.Write;
                }
                else if (type == "APPEND")
                {
                    // "APPEND" appends to an existing file. Otherwise it creates the file with
                    // read/write access.
                    if (File.Exists(fileName))
                    {
                        fm = FileMode.Append;
                        fa = FileAccess.Write;
                    }
                    else
                    {
                        fm = FileMode.Create;
                        fa = FileAccess.ReadWrite;
                    }
                }
                else if (type == "D")
                {
                    // "D" deletes any existing file before creating it, so the file starts empty.
                    fm = FileMode.Create;
                    fa = FileAccess.ReadWrite;
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                else if (type == "NEW")
                {
                    // "NEW" uses FileMode.Create, which truncates an existing file to zero length.
                    fm = FileMode.Create;
                    fa = FileAccess.ReadWrite;
                }
                else if (type == "R")
                {
                    fm = FileMode.Open;
                    fa = FileAccess.Read;
                    // "R" opens read-only, and a missing file is reported as FILE_NOT_FOUND before
                    // any stream is constructed.
                    if (!File.Exists(fileName))
                    {
                        mystack.setError(STACKErrors.FILE_NOT_FOUND, string.Concat(new object[] { this, "  File '", fileName, "' could not be found." }));
                        return;
                    }
                }
                else
                {
                    // Any other mode string opens or creates the file with read/write access and
                    // keeps existing contents.
                    fm = FileMode.OpenOrCreate;
                    fa = FileAccess.ReadWrite;
                }
            }
            try
            {
                // The FileStream constructor throws rather than returning null on failure, so
                // errors such as access denied or a bad path reach the catch and return 0.
                FileStream file = new FileStream(fileName, fm, fa);
                if (file != null)
                {
                    // The open stream is handed to the script as a FILE object, which fileseek
                    // later retrieves and casts back to FileStream.
                    RS.sv.SetObject(file, SVObjType.FILE);
                }
                else
                {
                    RS.sv.Set(0);
                }
            }
            catch
            {
                RS.sv.Set(0);
            }
        }
	}
}
