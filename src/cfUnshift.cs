/*
 * Adds values to the front or back of a script array. Unshift and Push both take the target array
 * first and the values after it. They gather those values into a list and hand it to
 * CreateMoveBackEQ, which returns the new count. If the first argument isn't an array, it is made
 * an empty array first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sputnik {
    public sealed class cfUnshift : COREFunction
   {
        public override string Name { get { return "Unshift"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() < 2)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "Unshift()"));
                return;
            }

            SputnikValue sv = Params[0].GetRValue(paramStack);
            // A non-array target is turned into an empty array, so Unshift(5, "a") gives a count
            // of 1.
            if (sv.GetVType() != SVType.ARRAY)
                sv.MakeEmptyArray();

            int cnt = 0;
            List<Computable> cl = new List<Computable>();
            foreach (Computable c in Params)
            {
                if (cnt == 0)
                {
                    cnt++;
                    continue;
                }
                // Values are gathered in reverse because each one is unshifted in turn.
                // Unshift(arr, x, y) builds [y, x], puts y and then x at the front, and so leaves
                // x, y ahead of the old elements.
                cl.Insert(0,c);
            }
            int i=  CreateMoveBackEQ(sv, cl, SymEQType.AppendBackEQ, mystack);
            RS.sv.SetInt(i);
            return;
        }

        /// <summary>
        /// Each value is copied into a new element: AppendBackEQ puts it at the front of the
        /// array, any other action at the end. Returns the number of indexed items.
        /// </summary>
        internal static int CreateMoveBackEQ(SputnikValue sv, List<Computable> cl, SymEQType Action, STACK mystack)
        {
            SVList list = sv.GetArray();
            foreach (Computable c in cl)
            {
                SputnikValue item = new SputnikValue("");
                SputnikValue.DoActionOnSV(item, c.GetSV(mystack), SymEQType.EQ);
                if (Action == SymEQType.AppendBackEQ)
                    list.Unshift(item);
                else
                    list.Push(item);
            }
            return list.ArrayCount();
        }
    }
    /// <summary>
    /// Push shares the array logic with Unshift. Any action other than AppendBackEQ appends, and EQ
    /// is passed here.
    /// </summary>
    public sealed class cfPush : COREFunction
   {
        public override string Name { get { return "Push"; } }

        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count() < 2)
            {
                mystack.RegisterError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, AUX.mySprintf(this.ToString(), "Push()"));
                return;
            }

            SputnikValue sv = Params[0].GetRValue(paramStack);
            if (sv.GetVType() != SVType.ARRAY)
                sv.MakeEmptyArray();

            int cnt = 0;
            List<Computable> cl = new List<Computable>();
            foreach (Computable c in Params)
            {
                if (cnt == 0)
                {
                    cnt++;
                    continue;
                }
                // Push keeps the argument order, since each value is appended at the end.
                cl.Add(c);
            }
            int i = cfUnshift.CreateMoveBackEQ(sv, cl, SymEQType.EQ, mystack);
            RS.sv.SetInt(i);
            return;
        }
    }
}
