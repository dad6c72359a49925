/*
 * Script functions that interact with the user: a folder picker, a string reader with an optional
 * prompt, and a query of console visibility. Each checks Params.Count first and reports a wrong
 * count through mystack.AddERROR before it evaluates any argument. cffolderselectdialog builds a
 * FolderBrowserDialog from a default path, a root-folder name, option bits and a description. It
 * shows the dialog modally and returns the chosen path or an empty string. or_input and
 * or_consolestate both read Program.GuiEnabled and return without setting a result when it is
 * true.
 */
using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class cfFolderSelectDialog : COREFunction
    {
        public override string Name
        {
            get { return "cffolderselectdialog"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Accepts 2, 3 or 4 arguments. The nested ifs report an error only when the count
            // matches none of them.
            if (Params.Count != 2)
                if (Params.Count != 3)
                    if (Params.Count != 4)
                    {
                        mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " requires 2 arguments. Please see the documentation for proper usage." );
                        return;
                    }
            // The arguments are, in order, the default selected path, the root folder name, the
            // option bits (default 0) and the description text (default empty).
            string sDEFAULT_PATH = myUTILs.STRINGs.PostFixConvert(Params[0].GetItem(paramStack));
            string sRootFolder = myUTILs.STRINGs.PostFixConvert(Params[1].GetItem(paramStack));

            int iOptions = 0;
            string sDescription = "";

            if (Params.Count > 2)
            {
                iOptions = myUTILs.STRINGs.ParseInt(Params[2].GetItem(paramStack));
            }
            if (Params.Count > 3)
            {
                sDescription = myUTILs.STRINGs.PostFixConvert(Params[3].GetItem(paramStack));
            }

            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            // The root name is lowered before matching, so "My Documents" and "my documents" both
            // select Personal. Several spellings share one case, such as "internetcache" and
            // "internet cache".
            switch (sRootFolder.ToLower())
	        {
                case "application data":
                case "roaming appdata":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.ApplicationData;
                    break;

                case "common application data":
                case "common local appdata":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.CommonApplicationData;
                    break;

                case "common program files":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.CommonProgramFiles;
                    break;

                case "cookies":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Cookies;
                    break;

                case "desktop":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Desktop;
                    break;

                case "desktop directory":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.DesktopDirectory;
                    break;

                case "favorites":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Favorites;
                    break;

                case "history":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.History;
                    break;

                case "internetcache":
                case "internet cache":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.InternetCache;
                    break;

                case "local application data":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.LocalApplicationData;
                    break;

                case "my computer":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
                    break;

                case "documents":
                case "my documents":
                case "personal":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Personal;
                    break;

                case "my music":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyMusic;
                    break;

                case "my pictures":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyPictures;
                    break;

                case "mypictures":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Personal;
                    break;

                case "program files":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.ProgramFiles;
                    break;

                case "programs":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Programs;
                    break;

                case "recent":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Recent;
                    break;

                case "sendto":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.SendTo;
                    break;

                case "start menu":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.StartMenu;
                    break;

                case "startup":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Startup;
                    break;

                case "system":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.System;
                    break;

                case "templates":
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Templates;
                    break;

                // Any name not listed, including an empty string, falls back to the desktop root.
                default:
                    folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Desktop;
                    break;
	        }
            
            // The default path is preselected and the new-folder button starts hidden unless the
            // options enable it below.
            folderBrowserDialog1.SelectedPath = sDEFAULT_PATH;
            folderBrowserDialog1.ShowNewFolderButton = false;
            folderBrowserDialog1.Description = sDescription;
            // Only bit 1 of the options is read. A value of 1 or 3 shows the new-folder button and
            // 2 leaves it hidden. Any value at or below 0 also keeps it hidden, even -1, whose low
            // bit is set.
            if (iOptions > 0)
            {
                if ((iOptions & 1) == 1)
                {
                    folderBrowserDialog1.ShowNewFolderButton = true;
                }
            }
            // ShowDialog blocks until the dialog closes. Only an OK result returns the selected
            // path; any other result yields an empty string.
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                RS.sv.SetData(folderBrowserDialog1.SelectedPath);
            }
            else
            {
                RS.sv.SetData("");
            }
        }
    }

    public sealed class cfInput : COREFunction
    {
        public override string Name
        {
            get { return "or_input"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            switch (Params.Count)
            {
                case 0:
                    // With the GUI enabled the function returns without reading anything or
                    // setting a result.
                    if (Program.GuiEnabled)
                    {
                        return;
                    }
                    // Reads a string through the interpreter's c member and returns it unchanged.
                    string input = mystack.myInterp.c.ReadString();
                    RS.sv.SetData(input);
                    break;

                case 1:
                    if (Program.GuiEnabled)
                    {
                        return;
                    }
                    // The argument is converted to text and passed to Print before the read, so
                    // the prompt is output first.
                    mystack.myInterp.c.Print(myUTILs.STRINGs.PostFixConvert(Params[0].GetItem(paramStack)));

                    string input3 = mystack.myInterp.c.ReadString();
                    RS.sv.SetData(input3);
                    break;
                default:
                    // Two or more arguments reach this default case and are rejected.
                    mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " requires 0 or 1 arguments. Please see the documentation for proper usage.");
                    return;
            }
        }
    }

    public sealed class cfConsoleState : COREFunction
    {
        public override string Name
        {
            get { return "or_consolestate"; }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 0)
            {
                mystack.AddERROR(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +  " does not take any arguments. Please see the documentation for proper usage.");
                return;
            }
            // With the GUI enabled the function returns here and no result is set.
            if (Program.GuiEnabled)
            {
                return;
            }
            // The result is the inverse of the flag: 0 when ConsoleVisible is true and 1 when it
            // is false.
            if (Program.ConsoleVisible)
            {
                RS.sv.SetData(0L);
            }
            else
            {
                RS.sv.SetData(1L);
            }
        }
    }

    
}
