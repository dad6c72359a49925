using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Transactions;
using Singletons;

namespace Sputnik
{
	/// <summary>
	/// The break statement for ending a loop.
	/// </summary>
	public sealed class Break : Computable
	{
		public SputnikValue				mySV;

		/// <summary>
		/// The break statement for ending a loop.
		/// </summary>
		[bsn.GoldParser.Semantic.Rule("<Normal Stm> ::= ~Break ~';'")]
		public Break()
		{
			this.mySV = new SputnikValue("");
		}

		/// <summary>
		/// Gets whether this is a control statement or not.
		/// </summary>
		public override ComputableType	cType																	{ get { return ComputableType.GENERIC; } }

		/// <summary>
		/// Builds <code>Break</code>.
		/// </summary>
		/// <param name="RS">The <code>ReturnStruct</code> with the return value.</param>
		/// <param name="mystack">The running thread's <code>STACK</code>.</param>
		public override void			Build(ref ReturnStruct RS, STACK mystack)								{ RS.sv.CloneSV(SputnikValue.getVar(this, mystack)); RS.flag = ReturnFlag.BREAK; }

		/// <summary>
		/// Frees <code>Break</code>'s resources.
		/// </summary>
		public override void			FreeMEM()																{ SputnikValue.freeSV(this.mySV); }

		/// <summary>
		/// Converts this object to a <code>SputnikValue</code>.
		/// </summary>
		/// <param name="mystack">The current thread's STACK.</param>
		/// <returns>The <code>SputnikValue</code> copy of this object.</returns>
		public override SputnikValue	GetSV( STACK mystack )													{ SputnikValue.setval(this.mySV, ""); return mySV; }
	}

	/// <summary>
	/// A comma seperated list of expressions.
	/// </summary>
	public sealed class Expressions : XToken
	{
		public List<Computable>								objList;

		/// <summary>
		/// A comma seperated list of expressions.
		/// </summary>
		/// <param name="decl">The declaration.</param>
		/// <param name="comma">The comma.</param>
		/// <param name="nextDecls">The next comma separated list of declarations.</param>
		[bsn.GoldParser.Semantic.Rule("<Expressions> ::= <Expression> ',' <Expressions>")]
		public Expressions(Computable decl,
						   XToken comma,
						   XToken nextDecls)
		{
			if(this.objList == null) this.objList = new List<Computable>();
			// A null first expression leaves the list empty, and the tail is then dropped as well.
			if(decl != null)
			{
				if(nextDecls is Expressions)
				{
					if(((Expressions)nextDecls).objList == null) ((Expressions) nextDecls).objList = new List<Computable>();
					((Expressions)nextDecls).objList.Insert(0, decl);
					// The outer node shares the inner node's list rather than copying it, so every
					// level of a nested chain ends up pointing at one list holding all
					// expressions.
					this.objList = ((Expressions)nextDecls).objList;
				}
				else
				{
					// At the innermost level the tail is a single expression, not a list, so both
					// items are added in order; a tail that is not a Computable makes the cast
					// throw.
					this.objList.Add(decl);
					this.objList.Add((Computable)nextDecls);
				}
			}
		}
	}
	#region FunctionOSWin

	/// <summary>
	/// Gets the control handle that has keyboard focus.
	/// </summary>
	/// <param name="List<Computable>">1: The window title or hWnd to search, 2: optional additional window criteria.</param>
	public sealed class cfControlGetFocus : COREFunction
	{
		public			cfControlGetFocus()																		: base() { }
		public override string								Name													{ get { return StringPool.ReadString(32740); } }

		/// <summary>
		/// The Build for thisobject.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This same function can handle 32 or 64 bit compilations because it's only dealing with <code>IntPtr</code>. This function allows the user to get the currently focused control of the specified window. The control or host window with keyboard focus is located and returned as a string. The current thread must share input with the focused control's thread.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// Only one or two arguments are accepted: the window, and optional extra criteria.
			if(Params.Count != 1 && Params.Count != 2) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(3491))); return; }
			SputnikValue						hWND																= SputnikValue.getVar(Params[0], paramStack);
			// A numeric argument is treated as a window handle and formatted into a title string,
			// so one search path serves both handles and titles.
			string								title																= hWND.IsNumeric() ? CString.format(StringPool.ReadString(3015), (long)hWND, StringPool.ReadString(3028)) : SputnikValue.getstr(hWND);
			// Without the second argument the extra criteria are empty, so matching rests on the
			// title alone.
			string								state																= Params.Count > 1 ? SputnikValue.getstr(SputnikValue.getVar(Params[1], paramStack)) : "";
			List<WinFuncs.WindowItem>			hWNDs																= WinFuncs.getHWNDS(title, state, StringPool.ReadString(32771));
			if(hWNDs.Count > 0)
				{
				// Only the first matching window is examined when the title and criteria match
				// several.
				WinFuncs.WindowItem				hCtrl																= hWNDs[0];
				IntPtr							threadwnd															= hCtrl.HWND;
				IntPtr							result																= IntPtr.Zero;
				// The lock is shared with cfSendKeys, so no key sending can run while input is
				// attached to another thread here.
				lock(cfSendKeys.myLock)
				{
					// Attaching input to the target window's thread is needed because focus can
					// only be read for a thread that shares input with the caller; the detach must
					// follow even when nothing is focused.
					WinFuncs.AttachWnd(threadwnd, true);
					result															= WinFuncs.GetFocus();
					WinFuncs.AttachWnd(threadwnd, false);
				}
				SputnikValue.setval(RS.sv, WinFuncs.getStringFromhWND(threadwnd, result));
			}
			else
			{
				// Zero is returned when no window matches, so callers tell "not found" from a
				// control string by type.
				SputnikValue.setval(RS.sv, 0L);
			}
		}
		#endregion //FunctionOSWin
	}

	/// <summary>
	/// Check if variable is a numeric value.
	/// </summary>
	/// <param name="List<Computable>">1: The Num variable to check.</param>
	public sealed class cfIsVarNumber : COREFunction
	{
		public			cfIsVarNumber()																			: base() { }
		public override string								Name													{ get { return StringPool.ReadString(32796); } }

		/// <summary>
		/// The Build for thisobject.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function returns 1 if the given variable holds a number, otherwise 0.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// Exactly one argument is accepted.
			if(Params.Count != 1) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(3051))); return; }
			SputnikValue						hWND = SputnikValue.getVar(Params[0], paramStack);
			// The test is on the value's numeric kind, so the result is 1 or 0 and never an error.
			if(hWND.IsNumeric())
				{
				SputnikValue.setval(RS.sv, 1L);
			}
			else
			{
				SputnikValue.setval(RS.sv, 0L);
			}
		}
	}

	#region FunctionThreading

	/// <summary>
	/// Kills a running thread by its name.
	/// </summary>
	/// <param name="List<Computable>">1: The name of the thread to kill.</param>
	public sealed class cfThreadKill : COREFunction
	{
		public			cfThreadKill()																			: base() { }
		public override string								Name													{ get { return StringPool.ReadString(32819); } }

		/// <summary>
		/// The Build for this object.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function aborts the named thread and frees its resources.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 1) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(3051))); return; }
			string								qName																= SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack));
			if(mystack.myInterp.threadList.ContainsKey(qName)) //Thread Name Exists
			{
				ThreadStruct					thr																	= mystack.myInterp.threadList[qName];
				// The entry is removed from the table before the thread is aborted, so the name is
				// free for reuse at once and a second kill with the same name reports that it does
				// not exist.
				mystack.myInterp.threadList.Remove(thr);
				// Abort is requested before the return value and stack are freed, so the thread is
				// not left running on a stack that has already been released.
				thr.thread.Abort();
				SputnikValue.freeSV(thr.ReturnState.sv);
				thr.name														= null;
				thr.myStack.Dispose();
				// The references are cleared so this record no longer points at the freed stack or
				// name.
				thr.myStack														= null;
				SputnikValue.setval(RS.sv, 1L);
			}
			else
			{
				SputnikValue.setval(RS.sv, 0L);
				// The 0 result is set before the error is raised, so the result is already set
				// when the error is raised.
				mystack.throwERROR(STACKErrors.THREAD_DOES_NOT_EXIST, CString.format(this.Name, StringPool.ReadString(32840), qName, StringPool.ReadString(32879)));
			}
		}
	}
	#endregion //FunctionThreading

	#region FunctionString

	/// <summary>
	/// An char array index.
	/// </summary>
	public sealed class cfStrIndex : COREFunction
	{
		public			cfStrIndex()																				: base() { }
		public override string								Name													{ get { return StringPool.ReadString(32912); } }  

		/// <summary>
		/// The character of the string at the index (counted from 0), or "" outside the string.
		/// </summary>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 2) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, "(string, index)")); return; }
			string								str																	= SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack));
			int									index																= SputnikValue.getint(SputnikValue.getVar(Params[1], paramStack));
			SputnikValue.setval(RS.sv, (index >= 0 && index < str.Length) ? str[index].ToString() : "");
		}
	}

	/// <summary>
	/// Replaces occurrences of a pattern in a string, optionally as a regular expression and with a limit on the number of replacements.
	/// </summary>
	/// <param name="getParams()">3-5: 1) Subject string; 2) Replacement matching pattern; 3) Replacement string; 4) optional flag to treat the pattern as a regular expression; 5) Repeat replace factor limit.</param>
	public sealed class cfReplace : COREFunction
	{
		public			cfReplace()																				: base() { }
		public override string								Name													{ get { return StringPool.ReadString(32929); } }  

		/// <summary>
		/// The Build for this object.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function returns the subject string with the pattern replaced.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 3 && Params.Count != 4 && Params.Count != 5) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(32944))); return; }
			string								subject																= SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack));
			string								pattern																= SputnikValue.getstr(SputnikValue.getVar(Params[1], paramStack));
			string								replace																= SputnikValue.getstr(SputnikValue.getVar(Params[2], paramStack));
			// Any value above zero turns on regex mode; zero or a negative number keeps a plain
			// text match.
			bool								isRegEx																= (Params.Count > 3 ? (SputnikValue.getint(SputnikValue.getVar(Params[3], paramStack)) > 0) : false);
			// -1 is passed when no limit is given; the limit value itself is passed through to
			// Ext.StringReplace unchanged.
			int									repeat																= (Params.Count > 4 ? SputnikValue.getint(SputnikValue.getVar(Params[4], paramStack)) : -1);
			
			SputnikValue.setval(RS.sv, Ext.StringReplace(subject, pattern, replace, isRegEx, repeat));
		}
	}
	
	/// <summary>
	/// Pads a string by another until their are numchar units on the left of the line.
	/// </summary>
	/// <param name="getParams()">3: 1) Original string; 2) Padding fill text; 3) Number of characters to pad to in string length.</param>
	public sealed class cfPadLeft : COREFunction
	{
		public			cfPadLeft()																				: base() { }
		public override string								Name													{ get { return StringPool.ReadString(33001); } }  

		/// <summary>
		/// The Build for this object.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function returns the string padded on the left with the first character of the fill text.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 3) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(2974))); return; }
			string								C					= SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack));
			string								S					= SputnikValue.getstr(SputnikValue.getVar(Params[1], paramStack));
			// This is the total length wanted, not the number of fill characters to add.
			int									N					= SputnikValue.getint(SputnikValue.getVar(Params[2], paramStack));
			
			// Only the first character of the fill text is used, so "ab" pads with 'a'. For
			// example, "7" with fill "0" and width 3 gives "007". An empty fill returns the string
			// unchanged. A width no larger than the current length also leaves it as is, and a
			// negative width makes PadLeft throw.
			if(S.Length > 0) SputnikValue.setval(RS.sv, C.PadLeft(N, S[0])); else SputnikValue.setval(RS.sv, C);
		}
	}
	
	/// <summary>
	/// Lowercase the first char of a string only.
	/// </summary>
	/// <param name="getParams()">1: Subject string</param>
	public sealed class cfLCFirst : COREFunction
	{
		public			cfLCFirst()																				: base() { }
		public override string								Name													{ get { return StringPool.ReadString(33016); } }  

		/// <summary>
		/// The Build for this object.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function returns the converted string.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 1) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(3051))); return; }
			string								subject																= Ext.LowerFirst(SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack)));
			SputnikValue.setval(RS.sv, subject);
		}
	}

	#endregion //FunctionString

	/// <summary>
	/// Gets a list of available functions.
	/// </summary>
	/// <param name="List<Computable>">No parameters, 1: A regular expression or a function name to filter the list by.</param>
	public sealed class cfFunctionList : COREFunction
	{
		public			cfFunctionList()																		: base() { }
		public override string								Name													{ get { return StringPool.ReadString(33031); } }

		/// <summary>
		/// The Build for thisobject.
		/// </summary>
		/// <param name="RS">The returned <code>ReturnStruct</code>.</param>
		/// <param name="Params">In this case, the engine passes the parameters as <code>SVListLL</code> structure. This function returns a list with the names of the available functions, optionally filtered by a regular expression or by a name.</param>
		public override void			Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count != 0 && Params.Count != 1) { mystack.throwERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, CString.format(this.Name, StringPool.ReadString(4667))); return; }
			// The previous result value is released before being reused as a list, so any old
			// content of the return slot does not leak into the list.
			SputnikValue.freeSV(RS.sv);
			SVList								list																= RS.sv.AsList();
			// The list is cleared as well, so a list left over in the return value never adds
			// stale names to the result.
			list.Clear();
			
			if(Params.Count > 0)
			{
				// A regex literal is recognised by its node type before evaluation; any other
				// argument, even a string holding a pattern, is compared as an exact name.
				if(Params[0].cType == ComputableType.REGEX)
				{
					RegexVariable				preg	= (RegexVariable) Params[0];
					// The pattern options are compiled once before the loop, not again for each
					// function name.
					preg.Recompile(paramStack);
					List<Function>				fList	= mystack.myInterp.fList;
					foreach (Function				function in fList)
						{
						string					value	= function.ID.ToString();
						if(preg.DoMatch(value, mystack))
							{
								SVList.Add(list, SputnikValue.newstr(value));
						}
					}
				}
				else
				{
					string						search	= SputnikValue.getstr(SputnikValue.getVar(Params[0], paramStack));
					List<Function>				fList	= mystack.myInterp.fList;
					foreach (Function				function in fList)
						{
						string					value	= function.ID.ToString();
						// The comparison is exact and case-sensitive, so the result has at most
						// one entry unless the function table holds duplicate names.
						if(value == search)
							{
								SVList.Add(list, SputnikValue.newstr(value));
						}
					}
				}
			}
			else
			{
				// With no argument every function name is returned, in the table's order.
				List<Function>					fList	= mystack.myInterp.fList;
				foreach (Function					function in fList)
					SVList.Add(list, SputnikValue.newstr(function.ID.ToString()));
			}
		}
	}
}
