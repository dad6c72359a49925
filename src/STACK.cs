/*
 * Holds the state that one interpreter run works against: an exception flag with its type and
 * message, optional local variable scopes kept through VariableTable, a stack of current Class
 * objects and a return value. ExecuteDECLS runs a node list in order, restarting the scan from the
 * top to find goto labels, and stops early on loop or return flags or once an exception is
 * recorded. Many of the one-line methods are aliases that forward to GetSV, VariableTable or
 * ThrowException. Changes to the exception fields and the class stack, and statement execution,
 * happen under myLock.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Sputnik {
    public sealed class STACK : IDisposable {

		/// <summary>
		/// Guards the exception fields, the class stack, Dispose and ExecuteDECLS. A C# lock is
		/// reentrant, so a nested call on the same stack from the same thread doesn't block.
		/// </summary>
		public readonly object myLock = new object();

        /// <summary>
        /// Set by ThrowException, cleared by ResetException and copied by CopyException;
        /// ExecuteDECLS stops the current list after a node leaves it true.
        /// </summary>
        public bool bExceptionTriggered = false;
        public STACKErrors eExceptionType = STACKErrors.NONE;
        public String sExceptionMsg = "";

		/// <summary>
		/// When false, localVariables stays null and Dispose skips it.
		/// </summary>
		public Boolean bUseStackVariables = false;
		public List<SVList> localVariables = null;
		public Interperator myInterp = null;
		public SputnikValue mySV = new SputnikValue("");
		/// <summary>
		/// CopyReturn replaces this with the other stack's returnSV.
		/// </summary>
		public SputnikValue returnSV = new SputnikValue("");
        public Random rand = new Random();
        public List<Class> classStack =  null;
        public int passByValue = 0;
        
        /// <summary>
        /// The local variable list is created before VariableTable.Push receives this stack for the
        /// STACK_INIT scope; classStack is created in every case and stays usable until Dispose
        /// sets it to null.
        /// </summary>
        public STACK(Interperator myInterp, bool bUseStackVariables) {
            this.myInterp = myInterp;
            bExceptionTriggered = false;
            sExceptionMsg = "";
            eExceptionType = STACKErrors.NONE;

			this.bUseStackVariables = bUseStackVariables;
			if (bUseStackVariables) {
				localVariables = new List<SVList>();
				VariableTable.Push(ScopeType.STACK_INIT, this);
			}
			classStack = new List<Class>();

		}

		public void Die() { PopClass(); }
		public void Dispose() {
			lock (myLock) {
				if (bUseStackVariables) {
					
					// Loops over a copy, so changes to localVariables made while an SVList is
					// disposed don't break the enumeration.
					foreach(SVList s in localVariables.ToArray()){
						s.Dispose();
					}
					localVariables.Clear();
					localVariables = null;
				}
                classStack.Clear();
                classStack = null;
            }
        }

        // A node evaluated on this stack.
        public SputnikValue Dereference(Computable c) { return c.GetSV(this); }
        /// <summary>
        /// Aliases that all evaluate the node against this stack; eval uses the given stack
        /// instead, and getValue hands back its argument unchanged.
        /// </summary>
        public SputnikValue Get(Computable c) { return c.GetSV(this); }
        public SputnikValue GetContents(Computable c) { return c.GetSV(this); }
        public SputnikValue GetReturnTyped(Computable c) { return c.GetSV(this); }
        public SputnikValue Pop(Computable c) { return c.GetSV(this); }
        public SputnikValue pop(Computable c) { return c.GetSV(this); }
        public SputnikValue deref(Computable c) { return c.GetSV(this); }
        public SputnikValue executeSV(Computable c) { return c.GetSV(this); }
        public SputnikValue getRefValue(Computable c) { return c.GetSV(this); }
        public SputnikValue svGetC(Computable c) { return c.GetSV(this); }
        public SputnikValue eval(Computable c, STACK otherStack) { return c.GetSV(otherStack); }
        public SputnikValue getValue(SputnikValue sv) { return sv; }

        // Variable scopes and variables of this stack.
        public void enterDict(ScopeType scopeType) { VariableTable.Push(scopeType, this); }
        /// <summary>
        /// Pairs with enterDict; Assign searches any scope, while the Declare overload without a
        /// scope writes through SetSVLocal.
        /// </summary>
        public void leaveDict() { VariableTable.Pop(this); }
        public void Assign(string Name, SputnikValue Value, SymEQType Action) { VariableTable.SetSV(VarScope.ANY, Name, Value, Action, this); }
        public void Declare(VarScope Scope, string Name, SputnikValue Value, SymEQType Action) { VariableTable.SetSV(Scope, Name, Value, Action, this); }
        public void Declare(string Name, SputnikValue Value, SymEQType Action) { VariableTable.SetSVLocal(Name, Value, Action, this); }
        public Class GetClass() {
            lock (myLock) {
                // Top of the class stack, or null when it is empty: after PushClass(A) and
                // PushClass(B) this gives B, and after one PopClass it gives A.
                if (classStack.Count > 0) {
                    return classStack[classStack.Count - 1];
                }
                else {
                    return null;
                }
            }
        }

        public Class pClass
        {
            get { return GetClass(); }
            // Assigning pushes instead of replacing, so two assignments leave two entries and each
            // needs its own PopClass.
            set { PushClass(value); }
        }
        public void PushClass(Class obj) {
            lock (myLock) {
                classStack.Add(obj);
            }
        }

        /// <summary>
        /// RemoveAt(-1) throws ArgumentOutOfRangeException when no class has been pushed; Die does
        /// the same through this method.
        /// </summary>
        public void PopClass() {
            lock (myLock) {
                classStack.RemoveAt(classStack.Count - 1);
            }
        }

        public void exceptionClear() { ResetException(); }
        public void ResetException() {
            lock (myLock) {
                bExceptionTriggered = false;
                sExceptionMsg = "";
                eExceptionType = STACKErrors.NONE;
            }
        }

        public void Execute_Stm(ref ReturnStruct RS, List<Computable> cDecls) { ExecuteDECLS(ref RS, cDecls); }
        public void all_decls(ref ReturnStruct RS, List<Computable> cDecls) { ExecuteDECLS(ref RS, cDecls); }
        public void ExecuteDECLS(ref ReturnStruct RS, List<Computable> cDecls) {
            lock (myLock) {
                // A null list returns at once and leaves RS untouched.
                if (cDecls == null) {
                    return;
                }

                // With a thread name set, polls every millisecond until the interpreter no longer
                // reports that thread locked; the wait happens while myLock is held.
                if (!String.IsNullOrEmpty(RS.myThread)) {

                    while (myInterp.isThreadLocked(RS.myThread)) {
                        System.Threading.Thread.Sleep(1);
                    }
                }

                // Counts, per label, how often a jump was taken in this call: 0 on the first jump,
                // raised by later jumps and lowered when the label is reached. A restart from the
                // top happens only when the count is 0.
                Dictionary<String, int> GoToCount = new Dictionary<String, int>();

            // Jumping back here re-scans the list from its first node, which is how a label placed
            // before the goto is found.
            BackTop:
                foreach (Computable c in cDecls) {

                    switch (c.cType) {
                        case ComputableType.LABEL: {
                                // In jump mode only a matching label ends the jump, and execution
                                // resumes with the nodes after it. Example: the first goto A gives
                                // count 0 and a restart, reaching A lowers it to -1, and the next
                                // goto A raises it back to 0, so each pass restarts again.
                                if (RS.flag == ReturnFlag.GOTO) {
                                    if (((Labelx)c).ID.ToString() == RS.label) {
                                        //Match!
                                        RS.flag = ReturnFlag.NONE;

                                        if (GoToCount.ContainsKey(RS.label)) {
                                            GoToCount[RS.label] = GoToCount[RS.label] - 1;
                                        }
                                    }
                                }
                            }
                            break;
                        case ComputableType.GOTO: {
                                // A goto met while already jumping is ignored.
                                if (RS.flag != ReturnFlag.GOTO) {
                                    RS.flag = ReturnFlag.GOTO;
                                    RS.label = ((Goto)c).ID.ToString();
                                    
                                    if (GoToCount.ContainsKey(RS.label)) {
                                        GoToCount[RS.label] = GoToCount[RS.label] + 1;
                                    }
                                    else {
                                        GoToCount[RS.label] = 0;
                                    }

                                    if (GoToCount[RS.label] == 0) {
                                        goto BackTop;
                                    }
                                }
                            }
                            break;
                        // Blocks are built even in jump mode, unlike other nodes; if the flag is
                        // still GOTO afterwards, the same counting decides whether to restart.
                        case ComputableType.BLOCK: {
                                Block myBlock = (Block)c;
                                myBlock.Build(ref RS, this);

                                if (RS.flag == ReturnFlag.GOTO) {
                                    if (GoToCount.ContainsKey(RS.label)) {
                                        GoToCount[RS.label] = GoToCount[RS.label] + 1;
                                    }
                                    else {
                                        GoToCount[RS.label] = 0;
                                    }

                                    if (GoToCount[RS.label] == 0) {
                                        goto BackTop;
                                    }
                                }
                            }
                            break;
                        default: {
                                // Other nodes are skipped while jumping; a node that starts a jump
                                // is counted like a goto node.
                                if (RS.flag != ReturnFlag.GOTO) {
                                    // Call nodes get this stack for both stack arguments of their
                                    // Build overload.
                                    if (c is Call) {
                                        ((Call)c).Build(ref RS, this, this);
                                    }
                                    else {
                                        c.Build(ref RS, this);
                                    }

                                    if (RS.flag == ReturnFlag.GOTO) {
                                        if (GoToCount.ContainsKey(RS.label)) {
                                            GoToCount[RS.label] = GoToCount[RS.label] + 1;
                                        }
                                        else {
                                            GoToCount[RS.label] = 0;
                                        }

                                        if (GoToCount[RS.label] == 0) {
                                            goto BackTop;
                                        }
                                    }   
                                }
                            }
                            break;
                    }

                    // These flags end this list at once and stay in RS for the caller; GOTO does
                    // not, so a label not found here leaves the flag set when the loop ends.
                    switch (RS.flag) {
                        case ReturnFlag.REDO:
                        case ReturnFlag.CONTINUE:
                        case ReturnFlag.BREAK:
                        case ReturnFlag.RETURN:
                            return;
                    }

                    // An exception recorded by any node ends the list, and the flag itself is left
                    // for the caller.
                    if (bExceptionTriggered) {
                        break;
                    }
                }
            }
		}

        /// <summary>
        /// Overwrites this stack's exception state with the other stack's, including a cleared one.
        /// </summary>
        public void CopyException(STACK otherStack) {
            lock (myLock) {
                bExceptionTriggered = otherStack.bExceptionTriggered;
                eExceptionType = otherStack.eExceptionType;
                sExceptionMsg = otherStack.sExceptionMsg;
            }
        }

		public void CopyReturn(STACK otherStack) {
            lock (myLock) {
                returnSV = otherStack.returnSV;
            }
		}

        /// <summary>
        /// Aliases that all record an error through ThrowException; the static ones do the same on
        /// the given stack.
        /// </summary>
        public void Add(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void AddERROR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void AddError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void AddException(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void CF_ERR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void CREATE_ERROR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void CauseException(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void ERROR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void Error(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void Error_Nice(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void Exception(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void INTERNALERROR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void Push(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void RaiseError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void RegisterError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void SetError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void StackError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void Throw(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void ThrowError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void error(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void addError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void e(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void err(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void err_duringFuncCall(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void handleError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void push(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void pushError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void runtimeError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void setError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void setSTACKError(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void stackErrorSet(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void throw2(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public void throwERROR(STACKErrors eTYPE, string eMSG) { ThrowException(eTYPE, eMSG); }
        public static void Push(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
        public static void STACKError(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
        public static void Stack_Error(STACK mystack, STACKErrors eTYPE, string eMSG) { mystack.ThrowException(eTYPE, eMSG); }
        /// <summary>
        /// Joins the caller's name and the message with no separator, so Name "Foo" and ": bad"
        /// give "Foo: bad".
        /// </summary>
        public string PositionSummary(COREFunction caller, string eMSG) { return caller.Name + eMSG; }
		/// <summary>
		/// Only records the error, throwing no .NET exception; a later call overwrites the type and
		/// message, and callers see it through bExceptionTriggered.
		/// </summary>
		public void ThrowException(STACKErrors eTYPE, string eMSG) {
            lock (myLock) { 
                bExceptionTriggered = true;
                eExceptionType = eTYPE;
                sExceptionMsg = eMSG;
            }
        }
	}
}
