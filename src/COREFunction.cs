#region
using System;
using System.Collections.Generic;
#endregion

namespace Sputnik
{
    public abstract class COREFunction
    {
        /// <summary>
        /// The key that Find matches when a script or CallFunc looks up this function.
        /// </summary>
        public abstract string Name
        {
            get;
        }
        /// <summary>
        /// myObject and RS are passed by ref so the function can replace the output object and the
        /// result record the caller holds.
        /// </summary>
        public abstract void Call( ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack );
        /// <summary>
        /// The script name as shown in messages.
        /// </summary>
        protected string displayName { get { return Name; } }
        protected string myFunctionName { get { return Name; } }
        protected string fromName { get { return Name; } }
        protected string mykind { get { return Name; } }
        /// <summary>
        /// A message made of the function name and the given parts, in order.
        /// </summary>
        protected string __function_name_helper( params string[ ] parts ) { return Name + ": " + string.Concat( parts ); }
        /// <summary>
        /// A parameter evaluated on the given stack, and its value read as a number or text.
        /// </summary>
        protected SputnikValue getValue( Computable c, STACK stack ) { return c.GetSV( stack ); }
        protected SputnikValue getIndVal( Computable c, STACK stack ) { return c.GetSV( stack ); }
        protected SputnikValue getFromStack( Computable c, STACK stack ) { return c.GetSV( stack ); }
        protected SputnikValue getComputeLine( Computable c, STACK stack ) { return c.GetSV( stack ); }
        protected SputnikValue ReduceComputable( Computable c, STACK stack ) { return c.GetSV( stack ); }
        protected SputnikValue GetParam( List<Computable> Params, STACK stack, int i ) { return Params[ i ].GetSV( stack ); }
        protected int getInt( SputnikValue sv ) { return ( int )sv; }
        protected string getString( SputnikValue sv ) { return ( string )sv; }
        protected string cStr( SputnikValue sv ) { return ( string )sv; }
        protected int cInt( SputnikValue sv ) { return ( int )sv; }
        protected string ComputableToString( SputnikValue sv ) { return ( string )sv; }
        protected void set_error( STACK stack, STACKErrors eTYPE, string eMSG ) { stack.ThrowException( eTYPE, eMSG ); }
        protected COREFunction( )
        {
        }
        /// <summary>
        /// Shared registry of every built-in function, filled by InitAll.
        /// </summary>
        public static COREFunctionList all = new COREFunctionList( );
        public static bool bInit = false;
        /// <summary>
        /// Runs a registered function by name with plain text arguments, for calls made from code
        /// rather than from a parsed script.
        /// </summary>
        public static void CallFunc( string Name, STACK mystack, params string[ ] sParams )
        {
            // An unknown name gives null, and the call is then silently skipped with no error
            // raised.
            var f = all.Find( Name );
            if( f != null )
            {
                var CP = new List<Computable>( );
                // Every argument is wrapped as a constant value holding the raw text, so it is
                // never parsed or evaluated as an expression. No params gives an empty list, and
                // the function still runs.
                foreach( var P in sParams )
                    CP.Add( new SVLink( new SputnikValue( P ) ) );
                {
                    object output = new object( );
                    {
                        // Each call gets a fresh result record with no flag, empty label and
                        // thread, and an empty value list, so state from an earlier call cannot
                        // leak in.
                        ReturnStruct RS = new ReturnStruct( );
                        RS.flag = ReturnFlag.NONE;
                        RS.label = "";
                        RS.myThread = "";
                        RS.sv = new SputnikValue( "" );
                        // The same stack is passed as both the parameter stack and the caller's
                        // stack, so the function reads its arguments from and writes any state to
                        // one stack. The output object and the ReturnStruct are dropped after the
                        // call, so any result or flag the function sets is not seen by the caller.
                        f.Call( ref output, ref RS, CP, mystack, mystack );
                        // The value is cleared and disposed so the temporary
                        // data is freed as soon as the call returns.
                        RS.sv.Clear( );
                        RS.sv.Dispose( );
                        RS.sv = null;
                        CP.Clear( );
                        CP = null;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the shared registry once with every built-in function class of the program; later
        /// calls return early while bInit is true. It must run before CallFunc, or every lookup
        /// finds nothing.
        /// </summary>
        public static void InitAll( )
        {
            if( bInit )
                return;
            // The flag is set before any Add runs. If a constructor throws partway through, the
            // registry stays partly filled and later calls return early without retrying.
            bInit = true;
            foreach( Type t in typeof( COREFunction ).Assembly.GetTypes( ) )
                if( t.IsSubclassOf( typeof( COREFunction ) ) && !t.IsAbstract )
                    all.Add( ( COREFunction )Activator.CreateInstance( t, true ) );
        }
    }
}
