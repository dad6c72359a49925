/*
 * Four script-callable core functions: sending a byte buffer over a socket to an address and port,
 * testing whether a socket's peer is still connected, moving the mouse under a shared lock, and
 * copying a string into unmanaged memory and returning its address as a number. Each one checks
 * its argument count, pops arguments from paramStack, writes its result into RS.sv.sv_num, and
 * reports failures through mystack.ThrowError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Sputnik
{
	/// <summary>
	/// Provides socket.sendTo(socket, address, port, binary, [size, [flags]])
	/// </summary>
	public sealed class cfSocketSendTo:COREFunction
	{
		public override String Name { get { return "socket.sendTo"; } }

		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			// The arguments are socket, address, port and binary, then an optional size and, only
			// when a size is given, an optional flag name.
			if (Params.Count() != 4 && Params.Count() != 5 && Params.Count() != 6)
			{
				mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, String.Concat(displayName, "socket.sendTo"));
				return;
			}

			// The result starts at 0, so every error path, and a size rejected below, returns 0
			// bytes sent.
			RS.sv.sv_num = 0;

			SputnikValue socketObj = paramStack.pop(Params[0]);

			if (socketObj.sv_type == SVType.OBJECT && socketObj.obj.o_type == SVObjType.SOCKET)
			{
				String address = paramStack.pop(Params[1]).getString();
				int port = paramStack.pop(Params[2]).getInt();

				IPEndPoint endPoint;
				try
				{
					IPAddress addr;
					// Text that does not parse as an IP address is resolved as a host name. With no
					// address of the socket's family addr stays null and the IPEndPoint constructor
					// throws, which the catch reports as a parse error.
					addr = SputnikSocket.AddressOf(address, socketObj.obj.Get<SputnikSocket>().socket.AddressFamily);
					endPoint = new IPEndPoint(addr, port);
				}
				catch (Exception e)
				{
					// Any exception lands here, including an ArgumentOutOfRangeException from
					// IPEndPoint when the port is outside 0..65535.
					mystack.ThrowError(STACKErrors.NONE, String.Concat(displayName, "Error parsing IP ", address, "!"));
					return;
				}

				SputnikValue binaryObj = paramStack.pop(Params[3]);

				if (binaryObj.sv_type == SVType.OBJECT && binaryObj.obj.o_type == SVObjType.BINARY)
				{
					SputnikSocket mySocket = socketObj.obj.Get<SputnikSocket>();
					byte[] binary = binaryObj.obj.Get<byte[]>();
					try
					{
						// With five or six arguments the size-limited overload is used; the flag
						// name is checked before the size is read, so an unknown flag aborts
						// before any send.
						if (Params.Count() > 4)
						{
							SocketFlags flags = SocketFlags.None;
							if (Params.Count() > 5)
							{
								String socketDict = paramStack.pop(Params[5]).getString();
								// Matching is exact and case-sensitive against the SocketFlags
								// names, and only one flag can be chosen, never a combination.
								switch (socketDict)
								{
									case "None": flags = SocketFlags.None; break;
									case "Broadcast": flags = SocketFlags.Broadcast; break;
									case "ControlDataTruncated": flags = SocketFlags.ControlDataTruncated; break;
									case "DontRoute": flags = SocketFlags.DontRoute; break;
									case "MaxIOVectorLength": flags = SocketFlags.MaxIOVectorLength; break;
									case "Multicast": flags = SocketFlags.Multicast; break;
									case "OutOfBand": flags = SocketFlags.OutOfBand; break;
									case "Partial": flags = SocketFlags.Partial; break;
									case "Peek": flags = SocketFlags.Peek; break;
									case "Truncated": flags = SocketFlags.Truncated; break;
									default: // UNKNOWN FLAGS
										mystack.ThrowError(STACKErrors.NONE, String.Concat(displayName, "Unknown flag type '", socketDict, "!"));
										return;
								}

							}
							int bytes = paramStack.pop(Params[4]).getInt();
							// The size must be positive and no larger than the buffer. For a
							// 10-byte buffer, a size of 0 or 12 sends nothing and returns 0
							// without an error.
							if (bytes > 0 && binary.Length >= bytes)
								RS.sv.sv_num = mySocket.socket.SendTo(binary, bytes, flags, endPoint);
						}
						else
						{
							// The whole buffer is sent with no flags.
							RS.sv.sv_num = mySocket.socket.SendTo(binary, endPoint);
						}
					}
					catch (ArgumentNullException e)
					{
						mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "argument_null", e.Message));
					}
					catch (SocketException e)
					{
						mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "COmodule_Socket.166", e.Message)); // SocketException
					}
					catch (Exception e)
					{
						mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "COmodule_Socket.171", e.Message));
					}
				}
				else // binary is null
				{
					// This is reached when the fourth argument is not a binary object.
					mystack.ThrowError(STACKErrors.OBJECT_NULL, String.Concat(displayName, "COmodule_Socket.178"));
				}
			}
			else // socket is null
			{
				mystack.ThrowError(STACKErrors.OBJECT_NULL, String.Concat(displayName, "COmodule_Socket.189"));
			}
		}
	}

	/// <summary>
	/// Provides socket.connected(socket)
	/// </summary>
	public sealed class cfSocketConnected:COREFunction
	{
		/// <summary>
		/// This is the timeout in microseconds for Socket.Poll, so 1000 is 1 ms; it is static and
		/// applies to every call.
		/// </summary>
		public static int SocketConnectedPoll = 1000;
		public override String Name { get { return "socket.connected"; } }

		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count() != 1)
			{
				mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, String.Concat(displayName, "socket.connected"));
				return;
			}

			SputnikValue socketObj = paramStack.pop(Params[0]);

			if (socketObj.sv_type == SVType.OBJECT && socketObj.obj.o_type == SVObjType.SOCKET)
			{
				SputnikSocket mySocket = socketObj.obj.Get<SputnikSocket>();
				try
				{
					// SelectRead polls true when data is readable or the connection has been
					// closed or reset. Adding Available == 0 separates the closed case. A peer
					// that closed gives true and 0, so the result is 0; waiting data gives true
					// and more than 0, so the result is 1; an idle open socket polls false, so the
					// result is 1.
					bool part1 = mySocket.socket.Poll(cfSocketConnected.SocketConnectedPoll, SelectMode.SelectRead);
					bool part2 = (mySocket.socket.Available == 0);
					if (part1 && part2)
					{
						RS.sv.sv_num = 0;
						return;
					}
					RS.sv.sv_num = 1;
				}
				catch (ArgumentNullException e)
				{
					RS.sv.sv_num = 0;
					mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "argument_null", e.Message));
				}
				catch (SocketException e)
				{
					RS.sv.sv_num = 0;
					mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "COmodule_Socket.166", e.Message));
				}
				catch (Exception e)
				{
					RS.sv.sv_num = 0;
					mystack.ThrowError(STACKErrors.THROW, String.Concat(displayName, "COmodule_Socket.171", e.Message));
				}
			}
			else
			{
				RS.sv.sv_num = 0;
				mystack.ThrowError(STACKErrors.OBJECT_NULL, String.Concat(displayName, "COmodule_Socket.189"));
			}
		}
	}

	public sealed class cfMouseMove:COREFunction
	{
		public override String Name { get { return "mouseMove"; } }

		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count() != 2 && Params.Count() != 3)
			{
				mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, String.Concat(displayName, "mouseMove"));
				return;
			}
			int fastMode;
			// The lock serialises this move with any other code that locks WinFuncs.mouseLock, and
			// the arguments are popped inside it.
			lock(WinFuncs.mouseLock)
			{
				// When the third argument is omitted, -1 is handed to QuickMove.
				if (Params.Count() == 3)
				{
					fastMode = paramStack.pop(Params[2]).getInt();
				}
				else
				{
					fastMode = -1;
				}
				WinFuncs.QuickMove(paramStack.pop(Params[0]).getInt(), paramStack.pop(Params[1]).getInt(), fastMode);
			}
		}
	}

	/// <summary>
	/// Returns the unmanaged address for stringToPtr(code, string), or 0 on failure.
	/// </summary>
	public sealed class cfStringToPTR:COREFunction
	{
		public override String Name { get { return "stringToPtr"; } }

		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			if (Params.Count() != 2)
			{
				mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, String.Concat(displayName, "stringToPtr"));
				return;
			}
			RS.sv.sv_num = 0;
			int code = paramStack.pop(Params[0]).getInt();
			String str = paramStack.pop(Params[1]).getString();
			try
			{
				IntPtr ptr;
				// Code 0 allocates a BSTR, which Marshal.FreeBSTR releases. Codes 1 and 2 allocate
				// ANSI or platform-default text, which Marshal.FreeCoTaskMem releases. Nothing
				// here frees the memory, so the script owns the returned address.
				switch (code)
				{
					case 0:
						{
							ptr = Marshal.StringToBSTR(str);
							RS.sv.sv_num = (long)ptr;
						} break;
					case 1:
						{
							ptr = Marshal.StringToCoTaskMemAnsi(str);
							RS.sv.sv_num = (long)ptr;
						} break;
					case 2:
						{
							ptr = Marshal.StringToCoTaskMemAuto(str);
							RS.sv.sv_num = (long)ptr;
						} break;
					default:
						mystack.ThrowError(STACKErrors.NONE, String.Concat(displayName, "Invalid string pool type ", code, "!"));
						break;
				}
			}
			catch{;}
		}
	}
}
