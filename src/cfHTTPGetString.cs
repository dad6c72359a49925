/*
 * Fetches the resource at the URL given as the single script argument with a WebClient and returns
 * its whole body as a string. A wrong argument count raises an internal error instead, and any
 * failure during the request yields an empty string.
 */
using System;
using System.Net;

namespace Sputnik
{
	public sealed class cfHTTPGetString : COREFunction
	{
		public cfHTTPGetString() { }

		// HTTPGetString(string url)
		public override string Name { get { return "HTTPGetString"; } }
		public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count != 1)
			{ mystack.INTERNALERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + core_strings.FUNCTION_WRONG_PARAM_COUNT); return; }

			// Stays empty if the request throws, because the catch swallows the error.
			string returnstr = "";

			try
			{
				System.Net.WebClient wc;
				wc = new System.Net.WebClient();
				wc.Headers.Add("X-Placeholder-Name", "placeholder-value");
				System.IO.Stream strPage = wc.OpenRead(Params[0].Compute(mystack).ToString());
				System.IO.StreamReader sr = new System.IO.StreamReader(strPage);

				returnstr = sr.ReadToEnd();

				strPage.Close();
				sr.Close();
				wc.Dispose();

				wc = null;
				sr = null;
				strPage = null;
			}
			catch
			{
			}

			RS.sv.SetValueSTRING(returnstr);
		}
	}
}
