/*
 * Reads one primitive value from unmanaged memory at a pointer plus a byte offset, taking the
 * width and meaning from a type-name string. The three arguments are the address, the type name
 * and the offset, and a successful read replaces the preset -1 result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sputnik {
	public sealed class cfPTRRead : COREFunction {
		public cfPTRRead() {
		}

		public override string Name { get { return "_PTRRead"; } }
		public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
			IntPtr myPointer;

			if (Params.Count != 3) {
				mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + " function requires 3 parameters");
                return;
			}
			// Stays the result when the type name is unknown or a read throws, since the catch
			// below swallows the exception.
			RS.sv.SetValue(-1L);
			myPointer = new IntPtr((long)Params[0].CDGet(paramStack));
			string structType = (string)Params[1].CDGet(paramStack);
			// Used as a byte offset added to the pointer by each Marshal read call.
			int variableIndex = (int)Params[2].CDGet(paramStack);
            try {
                switch (structType) {
				    // char reads a single byte widened to a char, while wchar reads two bytes.
				    case "char":		RS.sv.SetValue((char)Marshal.ReadByte(myPointer, variableIndex)); break;
				    case "wchar":		RS.sv.SetValue((char)Marshal.ReadInt16(myPointer, variableIndex)); break;
				    case "sbyte":		RS.sv.SetValue((sbyte)Marshal.ReadByte(myPointer, variableIndex)); break;
				    case "byte":		RS.sv.SetValue(Marshal.ReadByte(myPointer, variableIndex)); break;
				    case "short":		RS.sv.SetValue(Marshal.ReadInt16(myPointer, variableIndex)); break;
				    case "int":			RS.sv.SetValue(Marshal.ReadInt32(myPointer, variableIndex)); break;
				    case "long":		RS.sv.SetValue(Marshal.ReadInt64(myPointer, variableIndex)); break;
				    // Unsigned types are read as the signed integer of the same width and their
				    // bytes reinterpreted, so a short of -1 becomes 65535.
				    case "ushort":		short v = Marshal.ReadInt16(myPointer, variableIndex); RS.sv.SetValue(BitConverter.ToUInt16(BitConverter.GetBytes(v), 0)); break;
				    case "uint":		int v2 = Marshal.ReadInt32(myPointer, variableIndex); RS.sv.SetValue(BitConverter.ToUInt32(BitConverter.GetBytes(v2), 0)); break;
				    case "ulong":		long v3 = Marshal.ReadInt64(myPointer, variableIndex); RS.sv.SetValue(BitConverter.ToUInt64(BitConverter.GetBytes(v3), 0)); break;
				    // Floating types read the raw bits as an integer and reinterpret those bits
				    // through BitConverter rather than converting the number.
				    case "float":		int v4 = Marshal.ReadInt32(myPointer, variableIndex); RS.sv.SetValue(BitConverter.ToSingle(BitConverter.GetBytes(v4), 0)); break;
				    case "double":		long v5 = Marshal.ReadInt64(myPointer, variableIndex); RS.sv.SetValue(BitConverter.ToDouble(BitConverter.GetBytes(v5), 0)); break;
				    default:
						mystack.AddError(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.Name + " function does not support the type '" + structType + "'");
						return;
                }
			} catch {
			}
			return;
		}
	};
}
