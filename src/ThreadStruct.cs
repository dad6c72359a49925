/*
 * Groups a Thread with its suspend flag, name and stack state; struct copies share that Thread.
 */
using System.Threading;

namespace Sputnik
{
	public struct ThreadStruct
	{
		public bool bSuspend;
		public string name;
		public Thread thread;
		
		// stack data
		public ReturnStruct ReturnState;
		public STACK myStack;
	}
}
