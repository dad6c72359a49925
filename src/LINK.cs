/*
 * Plain holder bundling declarations, a parameter value, stack and return record.
 */
using System.Collections.Generic;
namespace Sputnik
{
	public sealed class LINK
	{
		public List<Computable> decls;
		public SputnikValue paramSV;
		public STACK myStack;
		public ReturnStruct myRS;
	}
}
