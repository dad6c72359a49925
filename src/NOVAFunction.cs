/*
 * Implements script-callable core functions, each registered under the string its Name returns.
 * Every Call checks the parameter count, evaluates its parameters against paramStack, and writes
 * the result into RS.sv; bad input goes to mystack through setError. The functions cover starting
 * a process, preparsing a path, polling a network server or client for messages and connection
 * status, running a MySQL query, and probing a URL. mysql-fill returns a MySQLData object, which
 * holds the result table and a cursor for reading its rows in order.
 */
using System;
using System.Collections.Generic;

using Lidgren.Network;
using System.IO;
using System.Windows.Forms;
using System.Net;



namespace Sputnik {
	public sealed class cfRunShell : COREFunction {
	
		public cfRunShell() {}	
	
		public override string Name {get {return "run-shell";}}

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			// Accepts one to five parameters. Missing ones default to an empty argument list, an
			// empty working directory, window style -1 and error mode 0. The third parameter is
			// taken as the working directory.
			if ((Params.Count != 1) && (Params.Count != 2) && (Params.Count != 3) && (Params.Count != 4) && (Params.Count != 5)) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(utf8_str_cmd,[utf8_str_arglist],[x],[y],[WindowStyle],[ErrorMode])");return;}
			string cmd    = Computation.evaluate(Params[0]).sv_getString(paramStack);
			string arglist = Params.Count > 1 ? Computation.evaluate(Params[1]).sv_getString(paramStack) : "";
			string workdir = Params.Count > 2 ? Computation.evaluate(Params[2]).sv_getString(paramStack) : "";
			// The cast truncates toward zero, so a script value of 2.7 becomes window style 2.
			int windowstyle = Params.Count > 3 ? (int)Computation.evaluate(Params[3]).sv_getDouble(paramStack) : -1;
			int errorMode = Params.Count > 4 ? (int)Computation.evaluate(Params[4]).sv_getDouble(paramStack) : 0;
            SputnikProcess proc = new SputnikProcess(true, cmd, workdir, arglist, windowstyle, errorMode, false, 0);
			// The script receives the process as its id (0 if it did not start), not as an object
			// value.
			RS.sv._number = proc.Exec(mystack);
		}
	}



	public sealed class cfParsePath : COREFunction {
	
		public cfParsePath() {}	
	
		public override string Name {get {return "parse-path";}}

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(utf8_str_path)");return;}
			string path = Computation.evaluate(Params[0]).sv_getString(paramStack);
            path = Misc.preparsePath(path);
            RS.sv.SetValueSTRING(path);
		}
	}


	public sealed class cfSSRecv : COREFunction {
		public cfSSRecv() {}
		public override string Name {get {return "__network_receive";}}
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if ((Params.Count != 1)) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(server/client)");return;}
			// The result starts as 0, so a script can test it. It stays 0 when no message is
			// waiting, when the object is of the wrong kind, or when the try block throws before
			// SetList.
			RS.sv._number = 0;
			SputnikValue other = Computation.evaluate(Params[0]).sv_getSV(paramStack);			
			if ((other.type == SVType.OBJECT) && (other.svo_getType() == SVObjType.SERVER)) {
                
                try {
                    SputnikServer myServer = (SputnikServer)other.GetObject().oVal;
                    // sse_server_receive writes the message type and sender into the server
                    // object's own fields through out, so they stay there after the call. On
                    // success the script gets a list of the type, the sender connection as an
                    // object, its uniqueID and its remote IP address as text.
                    if (SSE.sse_server_receive(myServer.netServer, myServer.msgBuffer, out myServer.msgType, out myServer.msgSender)) {
                        RS.sv.SetList();                        

                        SVList list = RS.sv.AsList();
                        list.Clear();
                        list.Add(new SputnikValue((int)myServer.msgType));
                        list.Add(new SputnikValue(myServer.msgSender, SVObjType.OBJECT));
                        list.Add(new SputnikValue(myServer.msgSender.uniqueID));
                        list.Add(new SputnikValue(myServer.msgSender.RemoteEndPoint.Address.ToString()));
                    }
                } catch { }
                
			} else
			if ((other.type == SVType.OBJECT) && (other.svo_getType() == SVObjType.CLIENT)) {

                try {
                    SputnikClient myClient = (SputnikClient)other.GetObject().oVal;
                    // For a client, the list holds only the message type, because no sender is
                    // tracked.
                    if (SSE.sse_client_receive(myClient.netClient, myClient.msgBuffer, out myClient.msgType)) {
                        RS.sv.SetList();
                        SVList list = RS.sv.AsList();                        
                        list.Clear();
                        list.Add(new SputnikValue((int)myClient.msgType));
                    }
                } catch { }
                
            } else {
                // Only values that are server or client objects are handled; anything else sets an
                // error and leaves the result at 0.
                mystack.setError(STACKErrors.OBJECT_NULL, "Invalid object [Mismatched]");
            }
            
		}
	}



	public sealed class cfSSClientStatus : COREFunction {
		public cfSSClientStatus() {}
		public override string Name {get {return "__network_client_status";}}
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			// This only checks for at least one parameter. Each branch below checks the exact
			// count: two for a server (server and connection) and one for a client.
			if ((Params.Count < 1)) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(server)");return;}
            RS.sv._number = 0;
            SputnikValue svServer = Computation.evaluate(Params[0]).sv_getSV(paramStack);            
			if ((svServer.type == SVType.OBJECT) && (svServer.svo_getType() == SVObjType.SERVER)) {
				if ((Params.Count != 2)) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(server,connection)");return;}
                try {
                    SputnikValue svClient = Computation.evaluate(Params[1]).sv_getSV(paramStack);
                    SputnikServer myServer = (SputnikServer)svServer.GetObject().oVal;
                    // The second parameter must wrap a Lidgren NetConnection. Otherwise Release is
                    // called on that value and the result is 0.
                    if ((svClient.type == SVType.OBJECT) && (svClient.GetObject().oVal is NetConnection)) {
                        NetConnection connection = (NetConnection)svClient.GetObject().oVal;
                        // The result is the numeric value of the NetConnectionStatus enum, not a
                        // name.
                        RS.sv._number = (long)connection.Status;
                    } else {
                        svClient.Release();
                        RS.sv._number = 0;
                    }
                } catch {
                    RS.sv._number = 0;
                }
				return;
			} else if ((svServer.type == SVType.OBJECT) && (svServer.svo_getType() == SVObjType.CLIENT)) {
                if ((Params.Count != 1)) { mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "(client)"); return; }
                try
                {
                    SputnikClient myClient = (SputnikClient)svServer.GetObject().oVal;
                    RS.sv._number = (long)myClient.netClient.Status;
                } catch {
                    RS.sv._number = 0;
                }
				return;
			}
			// Reached only when the first parameter is neither a server nor a client object.
			mystack.setError(STACKErrors.OBJECT_NULL, "Invalid object / server / client");
		}
	}



	public sealed class cfMySQLFill : COREFunction {
		public cfMySQLFill() {}
		public override string Name {get {return "mysql-fill";}}
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if ((Params.Count != 2)) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(object,utf8_query)");return;}
			SputnikValue svp1 = Computation.evaluate(Params[0]).sv_getSV(paramStack);
			string query = Computation.evaluate(Params[1]).sv_getString(paramStack);
			if ((svp1.type == SVType.OBJECT) && (svp1.svo_getType() == SVObjType.MYSQL)) {
				MySQLObj obj = (MySQLObj)svp1.GetObject().oVal;
				System.Data.DataTable table = obj.Fill(query);
				// A null table from Fill makes the script result 0 instead of an object, so
				// callers can test it.
				if (table != null) {
					RS.sv.setObject(new MySQLData(table), SVObjType.MYSQLDATA);
				} else {
					RS.sv._number = 0;
				}
			} else {
				mystack.setError(STACKErrors.OBJECT_NULL, "Invalid MYSQL object");	
				RS.sv._number = 0;
			}
		}
	}

	// A MYSQLData object wraps a mysql-table. It encapsulates its rows and
	// columns and keeps a cursor for reading the rows one by one.
	public sealed class MySQLData {
		
		public System.Data.DataTable DATA;
		/// <summary>
		/// PTR is the index of the next row GetNextRow returns. It is 0 after construction and
		/// after ResetRows.
		/// </summary>
		public int PTR;
		
		/// <summary>
		/// Copied once at construction, so it lists the columns the table had at that moment.
		/// </summary>
		public List<System.Data.DataColumn> Columns;
		
		public MySQLData(System.Data.DataTable DATA) {
			this.DATA = DATA;
			this.PTR  = 0;

			this.Columns = new List<System.Data.DataColumn>();
			
			foreach (System.Data.DataColumn dc in this.DATA.Columns) {
				this.Columns.Add(dc);	
			}			
		}

		/// <summary>
		/// Afterward DATA and Columns are null, so Fields, Rows and GetNextRow would throw
		/// NullReferenceException. Call nothing else on the object after Dispose.
		/// </summary>
		public void Dispose() {
			this.DATA.Dispose();
			this.DATA = null;
			this.Columns.Clear();
			this.Columns = null;
		}
		
		public int Fields() {return this.DATA.Columns.Count;}
		
		public int Rows() {return this.DATA.Rows.Count;}
		
		public void ResetRows() {this.PTR = 0;}

		/// <summary>
		/// Reads forward only. With three rows and PTR at 0, successive calls return rows 0, 1 and
		/// 2 and then null until ResetRows. PTR is public, so a negative value is also caught and
		/// returns null.
		/// </summary>
		public System.Data.DataRow GetNextRow() {
			if (this.PTR < 0) {return null;}
			if (this.PTR >= this.DATA.Rows.Count) {
				return null;
			}
			System.Data.DataRow ret = this.DATA.Rows[this.PTR];
			this.PTR++;
			return ret;
		}

	}


	public sealed class cfHTTPFileExists : COREFunction {
		public cfHTTPFileExists() {}
		public override string Name {get {return "http-file-exists";}}
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {mystack.setError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + "(utf8_str)");return;}

			// Returns 1 only for a 200 OK reply to a HEAD request. Error statuses make GetResponse
			// throw a WebException, and non-HTTP schemes fail the HttpWebResponse cast; both are
			// caught and return 0.
			long retVal = 0;
			try {
				WebRequest req = WebRequest.Create(Computation.evaluate(Params[0]).sv_getString(paramStack));
				req.Method = "HEAD";
				// Sends the current process user's credentials, so servers that demand Windows
				// authentication can still answer.
				req.Credentials = CredentialCache.DefaultCredentials;
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse()) {
					if (resp.StatusCode == HttpStatusCode.OK) {
						retVal = 1;
					}	
                }
            } catch { }		
			RS.sv._number = retVal;
		}
	}
}
