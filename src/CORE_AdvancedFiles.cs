/*
 * Implements three built-in script functions for the interpreter. require reads a script file line
 * by line, parses it and adds its declarations to the running interpreter, and in once mode
 * records the trimmed path in IncludedRequires so later calls skip it. runshellwait starts a
 * process through SputnikProcess and returns the value of its Exec. filename resolves a path to
 * its full form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace Sputnik


{

public sealed  class cfRequire : COREFunction
    {
        public cfRequire () { } 

        public override string Name { get { return "require"; }}
        public override void Call (ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
          // Exactly one or two arguments are accepted; otherwise an error is set and RS is left
          // untouched.
          if (Params.Count != 1 && Params.Count  != 2 ) { mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + ":" + Values.mspeer); return; }
         
          string file = MyInterpreter.GetString ((Params[0].Execute (paramStack)));
          // The untouched name is kept so the not-found message shows what the script passed,
          // before trimming.
          string file2 = file;
          bool once = false;
          
          // Any value above zero turns on once mode; zero or a negative value leaves it off.
          if (Params.Count >= 2) { if  (MyInterpreter.GetLong ((Params [1].Execute (paramStack)))>0) once = true; }
          
          // Trimming comes before the existence check, so " a.sp " is looked up as "a.sp".
          file = StringLibrary.TrimStr (file);

          if (file == "" || !File.Exists(file)) 
          {
            mystack.SetError(STACKErrors.FILE_NOT_FOUND,this.Name + ":" + Values.mspeer+"Unable to locate file required: '" + file2 + "'."); return;
          }
          
          // Ok, has been already included?
          
          if (!once || (once && (!mystack.myInterp.IncludedRequires.Contains(file))))
          {
             // The path is recorded before parsing, so a file that fails to parse still counts as
             // included. Calls without once neither check nor record it.
             if (once)  mystack.myInterp.IncludedRequires.Add(file);
             
             List<string> code = new List<string> ();
             StreamReader sr = File.OpenText (file);
             string line;
            while ((line = sr.ReadLine ()) != null) 
              {
                // ReadLine strips line endings, so each line is terminated again with
                // Values.mspeer before parsing.
                code.Add (line + Values.mspeer);
               }
              sr.Close ();
              
        
               // Try to parse our file 
	      Start sta = Parser.Instance.Parse (file, code);
	      
	      
	      // A null parse result is treated as a parse failure.
	      if (sta != null) mystack.myInterp.AddStuffToInterp (sta.decls.declList,mystack);
	      else
	      {
	        mystack.SetError(STACKErrors.PARSE_FAILED,this.Name + ":" + Values.mspeer+ "A parsing error ocurred while processing '" + file + "'."); return;
	      }
            
            }
    
     }
 }
    
    


public sealed class cfRunShellWait: COREFunction
 {
    
     public cfRunShellWait () { }
  
    public override string Name { get { return "runshellwait"; } }
    
    public override void Call (ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
     {
	 if (Params.Count < 1) { mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + ":" + Values.mspeer); return; }
	 string s =  MyInterpreter.GetString ((Params[0].Execute (paramStack)));
	 // Argument order is command, flags, str, f, id, sm. Missing ones default to -1, "", "", -1
	 // and 0. Note that f is passed to Execute before str.
	 int flags = (Params.Count>1) ? MyInterpreter.GetLong ((Params[1].Execute (paramStack))) : -1;
	 string str =  Params.Count > 2 ? MyInterpreter.GetString ((Params [2].Execute (paramStack))) : "";
	 
	 string f = Params.Count > 3 ? MyInterpreter.GetString ((Params[3].Execute (paramStack))) : "";
	 
	 int id = Params.Count > 4 ? MyInterpreter.GetLong (Params[4].Execute (paramStack)) : -1;
	 int sm = Params.Count > 5 ? MyInterpreter.GetLong (Params[5].Execute (paramStack)) : 0;
	 
	 SputnikProcess c = SputnikProcess.Execute (true,s,f,str, id,sm,true,flags);
	    
	   RS.sv.set (c.Exec (mystack));
      }    
    }
    
 public sealed class cfGetFileName : COREFunction
 {
    
     public cfGetFileName () { }
  public override string Name { get { return "filename"; }}

    public override void Call (ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
    {
  	 if (Params.Count != 1) { mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,this.Name + ":" + Values.mspeer); return; }
  	 else 
  	
  	 RS.sv.set ("");
  
  	 string s =  MyInterpreter.GetString ((Params[0].Execute (paramStack)));
  	 
  	 try 
  	 	{
  		 // Relative paths resolve against the process's current directory. Invalid paths throw,
  		 // and the catch swallows the exception.
  		 RS.sv.set (Path.GetFullPath (s));
  	 	}
  	 catch
  	 {
  	 }
    }
}


}
