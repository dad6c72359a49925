/*
 * Lets a script log off, restart or power off Windows. It first enables the shutdown privilege on
 * the current process token, then passes the script's flags straight to ExitWindowsEx. The script
 * gets 1 when ExitWindowsEx reports success and 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Sputnik
{
	public sealed class cfShutdown : COREFunction
	{
		[DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ExitWindowsEx(int flg, int rea);

        /// <summary>
        /// Mirrors a one-entry TOKEN_PRIVILEGES for AdjustTokenPrivileges. Pack = 1 stops the long
        /// Luid being aligned to 8, which would otherwise add 4 padding bytes after Count and shift
        /// the fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        public const int SE_PRIVILEGE_ENABLED = 0x00000002;
        public const int TOKEN_QUERY = 0x00000008;
        public const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";

        // Flags to use in ExitWindows:
        public const int EWX_LOGOFF = 0x00000000;
        /// <summary>
        /// These flags combine with OR. For example, EWX_SHUTDOWN | EWX_FORCE = 5 asks for a forced
        /// shutdown.
        /// </summary>
        public const int EWX_SHUTDOWN = 0x00000001;
        public const int EWX_REBOOT = 0x00000002;
        public const int EWX_FORCE = 0x00000004;
        public const int EWX_POWEROFF = 0x00000008;
        public const int EWX_FORCEIFHUNG = 0x00000010;

		public override string Name
		{
			get { return "var Shutdown(int flags)"; }
		}
		
		public override void Call(ref dynamic myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if(Params.Count() != 1) {
				STACKPanic.PANIC(mystack, STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" expected 1 parameters.");
				return;
			}
			
			// The script's value goes to ExitWindowsEx unchanged, so scripts supply the EWX_
			// values above.
			int flags = (int)op.PEMDAS(Params[0],paramStack);
		  	TokPriv1Luid tkp; // Token privileges structure.
		  	// Get the shutdown token and enable the shutdown privilege:
		    IntPtr hproc = GetCurrentProcess();
		    IntPtr htok = IntPtr.Zero;
		    bool ok = OpenProcessToken(hproc,
			      TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok);
		    tkp.Count = 1;
		    tkp.Luid = 0;
		    tkp.Attr = SE_PRIVILEGE_ENABLED;
		    // Fills tkp.Luid with the local identifier of the shutdown privilege. A null host
		    // means the local system.
		    ok = LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tkp.Luid);
		    // Enables that privilege on the process token, which ExitWindowsEx needs for shutdown
		    // and reboot requests. Only ExitWindowsEx's result reaches the script; the results of
		    // the three setup calls are kept in ok and go nowhere.
		    ok = AdjustTokenPrivileges(htok, false, ref tkp, 0,
			      IntPtr.Zero, IntPtr.Zero);

		    // Do the job:
		    if (ExitWindowsEx(flags, 0))
			    RS.sv.set(1);
		    else
			    RS.sv.set(0);
		    
		}	
	}
}
