/*
 * Built-in functions for a script interpreter, each a sealed COREFunction subclass whose Name
 * comes from StringPool and whose Call runs one operation. Every Call first checks the argument
 * count, raising FUNCTION_WRONG_PARAM_COUNT on mystack and returning early on a mismatch.
 * Otherwise it reads its arguments by calling GetSV against paramStack and writes the result into
 * RS.sv. The operations pack colour components, show a colour picker, close file objects, release
 * assembly objects, control the console window and buffer, convert to fixed integer types, and
 * load binary files that may be gzip-compressed.
 */
namespace Sputnik {
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Singletons;

public sealed class cfRGB : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67843); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=3){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(2974));
			return;
		}
		byte r = (byte)Params[0].GetSV(paramStack);
		byte g = (byte)Params[1].GetSV(paramStack);
		byte b = (byte)Params[2].GetSV(paramStack);
		// Red fills bits 0-7, green bits 8-15 and blue bits 16-23; for example r=255, g=128, b=0
		// gives 255 + 32768 = 33023 (0x0080FF).
		int rgb = r | (g << 8) | (b << 16);
		RS.sv.SetValueINT64(rgb);
	}
}

public sealed class cfColourDialog : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67850); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=0){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(4340));
			return;
		}
		// The result is an array in every case, cleared first, so a cancelled dialog or a
		// swallowed exception returns an empty array.
		RS.sv.SetValueArray();
		SVList l = RS.sv.GetArray();
		l.Clear();
		try {
			ColorDialog cs = new ColorDialog();
			cs.AllowFullOpen = true;
			cs.AnyColor = true;
			cs.FullOpen = true;
			// Only a non-Cancel result fills the array, with four entries in order: R, G, B, then
			// the packed ARGB value; for an opaque colour the alpha byte is 255, so ToArgb is
			// negative, e.g. opaque red gives -65536.
			if(cs.ShowDialog() != DialogResult.Cancel){
				Color c1 = cs.Color;
				l.Push(new SputnikValue((long)c1.R));
				Color c2 = cs.Color;
				l.Push(new SputnikValue((long)c2.G));
				Color c3 = cs.Color;
				l.Push(new SputnikValue((long)c3.B));
				Color c4 = cs.Color;
				l.Push(new SputnikValue((long)c4.ToArgb()));
			}
			
		} catch {
		}
	}
}

public sealed class cfFileClose : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67875); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
			return;
		}
		SputnikValue sv = Params[0].GetSV(paramStack);
		// Only an OBJECT value whose object type is FILE gets closed; anything else falls through
		// to the OBJECT_NULL error at the end.
		if(sv.TYPE() == SVType.OBJECT){
			if(sv.GetObject().Type == SVObjType.FILE){
				FileStream fs = (FileStream)sv.GetObject().oVal;
				// A FILE object holding no stream raises OBJECT_NULL with its own message rather
				// than the fall-through one.
				if(fs == null){
					mystack.ThrowException(STACKErrors.OBJECT_NULL, this.Name + StringPool.ReadString(4572));
					return;
				}
				fs.Close();
				fs.Dispose();
				sv.GetObject().NullObject();
				// Success returns 1; every failure path raises an error instead of returning 0.
				RS.sv.SetValueINT64(1L);
				return;
			}
		}
		mystack.ThrowException(STACKErrors.OBJECT_NULL, this.Name + StringPool.ReadString(49418));
		return;
	}
}

public sealed class cfUnloadAssembly : COREFunction {
	
	
	public override string Name{get{ return StringPool.ReadString(67894); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
			return;
		}
		SputnikValue sv = Params[0].GetSV(paramStack);
		if(sv.TYPE() == SVType.OBJECT){
			if(sv.GetObject().Type == SVObjType.ASSEMBLY){
				// The object is nulled and freed, then the argument's own value is overwritten
				// with 0, so it no longer holds an object.
				sv.GetObject().NullObject();
				sv.FreeObject();
				sv.SetValueINT64(0L);
			}else{
				mystack.ThrowException(STACKErrors.OBJECT_NULL, StringPool.ReadString(20690));
				return;
			}
		}else{
			mystack.ThrowException(STACKErrors.OBJECT_NULL, StringPool.ReadString(20690));
			return;
		}
		RS.sv.SetValueINT64(1L);
		
	}
}

public sealed class cfConsoleShow : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67923); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=0){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(4340));
			return;
		}
		// In GUI mode the call does nothing and RS is left as it was.
		if(Program.GuiEnabled){return;}
		string title = Console.Title;
		// A random 20-character title is set only so that FindWindow can find this process's
		// console window by a title no other window has; the old title is put back straight after
		// the lookup.
		Console.Title = RandomText.Execute(20);
		IntPtr cWnd = NativeMethodsSputnik.FindWindow(null, Console.Title);
		Console.Title = title;
		if(cWnd != IntPtr.Zero){
			bool rslt = WinFuncs.ShowWindow(cWnd, (int)WinFuncs.WindowShowStyle.ShowNormal);
			// The visible flag is set only when the window was found.
			Program.ConsoleVisible = true;
		}
	}
}

public sealed class cfConsoleBufferWidth : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67946); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		// With no argument the call just reads the width; with one it tries to set the width first
		// and then reads it.
		if(Params.Count!=0 && Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(20774));
			return;
		}
		if(Program.GuiEnabled){return;}
		if(Params.Count==1){
			try {
				// A rejected width is swallowed, so the returned value is the width actually in
				// effect, which lets the caller tell whether the change took.
				Console.BufferWidth = (int)Params[0].GetSV(paramStack);
			} catch {}
		}
		RS.sv.SetValueINT64(Console.BufferWidth);
	}
}

public sealed class cfConsoleBufferHeight : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67983); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=0 && Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(20774));
			return;
		}
		if(Program.GuiEnabled){return;}
		if(Params.Count==1){
			try {
				// As with the width, a failed set is ignored and the current height is returned.
				Console.BufferHeight = (int)Params[0].GetSV(paramStack);
			} catch {}
		}
		RS.sv.SetValueINT64(Console.BufferHeight);
	}
}

public sealed class cfConsoleClear : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(68022); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=0){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(4340));
			return;
		}
		if(Program.GuiEnabled){return;}
		mystack.myInterp.c.Clear();
	}
}

public sealed class cfULong : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(66459); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
			return;
		}
		// The conversion is done by SputnikValue's explicit operator, and the result is stored as
		// an unsigned 64-bit value.
		RS.sv.SetValueUINT64((ulong)Params[0].GetSV(paramStack));
	}
}

public sealed class cfUInt16 : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(10821); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
			return;
		}
		RS.sv.SetValueUINT16((ushort)Params[0].GetSV(paramStack));
	}
}

public sealed class cfInt : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(66434); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(3051));
			return;
		}
		RS.sv.SetValueINT32((int)Params[0].GetSV(paramStack));
	}
}

public sealed class cfBinaryLoad : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(68055); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(Params.Count!=1 && Params.Count!=2){
			mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + StringPool.ReadString(68076));
			return;
		}
		// A missing file returns 0 rather than raising an error, the same result as a failed read.
		string fp = (string)Params[0].GetSV(paramStack);
		if(File.Exists(fp)){
			// A second argument equal to 1 selects the compressed format; a missing second
			// argument or any other value reads the file raw.
			if(Params.Count==2 && ((int)Params[1].GetSV(paramStack)) == 1){
				try {
					FileStream fs = new FileStream(fp, FileMode.Open, FileAccess.Read);
					GZipStream z = new GZipStream(fs, CompressionMode.Decompress);
					int count = 0;
					byte[] cbuf = new byte[4];
					
					// After decompression the first 4 bytes hold the payload length in
					// BitConverter's byte order, which is little-endian on usual platforms; for
					// example 10 00 00 00 gives a count of 16.
					z.Read(cbuf, 0, 4);
					count = BitConverter.ToInt32(cbuf, 0);
					
					// A negative count makes this allocation throw, and the catch turns that into
					// a result of 0.
					byte[] bytes = new byte[count];
					// Reads repeat until count bytes have arrived; a shorter stream leaves the
					// tail of the buffer as zeros.
					int got = 0;
					while(got < count){
						int n = z.Read(bytes, got, count - got);
						if(n <= 0){ break; }
						got += n;
					}
					
					// The streams are closed only on the success path; the catch just returns 0.
					z.Close();
					fs.Close();
					RS.sv.SetValueOBJECT(bytes, SVObjType.BINARY);
				} catch {
					RS.sv.SetValueINT64(0L);
				}
			}else{
				try {
					FileStream fs = new FileStream(fp, FileMode.Open, FileAccess.Read);
					// The whole file is read in a single Read into a buffer of the file's length,
					// so that length must fit in an int.
					byte[] bytes = new byte[fs.Length];
					int c = fs.Read(bytes, 0, (int)fs.Length);
					fs.Close();
					RS.sv.SetValueOBJECT(bytes, SVObjType.BINARY);
				} catch {
					RS.sv.SetValueINT64(0L);
				}
			}
		}else{
			RS.sv.SetValueINT64(0L);
		}
	}
}

}
