/*
 * Implements the script function Ping, which sends one ICMP echo to the host named by its single
 * argument and returns the round-trip time in milliseconds. Any failure leaves the result at 0.
 */
#region

using System.Collections.Generic;

#endregion

namespace Sputnik
{
    public sealed class cfPing : COREFunction
    {
        public cfPing() { }
        public override string Name => "Ping";
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack,
            STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowException(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    CV.ShowName(this, "Ping() requires 1 argument"));
                return;
            }
            // Set before the try, because the empty catch below swallows every exception and would
            // otherwise leave the result unset.
            SputnikValue.int2sv(RS.sv, 0);
            try
            {
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingReply reply = ping.Send(SputnikValue.GetString(
                    SputnikValue.Deref(Params[0], paramStack)));
                SputnikValue.int2sv(RS.sv, reply.RoundtripTime);
            }
            catch
            {
            }
        }
    }
}
