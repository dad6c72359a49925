/*
 * Defines a holder for reflection call targets and three built-in interpreter functions that share
 * one calling pattern. Each `Call` checks how many parameters it got, and on a wrong count reports
 * through `mystack.Error` and returns. It resolves each argument with `paramStack.Get` and writes
 * its result into `RS.sv`. The console functions optionally set a console property and then return
 * its current value. The stream function reads bytes from a stream object and hands them to
 * another function from `COREFunction.all`, which fills `RS`.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
namespace Sputnik
{
	public sealed class CallMethod
	{
		public object responder;
		public MethodInfo Method;
		public ConstructorInfo Constructor;
		public string nSpace;
		public string nClass;
		public string nMethod;
		public List<MethodParamType> dTypes;
		public Assembly assembly;
		public CallMethod(Assembly assembly, string nSpace, string nClass, string nMethod, object responder, MethodInfo mi, ConstructorInfo ci, List<MethodParamType> dTypes)
		{
			this.nSpace = nSpace;
			this.nClass = nClass;
			this.nMethod = nMethod;
			this.Method = mi;
			this.Constructor = ci;
			this.responder = responder;
			this.dTypes = dTypes;
			this.assembly = assembly;
		}
	}
	#region CONSOLE
	public sealed class cfConsoleTitle : COREFunction
	{
		public cfConsoleTitle()
		{
		}
		public override string Name
		{
		    get {
		        return "cfConsoleTitle";
            }
        }
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			
			// Zero or one parameters are allowed; any other count is an error.
			if (Params.Count != 0)
			{
				if (Params.Count != 1)
				{
					mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() takes either none or one parameters.");
					return;
				}
			}
			// With the GUI enabled it returns before using `Console`, leaving `RS` unassigned.
			if (Program.GuiEnabled)
			{
				return;
			}
			if (Params.Count == 1)
			{
				// Exceptions from conversion or the assignment are swallowed, so the title is
				// still read and returned below.
				try
				{
					Console.Title = Helpers.convertToString(paramStack.Get(Params[0]));
				}
				catch{}
			}
			RS.sv.Assign(Console.Title);
		}
	}
	public sealed class cfConsoleCursorLeft : COREFunction
	{
		public cfConsoleCursorLeft()
		{
		}
		public override string Name
		{
		    get {
		        return "cfConsoleCursorLeft";
            }
        }
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			
			if (Params.Count != 0)
			{
				if (Params.Count != 1)
				{
					mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() takes either none or one parameters.");
					return;
				}
			}
			if (Program.GuiEnabled)
			{
				return;
			}
			if (Params.Count == 1)
			{
				try
				{
					// Example: a parameter of 10 moves the cursor to column 10 and returns 10. A
					// value outside the buffer width throws, the exception is swallowed, and the
					// old column is returned.
					Console.CursorLeft = Helpers.convertToInteger(paramStack.Get(Params[0]));
				}
				catch{}
			}
			RS.sv.Assign(Console.CursorLeft);
		}
	}
	
	#endregion
	#region INTERNAL STREAM
    public sealed class cfStreamReadUnpack : COREFunction
	{
        public cfStreamReadUnpack()
        {
        
        }
        public override string Name
		{
		    get {
		        return "cfStreamReadUnpack";
            }
        }
        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			
			// The parameters are the stream value, a byte count, and a value forwarded as the
			// first parameter of the found function.
			if (Params.Count != 3)
			{
				mystack.Error(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() has three parameters.");
				return;
			}
			SputnikValue sv = paramStack.Get(Params[0]);
			if (sv.type == SVType.OBJECT && sv.objType == SVObjType.STREAM)
			{
			
                    try
                    {
                        // A non-`MemoryStream` `oVal` throws `InvalidCastException`, which the
                        // catch turns into 0.
                        MemoryStream ms = (MemoryStream)sv.GetObject().oVal;
                        int d = Helpers.convertToInteger(paramStack.Get(Params[1]));
                        
                        // A negative count throws and gives 0. A count of 4 reads up to 4 bytes
                        // from the current position and advances it.
                        byte[] bt = new byte[d];
                        ms.Read(bt, 0, d);
                        COREFunction verify = COREFunction.all.Find(LibraryMapper.Structsb618bc0025e1312cff5ed80614186ae4);
                        if (verify != null)
                        {
                            SputnikValue sv2 = new SputnikValue();
                            sv2.Assign(bt);
                            // The forwarded parameters are `Params[2]`, then a link to the bytes.
                            // The same `RS` is passed along, so the callee's result becomes this
                            // call's result.
                            List<Computable> MySetParams = new List<Computable>();
                            MySetParams.Add(Params[2]);
                            MySetParams.Add(new SVLink(sv2));
                            verify.Call(ref myObject, ref RS, MySetParams, paramStack, mystack);
                            MySetParams.Clear();
                            MySetParams = null;
                        }
                        else
                        {
                            RS.sv.Assign(0L);
                            return;
                        }
                    }
                    catch
                    {
                        RS.sv.Assign(0L);
                    }
			}
			else
			{
				RS.sv.Assign(0L);
			}
		}
	}
	
	#endregion
}
