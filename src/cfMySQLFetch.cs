/*
 * Returns the next row of a MySQL result object as a list keyed by column name, with each cell
 * converted to a script value. Once no row comes back, or the argument is not such a result, it
 * returns integer 0.
 */
using System.Data;

namespace Sputnik
{
	public sealed class cfMySQLFetch : COREFunction
	{
		public cfMySQLFetch() { }

		// MySQLFetch(MySQLData r)
		public override string Name { get { return "MySQLFetch"; } }
		public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count != 1)
			{ mystack.INTERNALERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + core_strings.FUNCTION_WRONG_PARAM_COUNT); return; }

			SputnikValue obj = Params[0].Compute(paramStack);

			if ((obj.type == SVType.OBJECT) && (obj.GetObject().Type == SVObjType.MYSQLDATA))
			{
				MySQLData r = (MySQLData)(obj.GetObject().oVal);

				System.Data.DataRow row = r.GetNextRow();

				// A null row ends fetching: the script gets 0 rather than a list, which a fetch
				// loop can test for.
				if (row != null)
				{
					RS.sv.Clear();
					SVList retval = RS.sv.AsList();
					retval.Clear();

					foreach (DataColumn dc in r.Columns)
						retval.Add(dc.ColumnName, (Server.ConvertValueToSV(row[dc])));
				}
				else
					RS.sv.SetValueINT32(0); // Return 0, not null
			}
			else
			{
				mystack.INTERNALERROR(STACKErrors.OBJECT_NULL, "MySQLFetch" + core_strings.MYSQL_NON_EXISTING_RESULT);
				// The error is reported, yet the call still returns 0, the same value as when no
				// row is left.
				RS.sv.SetValueINT32(0); // Return 0, not null
			}
		}
	}
}
