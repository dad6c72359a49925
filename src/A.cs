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
		if(InstanceHolder0993.Count(Params)!=3){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(2974)));
			return;
		}
		// Each component is reduced to a byte before packing, so every channel is limited to
		// 0..255.
		byte r = StaticHolder121.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack));
		byte g = StaticHolder121.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,1), paramStack));
		byte b = StaticHolder121.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,2), paramStack));
		int rgb = InstanceHolder0554.Execute(r, g, b);
		InstanceHolder0737.Invoke(RS.sv, rgb);
	}
}

public sealed class cfColourDialog : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67850); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=0){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(4340)));
			return;
		}
		// The result starts as an empty list; it stays empty when the dialog is cancelled or
		// throws, since the catch suppresses every error.
		SingletonHolder0935.Invoke(RS.sv);
		SVList l = SingletonHolderTwo.Invoke(RS.sv);
		CargoHolder.Invoke(l);
		try {
			ColorDialog cs = SingletonHolder0192.Execute();
			InstanceHolder0464.Invoke(cs, true);
			HolderSeventySeven.Invoke(cs, true);
			InstanceHolder108.Invoke(cs, true);
			if(InstanceHolder0996.Invoke(cs) != DialogResult.Cancel){
				Color c1 = SingletonHolder1083.Invoke(cs);
				// When the dialog is confirmed, four numbers are appended in this order, each
				// taken from a fresh read of the chosen colour.
				InstanceHolder0553.Invoke(l, NumberToSV.Execute(InstanceHolder1465.Execute(ref c1)));
				Color c2 = SingletonHolder1083.Invoke(cs);
				InstanceHolder0553.Invoke(l, NumberToSV.Execute(InstanceHolder0502.Execute(ref c2)));
				Color c3 = SingletonHolder1083.Invoke(cs);
				InstanceHolder0553.Invoke(l, NumberToSV.Execute(StaticHolder22.Execute(ref c3)));
				Color c4 = SingletonHolder1083.Invoke(cs);
				InstanceHolder0553.Invoke(l, NumberToSV.Execute(InstanceHolder1232.Execute(ref c4)));
			}
			
		} catch {
		}
	}
}

public sealed class cfFileClose : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67875); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(3051)));
			return;
		}
		SputnikValue sv = InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack);
		// Only an object of type FILE whose stream is present is closed; any other argument falls
		// through to the error below.
		if(InstanceHolder0584.Invoke(sv) == SVType.OBJECT){
			if(InstanceHolder1335.Invoke(SingletonHolder1376.Invoke(sv)) == SVObjType.FILE){
				FileStream fs = (FileStream)SingletonHolder1498.Invoke(SingletonHolder1376.Invoke(sv));
				if(fs == null){
					SingletonHolder0497.Invoke(mystack, STACKErrors.OBJECT_NULL, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(4572)));
					return;
				}
				// The stream is closed before the script value is released, so the value never
				// outlives its open handle.
				SingletonHolder0402.Invoke(fs);
				InstanceHolder0857.Invoke(fs);
				SVReleaser.Invoke(sv);
				// 1 is returned only after a successful close.
				InstanceHolder0737.Invoke(RS.sv, 1L);
				return;
			}
		}
		SingletonHolder0497.Invoke(mystack, STACKErrors.OBJECT_NULL, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(49418)));
		return;
	}
}

public sealed class cfUnloadAssembly : COREFunction {
	
	
	public override string Name{get{ return StringPool.ReadString(67894); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(3051)));
			return;
		}
		SputnikValue sv = InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack);
		if(InstanceHolder0584.Invoke(sv) == SVType.OBJECT){
			if(InstanceHolder1335.Invoke(SingletonHolder1376.Invoke(sv)) == SVObjType.ASSEMBLY){
				// The assembly object is unloaded and released, then the argument itself is
				// overwritten with 0 so the script cannot use it again.
				SingletonHolder0826.Invoke(sv);
				RouterHolder.Invoke(sv);
				InstanceHolder0737.Invoke(sv, 0L);
			}else{
				SingletonHolder0497.Invoke(mystack, STACKErrors.OBJECT_NULL, StringPool.ReadString(20690));
				return;
			}
		}else{
			SingletonHolder0497.Invoke(mystack, STACKErrors.OBJECT_NULL, StringPool.ReadString(20690));
			return;
		}
		// Reached only on the ASSEMBLY path; every other input has already returned after raising
		// OBJECT_NULL.
		InstanceHolder0737.Invoke(RS.sv, 1L);
		
	}
}

public sealed class cfConsoleShow : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67923); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=0){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(4340)));
			return;
		}
		// With the GUI enabled these console functions return without doing anything and leave the
		// result unset.
		if(Program.GuiEnabled){return;}
		// The current console title is saved so it can be restored after the temporary title is
		// used to locate the window.
		string title = HolderOneHundredFortyNine.Execute();
		// A temporary title is set so the window lookup below matches this process's console and
		// no other window.
		StaticHolder40.Execute(Holder1522.Execute(20));
		IntPtr cWnd = SingletonHolder0936.Execute(null, HolderOneHundredFortyNine.Execute());
		// The original title is restored whether or not the window was found.
		StaticHolder40.Execute(title);
		// The window is shown and ConsoleVisible is set only when a handle was found; otherwise
		// the call does nothing.
		if(InstanceHolder0673.Execute(cWnd, IntPtr.Zero)){
			bool rslt = LegendHolder.Execute(cWnd, 1);
			Program.ConsoleVisible = true;
		}
	}
}

public sealed class cfConsoleBufferWidth : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67946); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=0 && InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(20774)));
			return;
		}
		// The argument count is checked first, so a bad call raises an error even when the GUI is
		// enabled.
		if(Program.GuiEnabled){return;}
		if(InstanceHolder0993.Count(Params)==1){
			// A rejected size is discarded silently; the width read afterwards shows whether the
			// change took effect.
			try {
				InstanceHolder0506.Execute(Holder1072.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack)));
			} catch {}
		}
		// The width is always returned, so calling with no argument acts as a getter.
		InstanceHolder0737.Invoke(RS.sv, InstanceHolder0677.Execute());
	}
}

public sealed class cfConsoleBufferHeight : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(67983); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=0 && InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(20774)));
			return;
		}
		if(Program.GuiEnabled){return;}
		if(InstanceHolder0993.Count(Params)==1){
			try {
				SingletonHolder0044.Execute(Holder1072.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack)));
			} catch {}
		}
		// The height is returned whether or not the set above succeeded.
		InstanceHolder0737.Invoke(RS.sv, SingletonHolder0764.Execute());
	}
}

public sealed class cfConsoleClear : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(68022); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=0){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(4340)));
			return;
		}
		if(Program.GuiEnabled){return;}
		InstanceHolder1206.Invoke(mystack.myInterp.c);
	}
}

public sealed class cfULong : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(66459); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(3051)));
			return;
		}
		StaticHolder094.Invoke(RS.sv, SVToUShortConverter.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack)));
	}
}

public sealed class cfUInt16 : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(10821); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(3051)));
			return;
		}
		UInt16ValueSetter.Invoke(RS.sv, SingletonHolder109.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack)));
	}
}

public sealed class cfInt : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(66434); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(3051)));
			return;
		}
		InstanceHolder0433.Invoke(RS.sv, Holder1072.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack)));
	}
}

public sealed class cfBinaryLoad : COREFunction {
	
	public override string Name{get{ return StringPool.ReadString(68055); }}

	public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack){
		if(InstanceHolder0993.Count(Params)!=1 && InstanceHolder0993.Count(Params)!=2){
			SingletonHolder0497.Invoke(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, SingletonHolder1333.Execute(StaticHolder1472.Invoke(this), StringPool.ReadString(68076)));
			return;
		}
		string fp = Holder098.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,0), paramStack));
		// A path that fails this check returns 0 instead of raising a script error, matching the
		// result of a failed read.
		if(InstanceHolder0388.Execute(fp)){
			// Only a second argument equal to exactly 1 selects the gzip path; any other value, or
			// no second argument, loads the file as raw bytes.
			if(InstanceHolder0993.Count(Params)==2 && Holder1072.Execute(InstanceHolder0414.Invoke(StaticHolder45.Invoke(Params,1), paramStack)) == 1){
				try {
					FileStream fs = InstanceHolder0398.Execute(fp);
					GZipStream z = GZipStreamFactory.Execute(fs, CompressionMode.Decompress);
					int count = 0;
					byte[] cbuf = new byte[4];
					
					// The first four bytes of the decompressed stream are read as an int giving
					// the payload length; a truncated or corrupt header makes the allocation below
					// throw, which the catch turns into a 0 result.
					StaticHolder50.Invoke(z, cbuf, 0, 4);
					count = SingletonHolder1177.Execute(cbuf, 0);
					
					byte[] bytes = new byte[count];
					// Reads repeat until count bytes have arrived; a shorter stream leaves the
					// tail of the buffer as zeros.
					int got = 0;
					while(got < count){
						int n = StaticHolder50.Invoke(z, bytes, got, count - got);
						if(n <= 0){ break; }
						got += n;
					}
					
					// The decompression stream is closed before the underlying file stream.
					SingletonHolder0402.Invoke(z);
					SingletonHolder0402.Invoke(fs);
					// On success the result is a BINARY object holding the bytes; every failure
					// path returns 0 instead.
					ReturnValueSetter.Invoke(RS.sv, bytes, SVObjType.BINARY);
				} catch {
					InstanceHolder0737.Invoke(RS.sv, 0L);
				}
			}else{
				try {
					FileStream fs = InstanceHolder0398.Execute(fp);
					// The whole file is held in one array sized from the stream length, and the
					// read length is cast to int, so the file must fit in a single array.
					byte[] bytes = new byte[InstanceHolder125.Invoke(fs)];
					int c = StaticHolder50.Invoke(fs, bytes, 0, (int)InstanceHolder125.Invoke(fs));
					SingletonHolder0402.Invoke(fs);
					ReturnValueSetter.Invoke(RS.sv, bytes, SVObjType.BINARY);
				} catch {
					InstanceHolder0737.Invoke(RS.sv, 0L);
				}
			}
		}else{
			InstanceHolder0737.Invoke(RS.sv, 0L);
		}
	}
}

}
