/*
 * Returns the cursor position as a script list, shifted so that it is relative to the origin
 * WinFuncs.GetCoordMode reports for the mouse coordinate mode.
 */
using Singletons;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfMouseGetPos : COREFunction
    {
        public override string Name
        {
            get { return StringPool.ReadString(4317); }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, ScriptHelpers.FunctionName(this) + StringPool.ReadString(4340));
                return;
            }

            // Holding mouseLock pairs the cursor read with the origin read against other users of
            // the same lock.
            lock (WinFuncs.mouseLock)
            {
                RS.sv.ReInit();
                SVList list = RS.sv.AsList();
                // The list starts with an empty value, so X and Y land at indexes 1 and 2.
                list.Add(new SputnikValue());
                WinFuncs.POINT p = new WinFuncs.POINT(), o;
                WinFuncs.GetCursorPos(out p);
                WinFuncs.GetCoordMode(WinFuncs.CoordMouseMode, out o);
                // For example, a cursor at (500, 300) with an origin of (100, 50) gives (400,
                // 250).
                p.X -= o.X;
                p.Y -= o.Y;
                list.Add(p.X);
                list.Add(p.Y);
            }
        }
    }
}
