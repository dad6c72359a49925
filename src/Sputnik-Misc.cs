/*
 * These are script-callable built-ins. Each one checks its parameter count, reads its arguments
 * through getFromStack, and writes its result into RS.sv or reports a problem through
 * mystack.SetError. They stop the script with a message, poll for a running process, open a
 * Lidgren client connection that sends a hail string, receive from or close a socket, and close a
 * MySQL connection. The socket and MySQL functions act only on an OBJECT value whose object tag
 * matches the expected kind. Any other value gets an OBJECT_NULL error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;

namespace Sputnik {
	public sealed class cfDie: COREFunction {
		public cfDie() {}
		
		public override string Name { get { return "es.exit"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string to output);");
				return;
			}
			
			// The exit flag is raised before the message is handed to Error, so the flag is
			// already set while Error runs.
			Parser.Instance.bExitOnError = true;
			Parser.Instance.Error(cStr(getFromStack(Params[0], paramStack)));
		}
	}
	
	public sealed class cfProcessWait: COREFunction {
		public cfProcessWait() {}
		
		public override string Name { get { return "es.processwait"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1 && Params.Count != 2) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string command);");
				return;
			}
			
			SputnikValue command = this.getFromStack(Params[0], paramStack);
			// The result is turned into an empty list before the search begins.
			RS.sv.SetList();
			SVList ret = RS.sv.AsList();
			ret.Clear();
			
			// Without a second argument, limit is false and the loop polls until a match appears.
			// With a count of 3, the process list is checked 4 times with 3 sleeps of 250 ms,
			// about 750 ms in all. A count of 0 or less checks once and gives up.
			int loop = Params.Count == 2 ? this.cInt(this.getFromStack(Params[1], paramStack)) : 0;
			bool limit = Params.Count == 2;
			
			while (true) {
				List<ProcessFuncs.ProcessItem> procs = ProcessFuncs.finder(command);
				
				if (procs.Count > 0) {
					// Only the first match's PID is returned. The fallback 0 below means no
					// process was found.
					RS.sv[0] = procs[0].PID.ToInt64();
					return;
				}
				
				if (limit) {
					if (loop <= 0) {
						break;
					} else {
						loop--;
					}
				}
				
				Thread.Sleep(250);
			}
			
			RS.sv[0] = 0L;
		}
	}
	
	public sealed class cfSSConnect: COREFunction {
		public cfSSConnect() {}
		
		public override string Name { get { return "ssconnect"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 3 && Params.Count != 4) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string IP, int PORT, string NAME);");
				return;
			}
			
			try {
				string ip = cStr(getFromStack(Params[0], paramStack));
				int port = cInt(getFromStack(Params[1], paramStack));
				string connstr = cStr(getFromStack(Params[2], paramStack));
				
				// The name defaults to "CLIENT" when no fourth argument is given. It becomes the
				// NetConfiguration identifier.
				string name = "CLIENT";
				
				if (Params.Count > 3) {
					name = cStr(getFromStack(Params[3], paramStack));
				}
				
				// The client object is stored in the result before Join runs. A failure while
				// reading arguments, constructing the client or joining falls into the catch.
				SputnikClient SC = COREFuncs.SSConnect(port, ip, name);
				RS.sv.SetValueOBJECT(SC, SVObjType.CLIENT);
				SC.Join(connstr);
			} catch {
				RS.sv[0] = 0L;
			}
		}
		
	}
	
	/// <summary>
	/// Wraps one Lidgren NetClient that is started in the constructor. Join must be called
	/// afterwards to connect it to IP and PORT.
	/// </summary>
	public sealed class SputnikClient {
		public int PORT;
		public string NAME;
		public string IP;
		
		public NetClient netClient;
		public NetBuffer msgBuffer;
		public NetMessageType msgType;
		
		
		public SputnikClient(int PORT, string IP, string NAME) {
			this.PORT = PORT;
			this.IP = IP;
			this.NAME = NAME;
			
			NetConfiguration netClientConfig = new NetConfiguration(this.NAME);
			netClient = new NetClient(netClientConfig);
			// ConnectionRejected messages are enabled so that a server's refusal reaches the
			// client as a message.
			netClient.SetMessageTypeEnabled(NetMessageType.ConnectionRejected, true);
			netClient.Start();
			msgBuffer = netClient.CreateBuffer();
			msgType = NetMessageType.None;
		}
		
		public void Join(string connstr) {
			IPAddress address;
			// A host name is resolved to its first IPv4 address. A name without one leaves
			// address null, and the IPEndPoint constructor then throws, which the ssconnect
			// catch turns into a return of 0.
			address = SputnikSocket.AddressOf(IP, AddressFamily.InterNetwork);
			IPEndPoint SERVER = new IPEndPoint(address, this.PORT);
			
			// The connection string is written into a hail buffer. Its bytes go out with the
			// connect request.
			NetBuffer hail = netClient.CreateBuffer();
			hail.Write(connstr);

			netClient.Connect(SERVER, hail.ToArray());
		}
	}
	
	public sealed class cfSocketReceive: COREFunction {
		public cfSocketReceive() {}
		
		public override string Name { get { return "socket.receive"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1 && Params.Count != 2) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string command);");
				return;
			}
			
			RS.sv.SetList();
			SVList ret = RS.sv.AsList();
			ret.Clear();
			
			SputnikValue socket = getFromStack(Params[0], paramStack);
			
			if (socket.OT == SVType.OBJECT && socket.OB.OO == SVObjType.SOCKET) {
				// The default buffer size is 1024 bytes.
				int buffSize = Params.Count == 2 ? this.cInt(getFromStack(Params[1], paramStack)) : 1024;
				
				SputnikSocket s = COREFuncs.GetSocket(socket.OB);
				
				try {
					byte[] buff = new byte[buffSize];
					
					for (int i = 0; i<buff.Length; i++) {
						buff[i] = 0;
					}

					// The result list holds the byte count and the whole buffer. For example,
					// receiving 10 bytes into a 1024-byte buffer returns 10 and a 1024-byte binary
					// value in which only the first 10 bytes carry data.
					int nbytes = s.socket.Receive(buff);
					
					ret.Add(COREFuncs.CreateSV(nbytes));
					ret.Add(COREFuncs.CreateSV(buff, SVObjType.BINARY));
				} catch(ArgumentNullException ane) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": ArgumentNullException: " + ane.Message);
				} catch(SocketException se) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": SocketException: " + se.Message);
				} catch(Exception e) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": Exception: " + e.Message);
				}
			} else {
				mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + ": Object was null.");
			}
		}
	}
	
	public sealed class cfSocketClose: COREFunction {
		public cfSocketClose() {}
		
		public override string Name { get { return "socket.close"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1 && Params.Count != 2) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string command);");
				return;
			}
			
			// The result starts as failure (0) and becomes 1 only after the shutdown or close
			// succeeds.
			RS.sv[0] = 0L;
			SputnikValue socket = getFromStack(Params[0], paramStack);
			
			if (socket.OT == SVType.OBJECT && socket.OB.OO == SVObjType.SOCKET) {
				var s = COREFuncs.GetSocket(socket.OB);
				
				try {

					// A positive how is cast to SocketShutdown, where 1 is Send and 2 is Both.
					// Because Receive is 0 in that enum, a 0 or missing argument closes the socket
					// instead of shutting down receiving.
					int how = Params.Count > 1 ? this.cInt(getFromStack(Params[1], paramStack)) : 0;
					
					if (how > 0) {
						s.socket.Shutdown((SocketShutdown)how);
					} else {
						s.socket.Close();
					}
					
					RS.sv[0] = 1L;
				} catch(ArgumentNullException ane) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": ArgumentNullException: " + ane.Message);
				} catch(SocketException se) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": SocketException: " + se.Message);
				} catch(Exception e) {
					mystack.SetError(STACKErrors.THROW, this.Name + ": Exception: " + e.Message);
				}
			} else {
				mystack.SetError(STACKErrors.OBJECT_NULL, this.Name + ": Object was null.");
			}
		}
	}
	
	public sealed class cfMySQLClose: COREFunction {
		public cfMySQLClose() {}
		
		public override string Name { get { return "mysql.close"; } }
		
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			if (Params.Count != 1) {
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + ": Syntax: (string to output);");
				return;
			}
			
			SputnikValue mysql = getFromStack(Params[0], paramStack);
			
			// Only a value tagged MYSQL is closed. Anything else sets an error and returns 0.
			if (mysql.OT == SVType.OBJECT && mysql.OB.OO == SVObjType.MYSQL) {
				MySQLObj myobj = COREFuncs.GetMySQL(mysql.OB);

				COREFuncs.CloseMySQL(myobj);
				// The value is cleared after closing, so the script variable cannot reach the
				// closed connection again.
				mysql.ReInit();
				
				RS.sv[0] = 1L;
			} else {
				mystack.SetError(STACKErrors.OBJECT_NULL, "mysql.close: Unable to find MySQL object.");
				RS.sv[0] = 0L;
			}
		}
	}
}
