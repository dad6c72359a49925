/*
 * Implements toolTipKill by passing a window handle taken from the first argument to the rATStart
 * export of cfDLLCall.theDLL, along with a zero count, empty text and zero coordinates, and
 * returning the handle it gives back as a long.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik
{
	/// <summary>
	/// Closes a tooltip window.
	/// </summary>
	public sealed class cfToolTipKill : COREFunction
	{
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr DLLCallDelegate(int ParamCount, string szText, int x, int y, IntPtr oldHWND);
		
	    public static DLLCallDelegate DLLCall;


	    public override string Name {
	        get { return "toolTipKill"; }
	    }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
	        if (Params.Count != 1 && Params.Count != 2 && Params.Count != 3)
	        {
	            COREAccess.STACK_push(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Utilities.ExpectedFunctionParameters(GetType(), "Incorrect number of parameters, should be 1."));
	            return;
	        }
			// The unmanaged function is looked up once and cached in the static DLLCall field for
			// later calls.
			if (DLLCall == null)
	            DLLCall = cfDLLCall.theDLL.GetUnmanagedFunction<DLLCallDelegate>("rATStart");

	        string szText = "";
	        int x = 0;
	        int y = 0;
	        IntPtr hWnd = new IntPtr(0);
			// Only the first argument is read; a second or third is accepted but ignored.
			Sputtnik.ConvertIntPtr64(ref hWnd, COREAccess.Compute(Params[0], paramStack).GetDATAObj());
			IntPtr newHWND = DLLCall(0, szText, x, y, hWnd);
			RS.sv.SetValue((long)Sputtnik.ConvertIntPtr64(ref newHWND));
		}
	}
}
