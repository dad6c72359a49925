/*
 * Builds the node for a 'new' expression, with or without arguments. On evaluation it looks up a
 * class by its lowercased name and creates a fresh instance from it. If the instance has a
 * function under a string-pool name, it calls that function with the parsed arguments while the
 * instance is pushed on its own stack, and copies any exception raised there to the caller's
 * stack. The instance is returned wrapped in a class-object value. If the class is missing, an
 * exception is thrown on the caller's stack and the node's empty mySV is returned instead.
 */
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;  
using Semantic = bsn.GoldParser.Semantic;
using bsn.GoldParser.Parser;
using System.Net.WebSockets;

using System.Xml.XPath;
using System.Xml.Xsl;

namespace Sputnik
{
    public sealed class VNewClass : Computable
    {
        public SputnikValue mySV;
        public Identifier ID;
        public List<Computable> Params;
        public XToken exprs;
        public ReturnStruct myRS;

        [Semantic.Rule("<Value> ::= ~New Identifier ~'(' ')'")]
        [Semantic.Rule("<Value> ::= ~New Identifier ~'(' <Expressions> ~')'")]        
        public VNewClass(Identifier ID, XToken exprs)
        {
            mySV = new SputnikValue("");
            this.ID = ID;
            this.Params = ExpParser.Parse(exprs);
            // exprs is kept because GetSV parses it again into a new parameter list for each call.
            this.exprs = exprs;
            // myRS is a reusable result slot for the call, and FreeMEM frees its sv together with
            // mySV.
            myRS = new ReturnStruct();
            myRS.flag = ReturnFlag.NONE;
            myRS.label = "";
            myRS.sv = new SputnikValue("");
        }
        public override ComputableType cType 
        {
            get { return (ComputableType.GENERIC); }
        }
        public override void Build(ref ReturnStruct RS, STACK mystack) 
        {
            RS.sv.CloneSV(GetSV(mystack));
        }
        public override void FreeMEM() 
        {
            mySV.FreeMEM();
            myRS.sv.FreeMEM();
        }
        public override SputnikValue GetSV(STACK mystack)
        {


            // Lowercasing the name means new Foo() and new foo() both search for "foo".
            Class myClass = mystack.myInterp.classList.Find(ID.ToLower());
            if (myClass != null)
            {

                // A new Class is built from the found template on every evaluation, so each 'new'
                // produces a separate instance.
                Class myClassForThisInstance = new Class(myClass, mystack);
                Function myfunction = myClassForThisInstance.fList.Find(Singletons.StringPool.ReadString(75314));

                if (myfunction != null)
                {
                    
                    Call call = new Call(new Identifier(myClassForThisInstance.ID.getIDname()));
                    call.Params = ExpParser.Parse(exprs);
                    call.useClassFunction = true;
                    call.classFunction = myfunction;
                    
                    // The instance is current on its stack only for the call. Build receives both
                    // the caller's stack and the instance's stack.
                    myClassForThisInstance.myStack.PushClass(myClassForThisInstance);
                    call.Build(ref myRS, mystack, myClassForThisInstance.myStack);
                    myClassForThisInstance.myStack.PopClass();

                    call = null;
                    
                    //new exception thrown
                    if (myClassForThisInstance.myStack.bExceptionTriggered)
                    {
                        mystack.CopyException(myClassForThisInstance.myStack);
                    }
                }

                // A new value is made per evaluation instead of reusing mySV, so instances
                // returned earlier are not overwritten.
                SputnikValue myInstance = new SputnikValue();
                myInstance.SetValueOBJECT(myClassForThisInstance, SVObjType.CLASS);

                return (myInstance);
            }
            else
            {
                //Constructor class not found, so skip
                mystack.ThrowException(STACKErrors.PARSE_FAILED, "Not able to find Class: " + ID.getIDname() + ". Skipping..");
            }
            // This is reached only when no class was found, and it returns the empty string mySV
            // was given at construction.
            return (mySV);
        }
    }
}
