/*
 * Script-callable socket and MySQL functions, each a COREFunction whose Call checks the argument
 * count, reads arguments through paramStack.getRefValue, writes its result into RS.sv and reports
 * failures through mystack.setSTACKError. The socket functions need a first argument that is an
 * OBJECT of type SOCKET. They unwrap its SVSocket to a SputnikSocket and turn
 * ArgumentNullException, SocketException and any other exception into THROW errors, each with its
 * own message. MySQLConnect opens a connection and wraps it in a MySQLObj, whose methods share one
 * connection and one command under a lock.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// Sends a whole file over a script socket object and returns 1 on success.
    /// </summary>
    public sealed class  cfSocketSendFile : COREFunction
		{
			public override string Name
			{
				get
				{
					return "SocketSendFile";
				}
			}
		
			/// <return name="Success">True or 1 if success</return>
			/// <param name="ID">Socket Object</param>
			/// <param name="File">Object or String</param>
			public override void Call(ref Object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
			{
				// Anything other than exactly two arguments sets an error and returns before RS is
				// touched.
				if(Params.Count != 2)
				{
					mystack.setSTACKError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Localization.Message(this.Name, Const.Local_20));
					return;
				}
				// The default result is 0, so every failure path below leaves 0; only a completed
				// SendFile changes it to 1.
				RS.sv.setValue(0);

				SputnikValue temp = paramStack.getRefValue(Params[0]);

				// Both the value type and the object type must match before the cast to SVSocket
				// further down can succeed.
				if(temp.getType() == SVType.OBJECT && ((SVObjType)temp.getObjectType()) == SVObjType.SOCKET)
				{
					string filepath = paramStack.getRefValue(Params[1]).toString();
					// The path goes through General.FS before it is checked, so the empty test and
					// the existence test see the converted path.
					filepath = General.FS(filepath);
					if(!filepath.Equals(""))
					{
						if(FileSystem.FileExists(filepath))
						{
							SputnikSocket ID = ((SVSocket)temp.getVObject()).obj;
							try
							{
								// Socket.SendFile sends the file synchronously, so the script
								// waits here until the send finishes or throws.
								ID.socket.SendFile(filepath);
								RS.sv.setValue(1);
							}
							catch(System.ArgumentNullException ex)
							{
								mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4179, ex));
							}
							catch(System.Net.Sockets.SocketException ex)
							{
								mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4232, ex));
							}
							catch(Exception ex)
							{
								mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4273, ex));
							}
                            // The return comes after the try/catch, so send failures report only
                            // their THROW error and never the OBJECT_NULL error below.
                            return;
						}
					}
					// Reached only when the converted path is empty or names no existing file.
					mystack.setSTACKError(STACKErrors.OBJECT_NULL, Localization.Message(this.Name, Const.Local_61330));
				}
				else
				{
					mystack.setSTACKError(STACKErrors.OBJECT_NULL, Localization.Message(this.Name, Const.Local_4321));
				}

			}
		
		}
		
	/// <summary>
	/// Returns the operating-system handle of a script socket object as an integer, or 0 on
	/// failure.
	/// </summary>
	public sealed class  cfSocketHandle : COREFunction
		{
			public override string Name
			{
				get
				{
					return "SocketHandle";
				}
			}
		
			/// <return name="Success">True or 1 if success</return>
			/// <param name="ID">Socket Object</param>
			public override void Call(ref Object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
			{
				if(Params.Count != 1)
				{
					mystack.setSTACKError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Localization.Message(this.Name, Const.Local_2883));
					return;
				}
				RS.sv.setValue(0);

				SputnikValue temp = paramStack.getRefValue(Params[0]);

				if(temp.getType() == SVType.OBJECT && ((SVObjType)temp.getObjectType()) == SVObjType.SOCKET)
				{
					SputnikSocket ID = ((SVSocket)temp.getVObject()).obj;
					try
					{
						// Handle is an IntPtr; ToInt32 turns it into the script integer, and any
						// exception leaves the result at 0 with a THROW error set.
						RS.sv.setValue(ID.socket.Handle.ToInt32());
					}
					catch(System.ArgumentNullException ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4179, ex));
					}
					catch(System.Net.Sockets.SocketException ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4232, ex));
					}
					catch(Exception ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4273, ex));
					}
				}
				else
				{
					mystack.setSTACKError(STACKErrors.OBJECT_NULL, Localization.Message(this.Name, Const.Local_4321));
				}
			}
		
		}

    /// <summary>
    /// Blocks on a listening socket until a client connects, then returns the accepted connection
    /// as a new socket object.
    /// </summary>
    public sealed class cfSocketAccept : COREFunction
		{
			public override string Name
			{
				get
				{
					return "SocketAccept";
				}
			}
		
			/// <summary>
			/// Accepts a Socket (returns it)
			/// </summary>
			/// <return name="SocketObject">The new Socket</return>
			/// <param name="Socket">Socket Object</param>
			public override void Call(ref Object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
			{
				if(Params.Count != 1)
				{
					mystack.setSTACKError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Localization.Message(this.Name, Const.Local_2883));
					return;
				}
				RS.sv.setValue(0);

				SputnikValue temp = paramStack.getRefValue(Params[0]);

				// A value that is not an object is rejected here, and a non-socket object is
				// rejected in the else branch below; both set the same error and message.
				if(temp.getType() != SVType.OBJECT)
				{
					mystack.setSTACKError(STACKErrors.OBJECT_NULL, Localization.Message(this.Name, Const.Local_4321));
					return;
				}

				if (((SVObjType)temp.getObjectType()) == SVObjType.SOCKET)
				{
					try
					{
						SputnikSocket ID = ((SVSocket)temp.getVObject()).obj;
						// Accept blocks the caller until a connection arrives; the new
						// SputnikSocket is built from the listening wrapper and the accepted
						// Socket.
						SputnikSocket newSocket = new SputnikSocket(ID, ID.socket.Accept());
						// On success RS holds the new socket object; on any caught exception it
						// keeps the 0 set earlier.
						RS.sv.assign(newSocket, SVObjType.SOCKET);
					}
					catch(System.ArgumentNullException ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4179, ex)); 
					}
					catch(System.Net.Sockets.SocketException ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4232, ex)); 
					}
					catch(Exception ex)
					{
						mystack.setSTACKError(STACKErrors.THROW, new SputnikValue(this.Name, Const.Local_4273, ex)); 
					}
				}
				else
				{
					mystack.setSTACKError(STACKErrors.OBJECT_NULL, Localization.Message(this.Name, Const.Local_4321));
				}
				
			}
		
		}
    /// <summary>
    /// Opens a MySQL connection from host, user and password arguments and returns a MYSQL object,
    /// or 0 on any failure.
    /// </summary>
    public sealed class cfMySQLConnect : COREFunction
        {
            public override string Name
            {
                get
                {
                    return "MySQLConnect";
                }
            }

            /// <summary>
            /// Connects to a MySQL host, with port defined in Host
            /// </summary>
            /// <return name="MySQLObject">The new MySQL object</return>
            /// <param name="Host">IP or Host with the port defined (Example: db.example:3306</param>
            /// <param name="Password">DB User Password</param>
            /// <param name="User">DB User</param>
            public override void Call(ref Object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
            {
                // Arguments are read by position: index 0 is the host, 1 the user and 2 the
                // password.
                if (Params.Count != 3)
                {
                    mystack.setSTACKError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Localization.Message(this.Name, Const.Local_2934));
                    return;
                }
                string host = paramStack.getRefValue(Params[0]).toString();
                string user = paramStack.getRefValue(Params[1]).toString();
                string password = paramStack.getRefValue(Params[2]).toString();
                // This default port is used unless the host argument carries its own.
                string port = Const.Local_2960;

                // When the host contains the separator constant it is split on ':', so
                // "db.example:3306" gives host "db.example" and port "3306"; "a:b:c" splits into
                // three parts and returns 0 without connecting.
                if (host.Contains(Const.Local_2969))
                {
                    if (host.Split(':').Length == 2)
                    {
                        string[] w = host.Split(':');
                        host = w[0];
                        port = w[1];
                    }
                    else
                    {
                        RS.sv.setValue(0);
                        return;
                    }
                }
                // The connection string is joined from constant fragments around the host, port,
                // user and password values.
                string connection = Const.Local_2972 + host + Const.Local_2997 + port + Const.Local_3010 + user + Const.Local_3029 + password + Const.Local_3045;
                // Any exception from building or opening the connection is swallowed and ends at
                // the 0 result below, with no stack error set, unlike the socket functions.
                try
                {
                    MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(connection);
                    if (conn != null)
                    {
                        conn.Open();
                        MySQLObj obj = new MySQLObj(conn);
                        RS.sv.assign(obj, SVObjType.MYSQL);
                        return;
                    }
                }
                catch
                {
                }
                RS.sv.setValue(0);
            }
        }
        #region MYSQL
        /// <summary>
        /// Wraps one open MySQL connection with a single command object that is reused for every
        /// Query call.
        /// </summary>
        public sealed class MySQLObj
        {
            public MySql.Data.MySqlClient.MySqlConnection conn;
            public MySql.Data.MySqlClient.MySqlCommand cmd;
            /// <summary>
            /// ChangeDB, Query and Fill take this lock, so calls on one MySQLObj from several
            /// threads run one at a time over the shared conn and cmd.
            /// </summary>
            readonly object lockMySQL = new object();
            public MySQLObj(MySql.Data.MySqlClient.MySqlConnection conn)
            {
                lock (lockMySQL)
                {
                    this.conn = conn;
                    this.cmd = conn.CreateCommand();
                }
            }

            /// <summary>
            /// Each release step has its own try/catch so a failure in one still lets the later
            /// steps run; this method does not take the lock.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    cmd.Dispose();
                }
                catch
                {
                }
                try
                {
                    conn.Close();
                }
                catch
                {
                }
                try
                {
                    conn.Dispose();
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns true only when the connection reports the requested database afterwards;
            /// exceptions from ChangeDatabase reach the caller.
            /// </summary>
            public bool ChangeDB(string DBName)
            {
                lock (lockMySQL)
                {
                    conn.ChangeDatabase(DBName);
                    if (conn.Database.Equals(DBName))
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Runs a non-query on the shared command and returns LastInsertedId narrowed to int
            /// rather than the affected-row count; exceptions reach the caller.
            /// </summary>
            public int Query(string Query)
            {
                lock (lockMySQL)
                {
                    cmd.CommandText = Query;
                    int i = cmd.ExecuteNonQuery();
                    return (int)cmd.LastInsertedId;
                }
            }

            /// <summary>
            /// Each call uses a new adapter on the shared connection; a query with no rows gives an
            /// empty table, while any exception returns null, so callers must check for null.
            /// </summary>
            public DataTable Fill(string Query)
            {
                lock (lockMySQL)
                {
                    try
                    {
                        DataTable dt = new DataTable();
                        using (MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter(Query, conn))
                        {
                            int i = adapter.Fill(dt);
                        }
                        return dt;
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }
        #endregion
}
