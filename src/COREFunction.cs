#region
using System.Collections.Generic;
#endregion

namespace Sputnik
{
    public abstract class COREFunction
    {
        /// <summary>
        /// The key that ItemByName matches when a script or CallFunc looks up this function.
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
            var f = all.ItemByName( Name );
            if( f != null )
            {
                var CP = new List<Computable>( );
                // Every argument is wrapped as a constant token built from the raw text, so it is
                // never parsed or evaluated as an expression. No params gives an empty list, and
                // the function still runs.
                foreach( var P in sParams )
                    CP.Add( new Computable( new ConstantToken( "2944", P, "2944" ) ) );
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
                        RS.sv = new DoubleList( );
                        // The same stack is passed as both the parameter stack and the caller's
                        // stack, so the function reads its arguments from and writes any state to
                        // one stack. The output object and the ReturnStruct are dropped after the
                        // call, so any result or flag the function sets is not seen by the caller.
                        f.Call( ref output, ref RS, CP, mystack, mystack );
                        // The value list is cleared and its capacity released so the temporary
                        // data is freed as soon as the call returns.
                        RS.sv.Clear( );
                        RS.sv.TrimExcess( );
                        RS.sv = null;
                        CP.Clear( );
                        CP = null;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the shared registry once; later calls return early while bInit is true. It must
        /// run before CallFunc, or every lookup finds nothing.
        /// </summary>
        public static void InitAll( )
        {
            if( bInit )
                return;
            // The flag is set before any Add runs. If a constructor throws partway through, the
            // registry stays partly filled and later calls return early without retrying.
            bInit = true;
            all.Add( new ACOREFunction_JS_print( ) );
            all.Add( new ACOREFunction_JS_MakeStr( ) );
            all.Add( new ACOREFunction_JS_XYZ( ) );
            all.Add( new ACOREFunction_JS_Time( ) );
            all.Add( new ACOREFunction_JS_Take( ) );
            all.Add( new ACOREFunction_JS_separate( ) );
            all.Add( new ACOREFunction_JS_RND( ) );
            all.Add( new ACOREFunction_JS_DOS( ) );
            all.Add( new ACOREFunction_JS_PBEM( ) );
            all.Add( new ACOREFunction_JS_getval( ) );
            all.Add( new ACOREFunction_JS_LIST( ) );
            all.Add( new ACOREFunction_JS_array( ) );
            all.Add( new ACOREFunction_JS_dim( ) );
            all.Add( new ACOREFunction_JS_put( ) );
            all.Add( new ACOREFunction_JS_glet( ) );
            all.Add( new ACOREFunction_JS_math( ) );
            all.Add( new ACOREFunction_JS_max2( ) );
            all.Add( new ACOREFunction_JS_init2D( ) );
            all.Add( new ACOREFunction_JS_poz( ) );
            all.Add( new ACOREFunction_JS_geta( ) );
            all.Add( new ACOREFunction_JS_RTB( ) );
            all.Add( new ACOREFunction_JS_klee( ) );
            all.Add( new ACOREFunction_JS_glst( ) );
            all.Add( new ACOREFunction_JS_g2d( ) );
            all.Add( new ACOREFunction_JS_put2D( ) );
            all.Add( new ACOREFunction_JS_op2D( ) );
            all.Add( new ACOREFunction_JS_convert( ) );
            all.Add( new ACOREFunction_JS_sort2D( ) );
            all.Add( new ACOREFunction_JS_FILET( ) );
            all.Add( new ACOREFunction_JS_REP( ) );
            all.Add( new ACOREFunction_JS_SET( ) );
            all.Add( new ACOREFunction_JS_init3D( ) );
            all.Add( new ACOREFunction_JS_put3D( ) );
            all.Add( new ACOREFunction_JS_sc3D( ) );
            all.Add( new ACOREFunction_JS_g3D( ) );
            all.Add( new ACOREFunction_JS_sh3D( ) );
            all.Add( new ACOREFunction_JS_op3D( ) );
            all.Add( new ACOREFunction_JS_itoT( ) );
            all.Add( new ACOREFunction_JS_itoA( ) );
            all.Add( new ACOREFunction_JS_initATP( ) );
            all.Add( new ACOREFunction_JS_putATP( ) );
            all.Add( new ACOREFunction_JS_getATP( ) );
            all.Add( new ACOREFunction_JS_orgATP( ) );
            all.Add( new ACOREFunction_JS_endATP( ) );
            all.Add( new ACOREFunction_JS_trace( ) );
            all.Add( new ACOREFunction_JS_paste( ) );
            all.Add( new ACOREFunction_JS_DTP( ) );
            all.Add( new ACOREFunction_JS_ATTO( ) );
            all.Add( new ACOREFunction_JS_CALL( ) );
            all.Add( new ACOREFunction_JS_MSG( ) );
            all.Add( new ACOREFunction_JS_BEEP( ) );
            all.Add( new ACOREFunction_JS_TFT( ) );
            all.Add( new ACOREFunction_JS_b64h( ) );
            all.Add( new ACOREFunction_JS_b64x( ) );
            all.Add( new ACOREFunction_JS_tough( ) );
            all.Add( new ACOREFunction_JS_exec( ) );
            all.Add( new ACOREFunction_JS_gof( ) );
            all.Add( new ACOREFunction_JS_is( ) );
            all.Add( new ACOREFunction_JS_pn( ) );
            all.Add( new ACOREFunction_JS_lp( ) );
            all.Add( new ACOREFunction_JS_rm( ) );
            all.Add( new ACOREFunction_JS_op( ) );
            all.Add( new ACOREFunction_JS_back( ) );
            all.Add( new ACOREFunction_JS_g2s( ) );
            all.Add( new ACOREFunction_JS_p2s( ) );
            all.Add( new ACOREFunction_JS_s2p( ) );
            all.Add( new ACOREFunction_JS_s2g( ) );
            all.Add( new ACOREFunction_JS_sp2s( ) );
            all.Add( new ACOREFunction_JS_fu2s( ) );
            all.Add( new ACOREFunction_JS_sp2p( ) );
            all.Add( new ACOREFunction_JS_s2t( ) );
            all.Add( new ACOREFunction_JS_tp2t( ) );
            all.Add( new ACOREFunction_JS_g2t( ) );
            all.Add( new ACOREFunction_JS_t2s( ) );
            all.Add( new ACOREFunction_JS_TTPP( ) );
            all.Add( new ACOREFunction_JS_p2t( ) );
            all.Add( new ACOREFunction_JS_pp2t( ) );
            all.Add( new ACOREFunction_JS_t2p( ) );
            all.Add( new ACOREFunction_JS_tt2p( ) );
            all.Add( new ACOREFunction_JS_t2c( ) );
            all.Add( new ACOREFunction_JS_t2gp( ) );
            all.Add( new ACOREFunction_JS_t2sp( ) );
            all.Add( new ACOREFunction_JS_tp2g( ) );
            all.Add( new ACOREFunction_JS_t2g( ) );
            all.Add( new ACOREFunction_JS_ts( ) );
            all.Add( new ACOREFunction_JS_fs2s( ) );
            all.Add( new ACOREFunction_JS_fc2p( ) );
            all.Add( new ACOREFunction_JS_tsp2t( ) );
            all.Add( new ACOREFunction_JS_fp2t( ) );
            all.Add( new ACOREFunction_JS_tpp2p( ) );
            all.Add( new ACOREFunction_JS_pt2t( ) );
            all.Add( new ACOREFunction_JS_TP2T( ) );
            all.Add( new ACOREFunction_JS_s2u( ) );
            all.Add( new ACOREFunction_JS_p2u( ) );
            all.Add( new ACOREFunction_JS_u2p( ) );
            all.Add( new ACOREFunction_JS_UP2P( ) );
            all.Add( new ACOREFunction_JS_t2v( ) );
            all.Add( new ACOREFunction_JS_v2t( ) );
            all.Add( new ACOREFunction_JS_v2p( ) );
            all.Add( new ACOREFunction_JS_vv2p( ) );
            all.Add( new ACOREFunction_JS_u2t( ) );
            all.Add( new ACOREFunction_JS_vp2sp( ) );
            all.Add( new ACOREFunction_JS_s2v( ) );
            all.Add( new ACOREFunction_JS_p2v( ) );
            all.Add( new ACOREFunction_JS_g2v( ) );
            all.Add( new ACOREFunction_JS_a2p( ) );
            all.Add( new ACOREFunction_JS_v2g( ) );
            all.Add( new ACOREFunction_JS_t2w( ) );
            all.Add( new ACOREFunction_JS_w2t( ) );
            all.Add( new ACOREFunction_JS_w2p( ) );
            all.Add( new ACOREFunction_JS_ww2p( ) );
            all.Add( new ACOREFunction_JS_WP2P( ) );
            all.Add( new ACOREFunction_JS_p2w( ) );
            all.Add( new ACOREFunction_JS_s2w( ) );
            all.Add( new ACOREFunction_JS_TEST( ) );
        }
    }
}
