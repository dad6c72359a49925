/*
 * Reads and optionally changes one option of a script socket object. The first parameter must be a
 * socket, the second names the option case-insensitively, and an optional third supplies a new
 * value. Each recognized option first stores its current value as the result, then applies the new
 * value if one is given, so a call returns the setting in force before the change. Failures while
 * reading or writing set the result to 0 and report the exception on the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace Sputnik
{
	public sealed class cfSocketOpt : COREFunction
	{
		public override string Name
		{
			get { return "socketOpt"; }
		}
		public override void Call(
			ref object myObject,
			ref ReturnStruct RS,
			List<Computable> Params,
			STACK paramStack,
			STACK mystack)
		{
			// Holds the converted third parameter; it is only assigned inside a case that has one.
			int i;

			// Two parameters query an option; three query it and then set it.
			if (Params.Count() < 2 || Params.Count() > 3)
			{
				mystack.setError(
					STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
					new PartStackError(this.Name, "2 or 3"));
				return;
			}

			SputnikValue socketobject=getIndVal(Params[0],paramStack);
			// Anything other than a socket object ends the call with result 0 and no option
			// touched.
			if (socketobject.type!=SVType.OBJECT || socketobject.objType!=SVObjType.SOCKET)
			{
				RS.sv.SetValueINT32(0);
				mystack.setError(STACKErrors.OBJECT_NULL, new PartStackError(this.Name, "socket option is expecting a SOCKET object"));
				return;
			}

			SputnikSocket socO=((SputnikSocket)socketobject.GetObject());

			try
			{
				// Lowercasing makes "NoDelay" and "nodelay" match the same case.
				string option=getIndVal(Params[1], paramStack).AsString().ToLower();
				switch (option)
				{
					// For the Boolean options, any value above 0 means true, and 0 or a negative
					// number means false. For example, socketOpt(s, "nodelay", 1) on a socket with
					// NoDelay off returns 0 and then turns NoDelay on.
					case "blocking":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.Blocking ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.Blocking = (i > 0); }
						break;
					case "dontlinger":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.DontFragment ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.DontFragment = (i > 0); }
						break;
					case "enablebroadcast":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.EnableBroadcast ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.EnableBroadcast = (i > 0); }
						break;
					case "excludeaddressbroadcast":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.ExclusiveAddressUse ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.ExclusiveAddressUse = (i > 0); }
						break;
					case "multicastloopback":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.MulticastLoopback ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.MulticastLoopback = (i > 0); }
						break;
					case "nodelay":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.NoDelay ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.NoDelay = (i > 0); }
						break;
					case "useonlyoverlappedio":		//  value is Boolean
						RS.sv.SetValueINT32(socO.socket.UseOnlyOverlappedIO ? 1 : 0);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.UseOnlyOverlappedIO = (i > 0); }
						break;
					// Integer options are passed through unchanged; a value the socket refuses
					// throws, and the catches below report it.
					case "receivebuffersize":			//  value is Int
						RS.sv.SetValueINT32(socO.socket.ReceiveBufferSize);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.ReceiveBufferSize=i ; }
						break;
					case "receivetimeout":			//  value is Int
						RS.sv.SetValueINT32(socO.socket.ReceiveTimeout);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.ReceiveTimeout=i ; }
						break;
					case "sendbuffersize":			//  value is Int
						RS.sv.SetValueINT32(socO.socket.SendBufferSize);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.SendBufferSize=i ; }
						break;
					case "sendtimeout":			//  value is Int
						RS.sv.SetValueINT32(socO.socket.SendTimeout);
						if (Params.Count()>2) { i=getIndVal(Params[2], paramStack); socO.socket.SendTimeout=i ; }
						break;
					case "ttl":			//  value is Int16
						RS.sv.SetValueINT32(socO.socket.Ttl);
						// The new TTL is narrowed to short before it is assigned to Ttl.
						if (Params.Count()>2) { short s=(short)getIndVal(Params[2], paramStack); socO.socket.Ttl=s ; }
						break;
					// An unrecognized option changes nothing and sets no error.
					default:
						break;
				}
			}
			catch (ArgumentNullException ae)
			{
				// This replaces any value already stored before the failure, so a failed set
				// returns 0 rather than the old setting.
				RS.sv.SetValueINT32(0);
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", ae));
			}
			catch (SocketException se)
			{
				RS.sv.SetValueINT32(0);
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", se));
			}
			catch (Exception e)
			{
				RS.sv.SetValueINT32(0);
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", e));
			}
			return;
		}
	}
}
