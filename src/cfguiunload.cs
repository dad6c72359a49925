/*
 * Script function that closes a GUI window passed as its single argument and returns 1 once Close
 * has been called. A GUI object of another kind raises an error saying it is not a window, and a
 * non-GUI argument raises a separate error; both use the OBJECT_NULL error code.
 */
using System;
using System.Data.SqlClient;
using System.Transactions;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Sputnik
{
    public sealed class cfGUIUnload : COREFunction
    {
        public cfGUIUnload() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "guiunload";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            // Preset so that the error paths below, which return without setting RS, still leave a
            // 0 result.
            RS.sv.setLong(0);
            SputnikValue tmp = Params[0].getSV(paramStack);
            if (tmp.type == SVType.OBJECT)
            {
                if (tmp.objType == SVObjType.GUIOBJECT)
                {
                    // The GUI object's type decides how myObj is read, and only WINDOW objects are
                    // cast to SPKWindow.
                    GUIObject _gui_object = SVO.getGUIObject(tmp);
                    switch (_gui_object.type)
                    {
                    case GUIObjectType.WINDOW :
                    {
                        SPKWindow w = (SPKWindow)_gui_object.myObj;
                        w.Close();
                        RS.sv.setLong(1);
                    }
                    break;
                    default :
                        mystack.ThrowError(STACKErrors.OBJECT_NULL, this.Name + "() function passed in a gui object that is not a window.");
                    break;
                    }
                    // Returning here keeps the non-GUI error below from also being raised after
                    // the window case or the not-a-window error.
                    return;
                }
            }
            mystack.ThrowError(STACKErrors.OBJECT_NULL, this.Name + "() function passed in a non gui object as the parameter.");
            return;
        }
    }
}
