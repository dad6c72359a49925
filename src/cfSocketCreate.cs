/*
 * Implements the script function socketcreate, which turns up to three string arguments into a
 * socket object placed on the return list. Each call checks the argument count, clears the return
 * list, evaluates the arguments, and then maps each string by exact match onto an AddressFamily, a
 * ProtocolType and a SocketType, in that order. The first string that matches nothing reports an
 * error on the thread stack and returns with the return list left empty. Only when all three
 * strings map does it build a SputnikSocket, and exceptions from that step are caught and reported
 * as THROW stack errors.
 */
namespace Sputnik
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;

    /// <summary>
    /// Holds no fields of its own; each call works only on its arguments and the stacks passed in.
    /// </summary>
    public sealed class cfSocketCreate : COREFunction
    {
        /// <summary>
        /// This is a constructor.
        /// </summary>
        public cfSocketCreate()
        {

        }

        /// <summary>
        /// Gets the name of the function.
        /// </summary>
        /// <value>The name of the function.</value>
        public override string Name
        {
            get
            {
                // The lookup name scripts use for this function, all in lower case.
                return "socketcreate";
            }
        }
        
        /// <summary>
        /// The function body.
        /// </summary>
        /// <param name="myObject">The Sputnik Object whose method we are.</param>
        /// <param name="RS">The function is responsible for proper ReturnStruct handling.  This includes setting RS.status, if
        /// the function fails, or the user is doing something awkward (like relying on a return value when the function does not return
        /// a value).</param>
        /// <param name="Params">The Function Parameters</param>
        /// <param name="paramStack">The param stack. This is a read-only variable.</param>
        /// <param name="mystack">The stack of the current thread.  This is used by the function for all function calls, as well for passing
        /// error value from the requested function back up through the stack.  </param>
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //- Validate the parameter count
            if (Params.Count != 0 && Params.Count != 1 && Params.Count != 2 && Params.Count != 3)
            {
                // Zero to three arguments are accepted; any other count reports
                // FUNCTION_WRONG_PARAM_COUNT and returns before the return list is cleared.
                mystack.StackError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    __function_name_helper(this.Name, "3 parameters are required" ));
                return;
            }

            //- Clear the return value.  To ensure class coherence, every function must properly call the clear list.
            RS.sv.Clear();

            //- Get the parameters
            string af = Params.Count > 2 ? Convertor.ToString(getComputeLine(Params[2], paramStack)) : "AddressFamilyIPv4";
            // With no arguments the socket type becomes the empty string, which matches no case
            // below, so a zero-argument call passes the count check but still ends in the
            // socket-type error.
            string type = Params.Count > 0 ? Convertor.ToString(getComputeLine(Params[0], paramStack)) : "";
            string a = Params.Count > 1 ? Convertor.ToString(getComputeLine(Params[1], paramStack)) : "ProtocolUdp";

            //- Convert the parameters.
            AddressFamily af_;
            // A switch on strings compares ordinally, so matching is exact and case sensitive; for
            // example "addressfamilyipv4" falls to default. Some keys share one enum value
            // (IPX/SPX and NS both give NS, ISig and Osi both give Iso), so the mapping cannot be
            // inverted from the enum.
            switch (af)
            {
                case "AddressFamilyUnknown":
                    af_ = AddressFamily.AppleTalk; break;
                case "AddressFamilyATM":
                    af_ = AddressFamily.Atm; break;
                case "AddressFamilyBanyan":
                    af_ = AddressFamily.Banyan; break;
                case "AddressFamilyCCITT":
                    af_ = AddressFamily.Ccitt; break;
                case "AddressFamilyChaos":
                    af_ = AddressFamily.Chaos; break;
                case "AddressFamilyCluster":
                    af_ = AddressFamily.Cluster; break;
                case "AddressFamilyDatakit":
                    af_ = AddressFamily.DataKit; break;
                case "AddressFamilyDecNet":
                    af_ = AddressFamily.DataLink; break;
                case "AddressFamilyDLI":
                    af_ = AddressFamily.DecNet; break;
                case "AddressFamilyECMA":
                    af_ = AddressFamily.Ecma; break;
                case "AddressFamilyExternalCtp":
                    af_ = AddressFamily.FireFox; break;
                case "AddressFamilyGoSIP":
                    af_ = AddressFamily.HyperChannel; break;
                case "AddressFamilyHDH":
                    af_ = AddressFamily.Ieee12844; break;
                case "AddressFamilyHyperChannel":
                    af_ = AddressFamily.ImpLink; break;
                // The default key when fewer than three arguments are given, giving
                // AddressFamily.InterNetwork.
                case "AddressFamilyIPv4":
                    af_ = AddressFamily.InterNetwork; break;
                case "AddressFamilyIPv6":
                    af_ = AddressFamily.InterNetworkV6; break;
                case "AddressFamilyIPX/SPX":
                    af_ = AddressFamily.NS; break;
                case "AddressFamilyIrDA":
                    af_ = AddressFamily.Irda; break;
                case "AddressFamilyISig":
                    af_ = AddressFamily.Iso; break;
                case "AddressFamilyLAT":
                    af_ = AddressFamily.Lat; break;
                case "AddressFamilyMax":
                    af_ = AddressFamily.Max; break;
                case "AddressFamilyNetBios":
                    af_ = AddressFamily.NetBios; break;
                case "AddressFamilyNewDataprotocol":
                    af_ = AddressFamily.NetworkDesigners; break;
                case "AddressFamilyNS":
                    af_ = AddressFamily.NS; break;
                case "AddressFamilyOsi":
                    af_ = AddressFamily.Iso; break;
                case "AddressFamilyPUP":
                    af_ = AddressFamily.Pup; break;
                case "AddressFamilySNA":
                    af_ = AddressFamily.Sna; break;
                case "AddressFamilyOther":
                    af_ = AddressFamily.Unix; break;
                case "AddressFamilyUndefined":
                    af_ = AddressFamily.Unknown; break;
                case "AddressFamilyUnspecified":
                    af_ = AddressFamily.Unspecified; break;
                case "AddressFamilyVoiceView":
                    af_ = AddressFamily.VoiceView; break;
                // An unmatched family reports with STACKErrors.NONE, passes the offending string,
                // and returns before the protocol or socket type are examined.
                default:
                    mystack.StackError(STACKErrors.NONE,
                        __function_name_helper(this.Name, "the address family must be a valid address family", af, ""));
                    return;
            }

            ProtocolType a_;
            // Most protocol keys carry a Protocol prefix, but IP and IPSecAuthenticationHeader are
            // matched without it. Three keys, IP, ProtocolIPv6HopByHopOptions and
            // ProtocolUnspecified, all give ProtocolType.IP.
            switch (a)
            {
                case "ProtocolGgp":
                    a_ = ProtocolType.Ggp; break;
                case "ProtocolIcmp":
                    a_ = ProtocolType.Icmp; break;
                case "ProtocolIcmpV6":
                    a_ = ProtocolType.IcmpV6; break;
                case "ProtocolIdp":
                    a_ = ProtocolType.Idp; break;
                case "ProtocolIgmp":
                    a_ = ProtocolType.Igmp; break;
                case "IP":
                    a_ = ProtocolType.IP; break;
                case "IPSecAuthenticationHeader":
                    a_ = ProtocolType.IPSecAuthenticationHeader; break;
                case "ProtocolIPSecEncapsulatingSecurityPayload":
                    a_ = ProtocolType.IPSecEncapsulatingSecurityPayload; break;
                case "ProtocolIPv4":
                    a_ = ProtocolType.IPv4; break;
                case "ProtocolIPv6":
                    a_ = ProtocolType.IPv6; break;
                case "ProtocolIPv6DestinationOptions":
                    a_ = ProtocolType.IPv6DestinationOptions; break;
                case "ProtocolIPv6Fragment":
                    a_ = ProtocolType.IPv6FragmentHeader; break;
                case "ProtocolIPv6HopByHopOptions":
                    a_ = ProtocolType.IP; break;
                case "ProtocolIPv6NoNextHeader":
                    a_ = ProtocolType.IPv6NoNextHeader; break;
                case "ProtocolIPv6RoutingHeader":
                    a_ = ProtocolType.IPv6RoutingHeader; break;
                case "ProtocolIpx":
                    a_ = ProtocolType.Ipx; break;
                case "ProtocolNd":
                    a_ = ProtocolType.ND; break;
                case "ProtocolPup":
                    a_ = ProtocolType.Pup; break;
                case "ProtocolRaw":
                    a_ = ProtocolType.Raw; break;
                case "ProtocolSpx":
                    a_ = ProtocolType.Spx; break;
                case "ProtocolSpxii":
                    a_ = ProtocolType.SpxII; break;
                case "ProtocolTcp":
                    a_ = ProtocolType.Tcp; break;
                // The default key when fewer than two arguments are given.
                case "ProtocolUdp":
                    a_ = ProtocolType.Udp; break;
                case "ProtocolUnknown":
                    a_ = ProtocolType.Unknown; break;
                case "ProtocolUnspecified":
                    a_ = ProtocolType.IP; break;
                // Follows the same path as the family check: NONE code, the unmatched string, and
                // a return before the socket type is checked.
                default:
                    mystack.StackError(STACKErrors.NONE,
                        __function_name_helper(this.Name, "the address family must be a valid address family", a, ""));
                    return;
            }

            SocketType type_;
            // Socket type keys have no prefix, and "Reliable Datagram" contains a space; only
            // these five strings are accepted, mapped to Stream, Seqpacket, Rdm, Raw and Dgram.
            if (type == "Stream")
                type_ = SocketType.Stream;
            else if (type == "SeqPacket")
                type_ = SocketType.Seqpacket;
            else if (type == "Reliable Datagram")
                type_ = SocketType.Rdm;
            else if (type == "Raw")
                type_ = SocketType.Raw;
            else if (type == "Datagram")
                type_ = SocketType.Dgram;
            else
            {
                // Reached for any unmatched string, including the empty default from a
                // zero-argument call; RS stays empty.
                mystack.StackError(STACKErrors.NONE,
                    __function_name_helper(this.Name, "the protocol type must be a valid socket type", type, ""));
                return;
            }

            // This method does not check whether the family, protocol and socket type fit
            // together; the combination goes straight to SputnikSocket, and any exception it
            // throws is caught below.
            try
            {
                SputnikSocket newSock = new SputnikSocket(af_, a_, type_);
                // The socket is added only after construction returns, so on any failure the
                // return list stays empty from the earlier Clear.
                RS.sv.Add(newSock, SVObjType.SOCKET);
            }
            catch (ArgumentNullException e)
            {
                // The catches go from most to least specific; ArgumentNullException and
                // SocketException each get their own library error code, and each passes the full
                // exception text.
                mystack.StackError(STACKErrors.THROW,
                    __function_name_helper(this.Name, core_VarTypeError.SPUTNIK_LIBRARY_ENCOUNTERED_NULL, e.ToString()));
            }
            catch (SocketException err)
            {
                mystack.StackError(STACKErrors.THROW,
                    __function_name_helper(this.Name, core_VarTypeError.SPUTNIK_LIBRARY_SOCKET_CREATE, err.ToString()));
            }
            catch (Exception err)
            {
                // Any other exception is also reported as THROW, so no exception from construction
                // leaves this method.
                mystack.StackError(STACKErrors.THROW,
                    __function_name_helper(this.Name, "an unexpected error occurred while creating the socket", err.ToString()));
            }
            
            // Success and every caught failure reach this same return.
            return;
        }
    }
}
