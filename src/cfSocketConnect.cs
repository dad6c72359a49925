using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Sputnik
{
	public sealed class cfSocketConnect : COREFunction
	{
		public override string Name
		{
			get { return "socketconnect"; }
		}
		public override void Call(
			ref object myObject,
			ref ReturnStruct RS,
			List<Computable> Params,
			STACK paramStack,
			STACK mystack)
		{
			// Exactly three parameters are required: socket, address, port.
			if (Params.Count() != 3)
			{
				mystack.setError(
					STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
					new PartStackError(this.Name, "3"));
				return;
			}

			// The result stays 0 unless Connect returns normally.
			RS.sv.SetValueINT32(0);
			SputnikValue socketobject=getIndVal(Params[0],paramStack);
			if (socketobject.type!=SVType.OBJECT || socketobject.objType!=SVObjType.SOCKET)
			{
				mystack.setError(STACKErrors.OBJECT_NULL, new PartStackError(this.Name, "socketconnect is expecting a socket object (1st param)"));
				return;
			}

			string addr = getIndVal(Params[1], paramStack).AsString();
			int port=getIndVal(Params[2], paramStack);
			SputnikSocket socO=((SputnikSocket)socketobject.GetObject());

			IPAddress addrtosock;
			IPEndPoint ep;
			try
			{
				// Text that does not parse as an IP address is resolved as a host name. If no
				// address of the socket's family is found, addrtosock stays null, and the
				// IPEndPoint constructor then throws, which lands in the catch
				// below. A port outside 0 to 65535 also throws there.
				addrtosock = SputnikSocket.AddressOf(addr, socO.socket.AddressFamily);
				ep = new IPEndPoint(addrtosock,port);
			}
			catch
			{
				mystack.setError(STACKErrors.NONE, new PartStackError(this.Name, "Cannot convert ",addr," to connect to, socketconnect is expecting an IP address or valid hostname for parameter 2"));
				return;
				
			}

			try
			{
				socO.socket.Connect(ep);
				RS.sv.SetValueINT32(1);
			}
			catch (ArgumentNullException ae)
			{
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", ae));
			}
			catch (SocketException se)
			{
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", se));
			}
			catch (Exception e)
			{
				mystack.setError(STACKErrors.THROW, new PartStackError(this.Name, "", e));
			}
		}
	}
}
