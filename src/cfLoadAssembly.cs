/*
 * Script function that loads a .NET assembly from the file path in its single argument and returns
 * it to the script as an ASSEMBLY object, or 0 on any failure. The file's bytes are first gathered
 * into memory and the assembly is loaded from that byte array, so the result is not bound to the
 * file's location once the streams are disposed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Reflection;
namespace Sputnik
{
    public sealed class cfLoadAssembly : COREFunction
    {
        public cfLoadAssembly() : base()
        {
        }
        public override string Name
        {
            get
            {
                return "loadassembly";
            }
        }
        public override void Call(ref Object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.ThrowError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.Name + "() function called with too few parameters. You need to pass in one parameter.");
                return;
            }
            string strPath = Params[0].getSV(paramStack).getString();
            Assembly loadedAssembly = null;
            try
            {
                // FileMode.Open throws if the file does not exist; that, and any read or load
                // error, falls to the catch and yields 0.
                using (FileStream sourceStream = File.Open(strPath, FileMode.Open))
                {
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        byte[] buffer = new byte[1024];
                        int bytesRead = 0;
                        // Copies in 1024-byte chunks until Read returns 0 at end of file. Only
                        // bytesRead bytes of each chunk are written, so a short last read of 300
                        // bytes adds exactly 300.
                        while ((bytesRead = sourceStream.Read(buffer, 0, 1024)) > 0)
                        {
                            memStream.Write(buffer, 0, bytesRead);
                        }
                        loadedAssembly = Assembly.Load(memStream.ToArray());
                    }
                }
                RS.sv.setObject(loadedAssembly, SVObjType.ASSEMBLY);
            }
            catch (Exception)
            {
                loadedAssembly = null;
                RS.sv.setLong(0);
            }
        }
    }
}
