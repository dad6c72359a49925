using System;

namespace Sputnik
{
    /// <summary>
    /// A started or opened process. Only the members that the window functions call.
    /// </summary>
    public partial class SputnikProcess
    {
        /// <summary>
        /// The access rights asked for when a process is opened (kernel32 OpenProcess).
        /// </summary>
        [Flags]
        public enum ProcessAccess : uint
        {
            Terminate = 0x0001,
            CreateThread = 0x0002,
            VMOperation = 0x0008,
            VMRead = 0x0010,
            VMWrite = 0x0020,
            DupHandle = 0x0040,
            SetInformation = 0x0200,
            QueryInformation = 0x0400,
            Synchronize = 0x00100000,
            AllAccess = 0x001F0FFF
        }
    }
}
