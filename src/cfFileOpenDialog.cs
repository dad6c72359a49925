/*
 * Shows a Windows Forms open-file dialog set up from script arguments and returns the chosen
 * paths. It takes a file name, a filter and a title, and optionally style flags and a default
 * extension. The flags turn on the existence checks, multiple selection and the read-only
 * checkbox. On OK the result becomes a list with one string per selected file; on cancel it is an
 * empty string.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfFileOpenDialog : COREFunction
    {
        public override String Name
        {
            get { return "FileOpenDialog"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //a=FileOpenDialog("FileName", "Filter", "Title" [, flags [, "defaultExt"]]) returns a list of strings
            if (Params.Count() != 3 && Params.Count() != 4 && Params.Count() != 5)
            {
                mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                    Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR
                    );
                return;
            }

            string FileName = Params[0].execute(paramStack).svGetString();
            string Filter = Params[1].execute(paramStack).svGetString();
            string Title = Params[2].execute(paramStack).svGetString();
            int iStyleFlags = 0;
            string defaultExt = "";

            if (Params.Count() > 3)
                iStyleFlags = (int)Params[3].execute(paramStack).svGetLong();
            if (Params.Count() > 4)
                defaultExt = Params[4].execute(paramStack).svGetString();

            System.Windows.Forms.OpenFileDialog fd = new OpenFileDialog();
            fd.FileName = FileName;
            fd.Filter = Filter;
            // This value is overwritten to false a few lines below, so multiple selection is
            // enabled only through flag bit 4.
            fd.Multiselect = true;
            fd.Title = Title;
            fd.CheckFileExists = false;
            fd.CheckPathExists = false;
            fd.Multiselect = false;
            fd.ShowReadOnly = false;
            fd.DefaultExt = defaultExt;

            // Flag bits are 1 for CheckFileExists, 2 for CheckPathExists, 4 for Multiselect and 8
            // for ShowReadOnly; for example, 5 requires existing files and allows multiple
            // selection, and zero or negative values leave all the defaults set above.
            if (iStyleFlags > 0)
            {
                if ((iStyleFlags & 1) == 1)
                    fd.CheckFileExists = true;
                
                if ((iStyleFlags & 2) == 2)
                    fd.CheckPathExists = true;
                
                if ((iStyleFlags & 4) == 4)
                    fd.Multiselect = true;
                
                if ((iStyleFlags & 8) == 8)
                    fd.ShowReadOnly = true;
            }

            if (fd.ShowDialog() == DialogResult.OK)
            {
                // The list is cleared so it holds only this dialog's paths; FileNames still has
                // one entry when multiple selection is off.
                RS.sv.ReInit();
                SVList myList = RS.sv.getList();
                myList.Clear();

                foreach(String file in fd.FileNames)
                    myList.Push(new SputnikValue(file));
            }
            else
            {
                // Cancel returns an empty string rather than an empty list.
                RS.sv.SetValueSTRING("");
            }
        }
    }
}
