/*
 * Represents a script class in two roles: the parsed template and a running instance. The template
 * constructors sort a declaration list into instance functions, static functions, overloaded
 * operators, static variable declarations and remaining statements. The instance constructor
 * shares those sorted lists with its template, creates its own stack with "this" bound as a local,
 * and runs the remaining statements on it. Dispose calls a "~" function if the function list has
 * one, then disposes the stack and frees the values. Used as an expression, a class gives an empty
 * string.
 */
namespace Sputnik
{
    using System;
    using System.Collections.Generic;
    using bsn.GoldParser.Parser;
    using bsn.GoldParser.Semantic;

    public sealed class Class : Computable
    {
        /// <summary>
        /// Guards the constructors, BuildStaticStuff, Build, FreeMEM and GetSV. An instance has its
        /// own lock and holds its template's lock only while reading the shared lists.
        /// </summary>
        public object myLock;

        /// <summary>
        /// Reused result of GetSV, reset to an empty string on each call, so every read returns
        /// this same object.
        /// </summary>
        public SputnikValue mySV;

        public Identifier ID;

        /// <summary>
        /// Per-instance stack made by the instance constructor, where "this" is bound and member
        /// statements and the destructor run. The parse-time constructors leave it unset.
        /// </summary>
        public STACK myStack;

        /// <summary>
        /// Declarations that are not functions, static functions, overloaded operators or static
        /// variables. Each new instance executes them in order on its own stack.
        /// </summary>
        public List<Computable> execDecls;

        public List<Computable> staticDecls;

        /// <summary>
        /// The ClassStaticFunction wrappers whose functions are in staticfList, kept so MergeClass
        /// can put them back into a declaration list.
        /// </summary>
        public List<Computable> staticfuncDecls;

        public ReturnStruct myRS;

        /// <summary>
        /// The parsed declarations, used as the starting point when another class extends or merges
        /// with this one.
        /// </summary>
        public ClassDecls clsDecls;

        public FunctionList fList;

        public FunctionList staticfList;

        public OverloadOPList oopList;

        public bool bDisposed;

        public STACK myStaticStack;

        /// <summary>
        /// Names of the classes this one extends directly or indirectly, filled by
        /// ClassInherit.BuildClass. Instances share their template's list.
        /// </summary>
        public List<string> INHERITED;

        /// <summary>
        /// Parse-time constructor: every list starts empty and the declarations are sorted with
        /// overriding off, so a function name declared twice is reported as a runtime error.
        /// </summary>
        [bsn.GoldParser.Semantic.Rule("<Class Decl> ::= ~Class Identifier ~'{' <ClassDecls> ~'}' ~';'")]
        public Class(Identifier ID, ClassDecls clsDecls)
        {
            this.myLock = new object();
            lock (this.myLock)
            {
                this.INHERITED = new System.Collections.Generic.List<string>();
                this.mySV = new SputnikValue("");
                this.ID = ID;
                this.clsDecls = clsDecls;
                this.fList = new FunctionList();
                this.staticfList = new FunctionList();
                this.execDecls = new System.Collections.Generic.List<Computable>();
                this.bDisposed = false;
                this.oopList = new OverloadOPList();
                this.staticDecls = new System.Collections.Generic.List<Computable>();
                this.staticfuncDecls = new System.Collections.Generic.List<Computable>();
                this.AddStuffFromDecls(clsDecls.declList, false);
            }
        }

        /// <summary>
        /// A declared class extended by more declarations ("Class extends Name { ... };"): it
        /// starts with the declarations of cls, and the new functions may replace its own.
        /// </summary>
        public Class(Identifier ID, Class cls, List<Computable> declList)
            : this(ID, cls.clsDecls)
        {
            // With overriding on, a function here replaces cls's function of the same name, but a
            // second declaration of that name in declList is still reported.
            this.AddStuffFromDecls(declList, true);
        }
        /// <summary>
        /// Creates an instance of cls on the caller's interpreter. The sorted lists are taken by
        /// reference, so the instance and its template see the same function, operator and
        /// statement lists.
        /// </summary>
        public Class(Class cls, STACK mystack)
        {
            this.myLock = new object();
            lock (cls.myLock)
            {
                this.fList = cls.fList;
                this.staticfList = cls.staticfList;
                this.staticfuncDecls = cls.staticfuncDecls;
                this.oopList = cls.oopList;
                this.execDecls = cls.execDecls;
                this.INHERITED = cls.INHERITED;
            }
            lock (this.myLock)
            {
                this.mySV = new SputnikValue("");
                this.ID = cls.ID;
                this.bDisposed = false;
                this.myStack = new STACK(mystack.myInterp, true);
                this.myRS = new ReturnStruct();
                this.myRS.flag = ReturnFlag.NONE;
                this.myRS.label = "";
                this.myRS.sv = new SputnikValue();
                SputnikValue sv = new SputnikValue();
                sv.SetValueOBJECT(this, SVObjType.CLASS);
                // "this" is bound before the member statements run, so they can refer to the
                // instance being built.
                VariableTable.SetSV(VarScope.LOCAL, "this", sv, SymEQType.EQ, this.myStack);
                this.myStack.pClass = this;
                this.myStack.ExecuteDECLS(ref this.myRS, this.execDecls);
                this.myStack.Die();
                // An exception raised by a member statement is recorded on the instance stack and
                // raised again on the caller's stack, so the creating code sees it.
                if (this.myStack.bExceptionTriggered)
                {
                    mystack.ThrowException(this.myStack.eExceptionType, this.myStack.sExceptionMsg);
                }
            }
        }

        public override ComputableType cType
        {
            get
            {
                return ComputableType.CLASS;
            }
        }

        public void Dispose()
        {
            // bDisposed stops a second call from running the destructor again or touching the
            // fields set to null below.
            if (!this.bDisposed)
            {
                // The function named "~" acts as the destructor. It is called with no parameters
                // through a Call whose classFunction is set to it, with useClassFunction on.
                Function function = this.fList.Find("~");
                if (function != null)
                {
                    Call call = new Call(new Identifier(string.Concat(".", this.ID.ToString())));
                    call.Params = new List<Computable>();
                    call.useClassFunction = true;
                    call.classFunction = function;
                    this.myStack.pClass = this;
                    call.Build(ref this.myRS, this.myStack, this.myStack);
                    this.myStack.Die();
                }
                this.bDisposed = true;
                this.myStack.Dispose();
                this.execDecls = null;
                this.clsDecls = null;
                this.fList = null;
                this.myRS.sv.FreeMEM();
                this.myRS.label = "";
                this.mySV.FreeMEM();
            }
        }

        /// <summary>
        /// Sorts each declaration into a list by its cType. Overloaded operators are keyed by oType
        /// and static functions by name. A repeat is reported through Parser.Instance.RuntimeError
        /// and not added. Anything that matches no case goes to execDecls.
        /// </summary>
        public void AddStuffFromDecls(List<Computable> declList, bool bAllowFunctionOverride)
        {
            // Names already replaced in this call. Example with overriding on: the base has f and
            // declList holds f twice. The first f replaces the base one and is recorded here; the
            // second finds f in this list and is reported as a duplicate.
            List<string> list = new List<string>();
            foreach (Computable computable in declList)
            {
                switch (computable.cType)
                {
                    case ComputableType.STATICVARIABLE:
                        this.staticDecls.Add(computable);
                        break;
                    case ComputableType.OVERLOADEDOP:
                        OverloadOP overloadOP = (OverloadOP)computable;
                        if (this.oopList.Contains_OverloadedOP(overloadOP.oType))
                        {
                            Parser.Instance.RuntimeError(string.Concat(new System.String[]
							{
							"Class '",
							overloadOP.OverL,
							"' already exists in class '",
							this.ID.ToString(),
							"'"
							}));
                        }
                        else
                        {
                            this.oopList.Add(overloadOP);
                        }
                        break;
                    case ComputableType.STATICFUNCTION:
                        {
                            ClassStaticFunction classStaticFunction = (ClassStaticFunction)computable;
                            Function eF = classStaticFunction.myFunc;
                            if (this.staticfList.Contains(eF.ID.ToString()))
                            {
                                Parser p = Parser.Instance;
                                string runtmStr = string.Concat(new System.String[]
							{
							"Function '",
							eF.ID.ToString(),
							"' already exists in class '",
							this.ID.ToString(),
							"'"
							});
                                p.RuntimeError(runtmStr);
                            }
                            else
                            {
                                this.staticfList.Add(eF);
                                this.staticfuncDecls.Add(classStaticFunction);
                            }
                            break;
                        }
                    case ComputableType.FUNCTION:
                        {
                            Function function = (Function)computable;
                            if (this.fList.Contains(function.ID.ToString()))
                            {
                                if (bAllowFunctionOverride && !list.Contains(function.ID.ToString()))
                                {
                                    list.Add(function.ID.ToString());
                                    this.fList.Remove(function.ID.ToString());
                                    this.fList.Add(function);
                                    break;
                                }
                                Parser p2 = Parser.Instance;
                                string runtmStr2 = string.Concat(new System.String[]
							{
							"Function '",
							function.ID.ToString(),
							"' already exists in class '",
							this.ID.ToString(),
							"'"
							});
                                p2.RuntimeError(runtmStr2);
                            }
                            else
                            {
                                this.fList.Add(function);
                            }
                            break;
                        }
                    default:
                        this.execDecls.Add(computable);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds each static variable declaration on myStaticStack, with pClass set to this class.
        /// Does nothing while myStaticStack is null.
        /// </summary>
        public void BuildStaticStuff()
        {
            lock (this.myLock)
            {
                if (this.myStaticStack != null)
                {
                    this.myStaticStack.pClass = this;
                    foreach (Computable computable in this.staticDecls)
                    {
                        computable.Build(ref this.myRS, this.myStaticStack);
                    }
                    this.myStaticStack.Die();
                }
            }
        }

        /// <summary>
        /// Puts the empty string from GetSV into RS.sv through CloneSV.
        /// </summary>
        public override void Build(ref ReturnStruct RS, STACK mystack)
        {
            lock (this.myLock)
            {
                RS.sv.CloneSV(this.GetSV(mystack));
            }
        }

        public override void FreeMEM()
        {
            lock (this.myLock)
            {
                this.mySV.FreeMEM();
            }
        }

        public override SputnikValue GetSV(STACK mystack)
        {
            SputnikValue result;
            lock (this.myLock)
            {
                this.mySV.SetValueSTRING("");
                result = this.mySV;
            }
            return result;
        }
    }
}
