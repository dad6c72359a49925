using System;
using System.Collections.Generic;

namespace Sputnik
{
    public sealed class Interperator
    {
        public CONSOLE Console;
        public CONSOLE Output { get { return Console; } }
        public CONSOLE c { get { return Console; } }
        public STACK mystack;
        public FunctionList fList;
        public ClassList classList;
        public MathParser mathParser;
        public ThreadStructList threadList;
        public DLLStructList dllstructList;
        public List<string> IncludedRequires;
        public List<string> IncludedIncludes;
        private readonly object myLock = new object();
        public readonly object ThreadSleepsLOCK = new object();

        public Dictionary<string, bool> ThreadSleeps;

        public readonly object ThreadLocksLOCK = new object();
        public Dictionary<string, object> ThreadLocks;
        
        public Dictionary<string, SVList> enumList;
        public readonly object enumLock = new object();

        public Interperator()
        {
            mystack = new STACK(this, false);
            Console = new CONSOLE();
            fList = new FunctionList();
            mathParser = new MathParser();
            threadList = new ThreadStructList();
            IncludedRequires = new List<string>();
            IncludedIncludes = new List<string>();
            classList = new ClassList();
            ThreadSleeps = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            dllstructList = new DLLStructList();
            ThreadLocks = new Dictionary<string, object>();
            enumList = new Dictionary<string, SVList>();
		}

        public bool isThreadLocked(string th)
        {
            lock (ThreadSleepsLOCK)
            {
                return ThreadSleeps.ContainsKey(th);
            }
        }

        public void Exception(STACK mystack)
        {
            lock (myLock)
            {
#if !__MonoCS__
                if (Program.GuiEnabled)
                {
                    STACKErrors e = mystack.eExceptionType;

                    String print = "";
                    print += "Exception Triggered:";
                    if (mystack.sExceptionMsg != "")
                    {
                        print += "\nDetail:  ";
                        print += mystack.sExceptionMsg + "\n";
                    }
                    print += "\nMessage:  ";
                    print += ERRORS.ErrorMessages[e] + "\n";
                    System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(print, "ERROR #" + e.ToString() + " - Sputnik", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
#endif
                {
                    STACKErrors e = mystack.eExceptionType;

                    Console.Println("");
                    Console.Println("ERROR #" + e.ToString() + " ------------------");
                    Console.Println("An exception was triggered");
                    if (mystack.sExceptionMsg != "")
                    {
                        Console.Println("Detail:");
                        Console.Println(mystack.sExceptionMsg);
                    }
                    Console.Println("Message:");
                    Console.Println(ERRORS.ErrorMessages[e]);
                    Console.Println("ERROR #" + e.ToString() + " ------------------ END");
                }
                Environment.Exit(0);
            }
        }

        public void AddStuffToInterp(List<Computable> declList, STACK mystack)
        {
            lock (myLock)
            {
                foreach (Computable cd in declList)
                {
                    switch (cd.cType)
                    {
                        case ComputableType.FUNCTION:
                            // Add a function to our function list.
                            Function f = (Function)cd;

                            if (fList.Contains(f.ID.ID))
                            {
                                Parser.Instance.SyntaxError("Function '" + f.ID.ToLower() + "' already exists!");
                            }
                            else
                            {
                                fList.Add(f);
                            }
                            break;
                        case ComputableType.CLASS:
                            Class c = (Class)cd;
                            // Add a class to our class list.
                            if (classList.Contains(c.ID.ToLower()))
                            {
                                Parser.Instance.SyntaxError("Class '" + c.ID.ToLower() + "' already exists!");
                            }
                            else
                            {
                                c.myStaticStack = new STACK(mystack.myInterp, true);
                                c.BuildStaticStuff();
                                classList.Add(c);
                            }
                            break;

                        case ComputableType.CLASSINHERIT:
                            ClassInherit ci = (ClassInherit)cd;
                            // Add a class to our class list.
                            if (classList.Contains(ci.ID.ToLower()))
                            {
                                Parser.Instance.SyntaxError("Class '" + ci.ID.ToLower() + "' already exists!");
                            }
                            else
                            {
                                ci.BuildClass(mystack);
                                if (mystack.bExceptionTriggered) Exception(mystack);
                                ci.MyCLASS.myStaticStack = new STACK(mystack.myInterp, true);
                                ci.MyCLASS.BuildStaticStuff();
                                classList.Add(ci.MyCLASS);
                            }
                            break;
                        case ComputableType.CLASSEXTEND:
                            ClassExtend cex = (ClassExtend)cd;
                            cex.DoExtension(mystack);
                            break;
                        case ComputableType.ENUM:
							Sputnik.Enum e = (Sputnik.Enum)cd;

							lock(enumLock)
							{
								if (enumList.ContainsKey(e.ID.ToLower()))
								{
									Parser.Instance.SyntaxError("Enum '" + e.ID.ToLower() + "' already exists!");
								}
								else
								{
									SVList list = new SVList();
									list.Clear();
									
									long counter = 0;
									enumList[e.ID.ToLower()] = list;
									
									foreach (Computable param in e.PARAMS)
									{
										// is param a ref or an object?
										if (param is ParamREF)
										{
											ParamREF rf = (ParamREF)param;
											Parser.Instance.SyntaxError("Enum '" + e.ID.ToLower() + "' cannot have parameter '" + rf.theSV.value + "' defined without any default value");
										}
										else if (param is ParamOBJECT)
										{
											ParamOBJECT rf = (ParamOBJECT)param;
											Parser.Instance.SyntaxError("Enum '" + e.ID.ToLower() + "' cannot have parameter '" + rf.theSV.value + "' defined without any default value");
										}
										else if (param is SVValue)
										{
											SVValue rf = (SVValue)param;
											
											list.Add(rf.value, counter.ToString());
											
											++counter;
										}
										else if (param is ParamDEFAULT)
										{
											ParamDEFAULT rf = (ParamDEFAULT)param;

											counter = (long)rf.expr.GetSV(mystack);

											list.Add(rf.theSV.value, counter.ToString());

											++counter;
										}
									}
								}
							}
							
							break;
						case ComputableType.ENUMVARS:
							EnumVars ev = (EnumVars)cd;
							
							long c1 = 0;
							foreach (Computable cc in ev.PARAMS)
							{
								// is param a ref or an object?
								if (cc is ParamREF)
								{
									ParamREF rf = (ParamREF)cc;
									Parser.Instance.SyntaxError("enumvar '" + rf.theSV.value + "' defined without any default value");
								}
								else if (cc is ParamOBJECT)
								{
									ParamOBJECT rf = (ParamOBJECT)cc;
									Parser.Instance.SyntaxError("enumvar '" + rf.theSV.value + "' defined without any default value");
								}
								else if (cc is SVValue)
								{
									SVValue rf = (SVValue)cc;

									VariableTable.SetSV(VarScope.ANY, rf.value, c1.ToString(), SymEQType.EQ, mystack);
									++c1;
								}
								else if (cc is ParamDEFAULT)
								{
									ParamDEFAULT rf = (ParamDEFAULT)cc;
									
									c1 = (long)rf.expr.GetSV(mystack);
									
									VariableTable.SetSV(VarScope.ANY, rf.theSV.value, c1.ToString(), SymEQType.EQ, mystack);
									++c1;
								}
							}
							break;
					}
				}
			}
		}

        public Boolean DoScript(Boolean bMain, Start iStart, Interperator linkIterp)
        {
            lock (myLock)
            {
                if (bMain)
                {
                    // Clear the STack
                    VariableTable.Push(ScopeType.INTEP_INIT, mystack);
                }

                ReturnStruct RS = new ReturnStruct();
                RS.flag = ReturnFlag.NONE;
                RS.sv = new SputnikValue("");
                RS.label = ""; // Reset the label

                // Add all the FUnctions and classes to their respective lists.
                AddStuffToInterp(iStart.decls.declList, mystack);

                // Now that all our declarations have been set up, we start the build
                mystack.ExecuteDECLS(ref RS, iStart.decls.declList);


                if (mystack.bExceptionTriggered)
                {
                    Exception(mystack);
                }

                // if on exit we still have a REturnFlag.GOTO we know we have a label error.
                if (RS.flag == ReturnFlag.GOTO)
                {
                    mystack.ThrowException( STACKErrors.LABEL_NOT_FOUND, "Label '" + RS.label + "' does not exist!");
                    Exception(mystack);
                }

                if (bMain)
                {
                    VariableTable.Pop(mystack);
                }
            }


            return true;
        }
    }
}
