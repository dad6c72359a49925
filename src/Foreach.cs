/*
 * Runs a script foreach loop over one collection value, binding each element in turn to a loop
 * variable and running the parsed body once per element. The parser builds it from the two foreach
 * rules: the constructor strips a pointer marker from the loop variable and parses the body into a
 * statement list. Build then resolves the variable and the collection on the given stack and
 * chooses how to walk the collection from its type: int or byte arrays held in objects, the array
 * part then the hash part of a list, or the characters of any other value converted to text. After
 * each pass of the body, the ReturnStruct flag decides whether to go on, stop, repeat the same
 * element, or leave Build so a return or goto reaches the caller.
 */
using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class Foreach : Computable
    {
        /// <summary>
        /// Value handed out by GetSV and released by FreeMEM; the loop itself never writes to it.
        /// </summary>
        public SputnikValue mySV;
        /// <summary>
        /// Loop variable expression, with any pointer wrapper already removed by the constructor.
        /// </summary>
        public Computable mainVar;
        /// <summary>
        /// Expression that yields the collection; it is evaluated again on every call to Build.
        /// </summary>
        public Computable OtherVar;
        /// <summary>
        /// Loop body as a parsed statement list, passed to Execute_Stm on every pass.
        /// </summary>
        public List<Computable> decl;
        /// <summary>
        /// Set when the loop variable was written with the pointer operator; only the list branch
        /// reads it, choosing Assign_ptr over Assign.
        /// </summary>
        public bool RefMainVar;


        /// <summary>
        /// Arguments arrive in grammar order: the collection expression, the loop variable
        /// expression, then the body statement.
        /// </summary>
        [Rule(@"<Stm> ::= ~Foreach ~'(' <Expression> ~as <Expression> ~')' <Stm>")]
        [Rule(@"<Then Stm> ::= ~Foreach ~'(' <Expression> ~as <Expression> ~')' <Then Stm>")]
        public Foreach(Computable OtherVar, Computable mainVar, Computable decl)
        {
            this.mySV = new SputnikValue("");
            this.OtherVar = OtherVar;
            this.decl = ExpParser.Parse(decl);

            // A pointer-marked loop variable is unwrapped so that GetC in Build resolves the inner
            // variable, and the flag records that list items should be bound through Assign_ptr.
            if (mainVar is OpUnaryPTR)
            {
                OpUnaryPTR optr = (OpUnaryPTR)mainVar;
                this.mainVar = optr.computable;
                RefMainVar = true;
            }
            else
            {
                this.mainVar = mainVar;
                RefMainVar = false;
            }
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }
        public override void Build(ref ReturnStruct RS, Sputnik.STACK mystack)
        {
            // The loop variable is resolved before the collection, so any side effect of resolving
            // the variable happens first.
            SputnikValue mainvar = mainVar.GetC(mystack);
                     
            SputnikValue col = OtherVar.GetC(mystack);

            // If either the variable or the collection resolves to null, no pass runs and RS is
            // left untouched.
            if (mainvar != null)
            {
                if (col != null)
                {
                    switch (col.type)
                    {
                        // An error value gives zero passes and is not reported.
                        case SVType.ERROR:
                            break;

                        case SVType.OBJECT:
                            {
                                bool bBreak = false;
                                SVObject myobj = col.GetObject();
                                if (myobj.type == SVObjType.OBJECT)
                                {
                                    // An object whose payload is not an int array makes Build
                                    // return before any pass runs.
                                    int[] ints = myobj.obj as int[];
                                    if (ints == null) return;
                                    foreach (int item in ints)
                                    {
                                        bool bRedo;
                                        do
                                        {
                                            bRedo = false;
                                            // Ints are always assigned by value here, even when
                                            // RefMainVar is set.
                                            mainvar.Assign(item);

                                            mystack.Execute_Stm(ref RS, decl);
                                            // A script exception raised in the body ends the loop
                                            // at once, leaving any later elements unvisited.
                                            if (mystack.bExceptionTriggered) return;
                                            switch (RS.flag)
                                            {
                                                // GOTO and RETURN leave RS.flag set and return, so
                                                // the enclosing statement list sees the jump or
                                                // return.
                                                case ReturnFlag.GOTO:
                                                case ReturnFlag.RETURN: return;
                                                case ReturnFlag.CONTINUE:
                                                    RS.flag = ReturnFlag.NONE;
                                                    break;
                                                case ReturnFlag.BREAK:
                                                    bBreak = true;
                                                    RS.flag = ReturnFlag.NONE;
                                                    break;
                                                // REDO clears the flag and runs the body again with
                                                // the same element, re-assigning the loop variable
                                                // first so changes the body made to it are undone.
                                                case ReturnFlag.REDO:
                                                    RS.flag = ReturnFlag.NONE;
                                                    bRedo = true;
                                                    break;
                                            }
                                        } while (bRedo);
                                        // Break ends the element loop; the switch case then
                                        // finishes because nothing follows it.
                                        if (bBreak) break;
                                    }
                                }
                                else if (myobj.type == SVObjType.BINARY)
                                {
                                    // Each byte is assigned as its numeric value; RefMainVar is
                                    // ignored here too.
                                    foreach (byte item in (byte[])myobj.obj)
                                    {
                                        bool bRedo;
                                        do
                                        {
                                            bRedo = false;
                                            mainvar.Assign(item);

                                            mystack.Execute_Stm(ref RS, decl);
                                            if (mystack.bExceptionTriggered) return;
                                            switch (RS.flag)
                                            {
                                                case ReturnFlag.GOTO:
                                                case ReturnFlag.RETURN: return;
                                                case ReturnFlag.CONTINUE:
                                                    RS.flag = ReturnFlag.NONE;
                                                    break;
                                                case ReturnFlag.BREAK:
                                                    bBreak = true;
                                                    RS.flag = ReturnFlag.NONE;
                                                    break;
                                                case ReturnFlag.REDO:
                                                    RS.flag = ReturnFlag.NONE;
                                                    bRedo = true;
                                                    break;
                                            }
                                        } while (bRedo);
                                        if (bBreak) break;
                                    }
                                }

                            } break;

                        case SVType.ARRAY:
                            {
                                bool bBreak = false;
                                
                                SVList mylist = (SVList)col.values;
                                // The list's Pointer sets how many elements are skipped, counted
                                // across the array part and then the hash part. For example, with
                                // Pointer 3 and two array items, both array items are skipped (idx
                                // becomes 2), then the first hash entry is skipped (idx becomes
                                // 3), and the loop starts at the second hash entry.
                                int Pt_Pos=mylist.Pointer;
                                int idx = 0;
                                foreach (SputnikValue item in mylist.GetARRAY())
                                { 
                                    // Once idx reaches Pt_Pos it is never incremented again, so
                                    // this test lets every later element through.
                                    if (idx < Pt_Pos) 
                                    {
                                        idx++;
                                        continue;
                                    }
                                    bool bRedo;
                                    do
                                    {
                                        bRedo = false;
                                        if (RefMainVar)
                                            mainvar.Assign_ptr(item);
                                        else
                                            mainvar.Assign(item);

                                        mystack.Execute_Stm(ref RS, decl);
                                        if (mystack.bExceptionTriggered) return;
                                        switch (RS.flag)
                                        {
                                            case ReturnFlag.GOTO:
                                            case ReturnFlag.RETURN: return;
                                            case ReturnFlag.CONTINUE:
                                                RS.flag= ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.BREAK:
                                                bBreak= true;
                                                RS.flag = ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.REDO:
                                                RS.flag= ReturnFlag.NONE;
                                                bRedo = true;
                                                break;
                                        }
                                    } while (bRedo);
                                    if (bBreak) break;
                                }
                                // A break during the array part also skips the whole hash part.
                                if (bBreak) break;
                              
                                // The hash part is walked in the dictionary's own enumeration
                                // order, and only the values are bound; keys are not visible to
                                // the body.
                                Dictionary<string,SputnikValue>.Enumerator arrEnum=mylist.GetHASH().GetEnumerator();
                                while (arrEnum.MoveNext())
                                {
                                    KeyValuePair<string,SputnikValue> item=arrEnum.Current;
                                    if (idx < Pt_Pos) 
                                    {
                                        idx++;
                                        continue;
                                    }
                                    bool bRedo;
                                    do
                                    {
                                        bRedo = false;
                                        if (RefMainVar)
                                            mainvar.Assign_ptr(item.Value);
                                        else
                                            mainvar.Assign(item.Value);

                                        mystack.Execute_Stm(ref RS, decl);
                                        if (mystack.bExceptionTriggered) return;
                                        switch (RS.flag)
                                        {
                                            case ReturnFlag.GOTO:
                                            case ReturnFlag.RETURN: return;
                                            case ReturnFlag.CONTINUE:
                                                RS.flag= ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.BREAK:
                                                bBreak= true;
                                                RS.flag = ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.REDO:
                                                RS.flag= ReturnFlag.NONE;
                                                bRedo = true;
                                                break;
                                        }
                                    } while (bRedo);
                                    if (bBreak) break;
                                }

                            } break;

                        default:
                            {
                                bool bBreak = false;
                                // Any type without a branch of its own is converted to text, and
                                // its characters are visited from first to last; an empty string
                                // gives zero passes.
                                string str=(string)col;
                                for(int i=0;i<str.Length;i++)
                                {                                     
                                    char item=str[i];
                                    bool bRedo;
                                    do
                                    {
                                        bRedo = false;
                                        // Each character is bound as a one-character string, and
                                        // always by value.
                                        mainvar.Assign(item.ToString());

                                        mystack.Execute_Stm(ref RS, decl);
                                        if (mystack.bExceptionTriggered) return;
                                        switch (RS.flag)
                                        {
                                            case ReturnFlag.GOTO:
                                            case ReturnFlag.RETURN: return;
                                            case ReturnFlag.CONTINUE:
                                                RS.flag = ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.BREAK:
                                                bBreak = true;
                                                RS.flag = ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.REDO:
                                                RS.flag = ReturnFlag.NONE;
                                                bRedo = true;
                                                break;
                                        }
                                    } while (bRedo);
                                    if (bBreak) break;
                                }

                            } break;
                    }
                }
            }
        }
        /// <summary>
        /// Releases only the value owned by this node; the body statements and expressions are not
        /// touched.
        /// </summary>
        public override void FreeMEM()
        {
            mySV.Release();
        }

        /// <summary>
        /// As an expression the loop always yields an empty string, reset on every call.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {

            mySV.Assign("");
            return mySV;
        }

    }      
}
