/*
 * Implements winsettitle: it searches for windows matching a title and text, renames the first
 * match through SetWindowText, and returns 1 on success and 0 if nothing matched or the rename
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
	/// <summary>
	/// Set the name of a window that matches the given search criteria.
	/// </summary>
	public sealed class cfWinSetTitle : COREFunction
	{
		public cfWinSetTitle()
		{
		}

	    public override string Name {
	        get { return "winsettitle"; }
	    }
	    
	    public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
	    {
	        // Exactly three arguments are required: window title, window text and new title.
	        if (Params.Count != 3)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, expected (1) String and (2 optional) 2 Strings"));
	            return;
	        }

	        SputnikValue winSV = COREAccess.Compute(Params[0], paramStack);
			// When the first value carries an object, the search title becomes "ahk_group "
			// followed by that object; otherwise its plain string is used.
			string windowTitle = winSV.Object != null ? string.Concat("ahk_group ", winSV.Object, "") : winSV.StringValue;
	        
	        string wText = Params.Count > 1 ? COREAccess.Compute(Params[1], paramStack).StringValue : "";
	        string newTitle = COREAccess.Compute(Params[2], paramStack).StringValue;
	        List<WinFuncs.WindowItem> lwin = WinFuncs.WinSearch(windowTitle, wText);
		    if (lwin.Count > 0)
	        {
	            // Only the first window in the search result is renamed.
	            WinFuncs.WindowItem win = lwin[0];

	            if (WinFuncs.SetWindowText((IntPtr)win.HWND, newTitle))
		            RS.sv.SetValue(1);
		        else
		            RS.sv.SetValue(0);
	        }
	        else
	            RS.sv.SetValue(0);
		}
	}
}
