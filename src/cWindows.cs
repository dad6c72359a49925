/*
 * Script-callable built-in functions for window waiting, listing and closing, variable type
 * checks, and thread queries. Each class overrides Call, checks the parameter count and raises
 * FUNCTION_WRONG_PARAM_COUNT through mystack before returning, then reads arguments from
 * paramStack and writes its result into RS.sv. The three window functions turn their first
 * argument into a title the same way: an OBJECT value becomes "ahk_class " plus that object, and
 * any other value is read as a string. They then pass that title and an optional text to
 * WinFuncs.WinGetEnumeration. The thread functions lowercase the given name before looking it up
 * in the interpreter's threadList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
namespace Sputnik {
	/// <summary>
	/// Polls until the first window matching title and text is the foreground window, returning 1
	/// on a match or 0 once the optional timeout runs out.
	/// </summary>
	public sealed class cfWinWaitActive:COREFunction {
		public cfWinWaitActive() {  }
		public override string Name { get { return "WinWaitActive"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
		
			// The third parameter is a timeout in seconds, even though the message only shows two.
			if(Params.Count !=1 && Params.Count !=2 && Params.Count !=3) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 per 3 parameters, ie: "+this.Name+"(string Title[, string Text]).");
				return;
			}
			
			SputnikValue title = paramStack.GetContents(Params[0]);
			string csTitle;
			if(SVUtils.GetDataType(title)==SVType.OBJECT) {
				csTitle = "ahk_class " + SVUtils.GetObject(title);
			}
			else {
				csTitle = SVUtils.GetStringFromComputable(title);
			}
			string csText = Params.Count>1 ? SVUtils.GetStringFromComputable(paramStack.GetContents(Params[1])) : "";
			// The timeout is read as Int64 and cast to int, and it defaults to 0 when absent.
			int sec = Params.Count>2 ? (int)SVUtils.GetInt64FromComputable(paramStack.GetContents(Params[2])) : 0;
			// Only an omitted timeout means waiting forever, so a given timeout of 0 or less
			// returns 0 on the first pass without checking any window: with Params.Count 3 and sec
			// 0, noTimeout is false and sec>0 is false.
			bool noTimeout = Params.Count<3;
			// Converts to milliseconds so it can be counted down by WinWaitDelay; for example, 5
			// becomes 5000.
			sec = sec * 1000;
			while(true) {
				if(sec>0 || noTimeout) {
					List<WinFuncs.WindowItem> winItems = WinFuncs.WinGetEnumeration(csTitle,csText);
					if(winItems.Count>0) {
						IntPtr id = WinFuncs.GetForegroundWindow();
						// Only the first match is compared, so a different matching window in the
						// foreground does not count as success.
						WinFuncs.WindowItem winItem = winItems[0];
						if(id == winItem.HWND) {
							RS.sv = SVUtils.MakeInt64(1);
							return;
						}
					}
				}
				else {
					RS.sv = SVUtils.MakeInt64(0);
					return;
				}
				// Only the sleep delay is subtracted, not the time spent enumerating, so the real
				// wait can run longer than the requested seconds.
				sec-=WinFuncs.WinWaitDelay;
				Thread.Sleep(WinFuncs.WinWaitDelay);
			}
		}
	}

	public sealed class cfWinList:COREFunction {
		public cfWinList() {  }
		public override string Name { get { return "WinList"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
		
			if(Params.Count !=0 && Params.Count !=1 && Params.Count !=2) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 0 to 2 parameters, ie: "+this.Name+"(string WinGetTitle_Spec [, string WinGetTitle_ExcludeText]).");
				return;
			}

			// Turns RS.sv into an array and empties it so the matches can be appended in place.
			SVUtils.SetArray(RS.sv);
			SVList varReturns = SVUtils.GetList(RS.sv);
			varReturns.Clear();
			
			// With no arguments, an empty string is passed as the title to the enumeration.
			SputnikValue title = Params.Count==0 ? SVUtils.MakeString("") : paramStack.GetContents(Params[0]);
			string csTitle;
			if(SVUtils.GetDataType(title)==SVType.OBJECT) {
				csTitle = "ahk_class " + SVUtils.GetObject(title);
			}
			else {
				csTitle = SVUtils.GetStringFromComputable(title);
			}
			string csText = Params.Count>1 ? SVUtils.GetStringFromComputable(paramStack.GetContents(Params[1])) : "";
			List<WinFuncs.WindowItem> winItems = WinFuncs.WinGetEnumeration(csTitle,csText);
			if(winItems.Count>0) {
				// Each match becomes a two-element array holding the window title followed by the
				// window handle as Int64.
				foreach(WinFuncs.WindowItem winItem in winItems) {
					SputnikValue sv = SVUtils.MakeArray();
					SVUtils.SetArray(sv);
					SVList mysv = SVUtils.GetList(sv);
					mysv.Clear();
					SVUtils.AddValue(mysv,SVUtils.MakeString(winItem.szTitle));
					SVUtils.AddValue(mysv,SVUtils.MakeInt64(winItem.HWND.ToInt64()));
					SVUtils.AddValue(varReturns,sv);
				}
			}
			else {
				// When nothing matches, the emptied array is replaced by the integer 0.
				RS.sv = SVUtils.MakeInt64(0);
			}
		}
	}

	public sealed class cfWinClose:COREFunction {
		/// <summary>
		/// Windows message identifier that asks a window to close.
		/// </summary>
		private const uint WM_CLOSE = 0x0010;
		public cfWinClose() {  }
		public override string Name { get { return "WinClose"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
		
			if(Params.Count !=1 && Params.Count !=2) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 or 2 parameters, ie: "+this.Name+"(string WinGetTitle_Spec [, string WinGetTitle_ExcludeText]).");
				return;
			}
			
			SputnikValue title = paramStack.GetContents(Params[0]);
			string csTitle;
			if(SVUtils.GetDataType(title)==SVType.OBJECT) {
				csTitle = "ahk_class " + SVUtils.GetObject(title);
			}
			else {
				csTitle = SVUtils.GetStringFromComputable(title);
			}
			string csText = Params.Count>1 ? SVUtils.GetStringFromComputable(paramStack.GetContents(Params[1])) : "";
			List<WinFuncs.WindowItem> winItems = WinFuncs.WinGetEnumeration(csTitle,csText);
			if(winItems.Count>0) {
				// PostMessage only queues the close request for the first match and does not wait,
				// and its result is not checked, so a return of 1 means only that a matching
				// window was found.
				User32.PostMessage(winItems[0].HWND, WM_CLOSE, 0, 0);
				RS.sv = SVUtils.MakeInt64(1);
				// Pauses for WinWaitDelay after posting, giving the window time to handle the
				// message before the script continues.
				Thread.Sleep(WinFuncs.WinWaitDelay);
			}
			else {
				RS.sv = SVUtils.MakeInt64(0);
			}
		}
	}
	
	public sealed class cfIsVarInt64:COREFunction {
		public cfIsVarInt64() {  }
		public override string Name { get { return "IsVarInt64"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
		
			if(Params.Count !=1) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 parameters, ie: "+this.Name+"(var inst).");
				return;
			}

			SputnikValue inst = paramStack.GetContents(Params[0]);
			// Only values stored as INT64 return 1, so a string holding digits returns 0.
			if(SVUtils.GetDataType(inst) == SVType.INT64) {
				RS.sv = SVUtils.MakeInt64(1);
			}
			else {
				RS.sv = SVUtils.MakeInt64(0);
			}
		}
	}
	
	public sealed class cfGetVarGUIOBJType:COREFunction {
		public cfGetVarGUIOBJType() {  }
		public override string Name { get { return "GetVarGUIOBJType"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
		
			if(Params.Count !=1) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 parameters, ie: "+this.Name+"(var inst).");
				return;
			}

			SputnikValue inst = paramStack.GetContents(Params[0]);
			// There are three outcomes: a non-object gives -1, a GUI object gives its GUIOBJECT
			// value as Int64, and an object of any other kind leaves RS.sv unchanged.
			if(SVUtils.GetDataType(inst) == SVType.OBJECT) {
				SVObject obj = SVUtils.GetObject(inst);
				if(SVUtils.GetObjectType(obj) == SVObjType.GUIOBJECT) {
					RS.sv = SVUtils.MakeInt64((long)SVUtils.GetGUIOBJECT(obj));
				}
			}
			else {
				RS.sv = SVUtils.MakeInt64(-1);
			}
		}
	}
	
	public sealed class cfThreadState:COREFunction {
		public cfThreadState() {  }
		public override string Name { get { return "ThreadState"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack) {	
			if(Params.Count !=1) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 parameters, ie: "+this.Name+"(var inst).");
				return;
			}

			// Lowercased so the name is looked up in the same form as in ThreadExists.
			string myThread = SVUtils.GetStringFromComputable(paramStack.GetContents(Params[0])).ToLower();
			// For an unknown name, RS.sv is set to an empty string before the error is raised.
			if(!mystack.myInterp.threadList.ContainsKey(myThread)) {
				RS.sv = SVUtils.MakeString("");
				mystack.RaiseError( STACKErrors.THREAD_DOES_NOT_EXIST,this.Name+"("+myThread+") thread does not exist");
				return;
			}
			
			ThreadStruct myThreadStr = mystack.myInterp.threadList[myThread];
			// ThreadState is a flags enum matched here by exact value, so combined states fall to
			// the default empty string. Running is 0 and Background is 4, so a running background
			// thread has the value 4 and reports "background".
			switch (myThreadStr.thread.ThreadState) {
				case System.Threading.ThreadState.Running:
					RS.sv = SVUtils.MakeString("running");
					break;
				case System.Threading.ThreadState.WaitSleepJoin:
					RS.sv = SVUtils.MakeString("ws_sleep_join");
					break;
				case System.Threading.ThreadState.Suspended:
					RS.sv = SVUtils.MakeString("suspended");
					break;
				case System.Threading.ThreadState.SuspendRequested:
					RS.sv = SVUtils.MakeString("suspending");
					break;
				case System.Threading.ThreadState.Unstarted:
					RS.sv = SVUtils.MakeString("unstarted");
					break;
				case System.Threading.ThreadState.Stopped:
					RS.sv = SVUtils.MakeString("stopped");
					break;
				case System.Threading.ThreadState.StopRequested:
					RS.sv = SVUtils.MakeString("stopping");
					break;
				case System.Threading.ThreadState.Background:
					RS.sv = SVUtils.MakeString("background");
					break;
				case System.Threading.ThreadState.Aborted:
					RS.sv = SVUtils.MakeString("aborted");
					break;
				case System.Threading.ThreadState.AbortRequested:
					RS.sv = SVUtils.MakeString("aborting");
					break;
				default:
					RS.sv = SVUtils.MakeString("");
					break;
			}
		}
	}
	
  public sealed class cfThreads:COREFunction {
    	public cfThreads() {  }
    	public override string Name { get { return "Threads"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack)
		{
			if(Params.Count !=0) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 0 parameters, ie: "+this.Name+"().");
				return;
			}
			SVUtils.SetArray(RS.sv);
			SVList varReturns = SVUtils.GetList(RS.sv);
			varReturns.Clear();

			// Copies the stored thread values into a list first, then appends each stored name in
			// that list's order.
			List<ThreadStruct> tList = mystack.myInterp.threadList.ThreadStructs.Values.ToList();
			foreach(ThreadStruct myThreadStr in tList) {
				SVUtils.AddValue(varReturns,SVUtils.MakeString(myThreadStr.name));
			}
		}
  }
  
    public sealed class cfThreadExists:COREFunction {
    	public cfThreadExists() {  }
    	public override string Name { get { return "ThreadExists"; } }
		public override void Call(ref object myObject,ref ReturnStruct RS,List<Computable> Params,STACK paramStack,STACK mystack)
		{
			if(Params.Count !=1) {
				mystack.RaiseError( STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name+"() takes 1 parameters, ie: "+this.Name+"(string thread).");
				return;
			}
			// Lowercases the name the same way as ThreadState, then returns 1 if the thread list
			// holds it and 0 otherwise.
			string myThread = SVUtils.GetStringFromComputable(paramStack.GetContents(Params[0])).ToLower();
			if(mystack.myInterp.threadList.ContainsKey(myThread)) {
				RS.sv = SVUtils.MakeInt64(1);
			}
			else {
				RS.sv = SVUtils.MakeInt64(0);
			}
		}
  }
}
