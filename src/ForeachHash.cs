/*
 * Runs a script foreach loop that binds both a key and a value for each entry of a list, then runs
 * the parsed body. The constructor keeps the key expression, strips a pointer marker from the
 * value expression and parses the body. Build resolves the key variable, the value variable and
 * the collection, and iterates only when the collection is a list: first its array part with
 * positional keys, then its hash part with the dictionary keys. The ReturnStruct flag is checked
 * after each pass to continue, stop, repeat the entry, or return a jump or return to the caller.
 */
using System.Collections.Generic;
using bsn.GoldParser.Semantic;

namespace Sputnik
{
    public sealed class ForeachHash : Computable
    {
        /// <summary>
        /// Value handed out by GetSV and released by FreeMEM.
        /// </summary>
        public SputnikValue mySV;
        public Computable keyVar;
        /// <summary>
        /// Value variable expression, with any pointer wrapper removed.
        /// </summary>
        public Computable valueVar;
        public Computable OtherVar;
        public List<Computable> decl;
        /// <summary>
        /// Set when the value variable was written with the pointer operator, so values are bound
        /// through Assign_ptr instead of Assign.
        /// </summary>
        public bool RefValueVar;


        [Rule(@"<Stm> ::= ~Foreach ~'(' <Expression>  ~as <Expression> ~'<=>' <Expression> ~')' <Stm>")]
        [Rule(@"<Then Stm> ::= ~Foreach ~'(' <Expression> ~as <Expression> ~'<=>' <Expression> ~')' <Then Stm>")]
        public ForeachHash(Computable OtherVar, Computable keyVar, Computable valueVar, Computable decl)
        {
            this.mySV = new SputnikValue("");
            
            this.keyVar = keyVar;
            this.OtherVar = OtherVar;
            this.decl = ExpParser.Parse(decl);

            // Only the value variable can take the pointer form; the key variable is always
            // assigned by value.
            if (valueVar is OpUnaryPTR)
            {
                OpUnaryPTR optr = (OpUnaryPTR)valueVar;
                this.valueVar = optr.computable;
                RefValueVar = true;
            }
            else
            {
                this.valueVar = valueVar;
                RefValueVar = false;
            }
        }

        public override ComputableType cType
        {
            get { return ComputableType.GENERIC; }
        }
        public override void Build(ref ReturnStruct RS, Sputnik.STACK mystack)
        {
            // Correct structure of the foreach var is (idx <=> $val)
            SputnikValue keysv = keyVar.GetC(mystack);
            SputnikValue valuesv = valueVar.GetC(mystack);

            SputnikValue col = OtherVar.GetC(mystack);

            // Nothing runs unless the key variable, the value variable and the collection all
            // resolve to non-null values.
            if (keysv != null)
            {
                if (valuesv!= null)
                {
                    if (col!= null)
                    {
                         // Only lists are iterated; any other collection type gives zero passes
                         // and leaves RS unchanged. The list Pointer is not consulted here, so
                         // iteration always starts at the first element.
                         switch (col.type)
                        {
                            case SVType.ARRAY:
                            {
                                bool bBreak = false;
                                SVList mylist = (SVList)col.values;
                                int idx = 0 ;
                                // since objects are not indexed, only simple arrays accepted
                                foreach (SputnikValue item in mylist.GetARRAY())
                                { 
                                    bool bRedo;
                                    do
                                    {
                                        bRedo = false;
                                        // Array keys are the position as decimal text. For
                                        // example, array items a and b followed by hash entry x
                                        // mapped to c give the pairs "0"/a, "1"/b, "x"/c.
                                        keysv.Assign(idx.ToString());
                                       
                                        if (RefValueVar)
                                            valuesv.Assign_ptr(item);
                                        else
                                            valuesv.Assign(item);
                                        
                                        mystack.Execute_Stm(ref RS, decl);
                                        // A script exception in the body ends the loop
                                        // immediately.
                                        if (mystack.bExceptionTriggered) return;
                                        switch (RS.flag)
                                        {
                                            // GOTO and RETURN keep their flag and leave Build so
                                            // the enclosing code can act on them.
                                            case ReturnFlag.GOTO:
                                            case ReturnFlag.RETURN: return;
                                            case ReturnFlag.CONTINUE:
                                                RS.flag= ReturnFlag.NONE;
                                                break;
                                            case ReturnFlag.BREAK:
                                                bBreak= true;
                                                RS.flag = ReturnFlag.NONE;
                                                break;
                                            // REDO repeats the body for the same entry; the key
                                            // and value are assigned again first.
                                            case ReturnFlag.REDO:
                                                RS.flag= ReturnFlag.NONE;
                                                bRedo = true;
                                                break;
                                        }
                                    } while (bRedo);
                                    if (bBreak) break;
                                    // The index advances only after the redo loop ends, so a REDO
                                    // keeps the same key.
                                    idx++;
                                }
                                // A break in the array part also skips the entire hash part.
                                if (bBreak) break;
                                Dictionary<string, SputnikValue>.Enumerator arrEnum=mylist.GetHASH().GetEnumerator();
                                while (arrEnum.MoveNext())
                                {
                                    KeyValuePair<string,SputnikValue> item=arrEnum.Current;
                                    bool bRedo;
                                    do
                                    {
                                        bRedo = false;
                                        // Hash entries use their own string key and follow the
                                        // dictionary's enumeration order.
                                        keysv.Assign(item.Key);
                                        if (RefValueVar)
                                            valuesv.Assign_ptr(item.Value);
                                        else
                                            valuesv.Assign(item.Value);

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
                                    
                               
                            }
                                break;

                           
                        }
                    }
                }
            }
          
        }
        public override void FreeMEM()
        {
            mySV.Release();
        }

        /// <summary>
        /// As an expression the loop always yields an empty string.
        /// </summary>
        public override SputnikValue GetSV(STACK mystack)
        {

            mySV.Assign("");
            return mySV;
        }

    }
}
