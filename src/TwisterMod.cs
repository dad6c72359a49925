/*
 * Implements script-callable core functions, each exposed under the string its Name property
 * returns. Each Call checks the parameter count and reports a wrong count through mystack.Throw.
 * It then solves its Computable parameters against paramStack and writes the result into RS.sv.
 * The functions decode hex text, reinterpret a hex bit pattern as a float, parse CSV text into
 * nested lists, pass a value to core.Compile, and create an outgoing message from a server or
 * client object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Sputnik;
using LumenWorks.Framework.IO.Csv;

namespace Sputnik
{
    /// <summary>
    /// Turns a hex string into text. By default every two digits become one character; when a
    /// positive second parameter is given, every four digits become one character.
    /// </summary>
    public sealed class cfHex2Str : COREFunction
    {
        public cfHex2Str()
        {
        }
        public override string Name
        {
            get
            {
                return "hex2str";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1 && Params.Count != 2)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" not supplied with required parameters");
                return;
            }
            string paramStr = (Params[0].solve(paramStack)._val_string());
            if(Params.Count == 2)
            {
                // Only a positive second parameter selects four-digit groups; zero or a negative
                // value falls through to the two-digit path below.
                if((int)Params[1].solve(paramStack) > 0)
                {
                    // The length must be a multiple of four, so "00410042" becomes 0x0041 and
                    // 0x0042, giving "AB"; any other length returns an empty string.
                    if(paramStr.Length % 4 == 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        string num;
                        // A non-hex character makes Convert.ToInt32 throw, and the whole result
                        // becomes an empty string rather than a partial one.
                        try{
                            for(int i = 0;i<paramStr.Length;i+=4)
                            {
                                num = paramStr[i]+""+paramStr[i+1]+""+paramStr[i+2]+""+paramStr[i+3];
                                sb.Append((char)Convert.ToInt32(num,16));
                            }
                        }catch
                        {
                            RS.sv._val_string("");
                            return;
                        }
                        RS.sv._val_string(sb.ToString());
                        // The builder is emptied only after its text has been copied into RS by
                        // ToString.
                        sb.Remove(0, sb.Length );
                        sb.Capacity = 0;
                        sb = null;
                        return;
                    }else
                    {
                        RS.sv._val_string("");
                        return;
                    }
                }
            }
            // Default path: "4142" reads as 0x41 and 0x42, giving "AB"; an odd length returns an
            // empty string.
            if(paramStr.Length % 2 == 0)
            {
                StringBuilder sb = new StringBuilder();
                string num;
                try{
                    for(int i = 0;i<paramStr.Length;i+=2)
                    {
                        num = paramStr[i]+""+paramStr[i+1];
                        sb.Append((char)Convert.ToInt32(num,16));
                    }
                }catch
                {
                    RS.sv._val_string("");
                    return;
                }
                RS.sv._val_string(sb.ToString());
                sb.Remove(0, sb.Length );
                sb.Capacity = 0;
                sb = null;
                return;
            }else
            {
                RS.sv._val_string("");
                return;
            }
        }
    }

    /// <summary>
    /// Reads up to eight hex digits as a 32-bit integer and reinterprets those same bits as a
    /// single-precision float, so "0x3F800000" yields 1.0.
    /// </summary>
    public sealed class cfFDec : COREFunction
    {
        public cfFDec()
        {
        }
        public override string Name
        {
            get
            {
                return "fdec";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" not supplied with required parameters");
                return;
            }
            string myHexStr = (Params[0].solve(paramStack)._val_string());
            if(myHexStr.StartsWith("0x"))
            {
                myHexStr = myHexStr.Substring(2);
            }
            // These defaults mean unparseable input returns 0.0 instead of raising a script error.
            int hexInt = 0;
            float theFloat = 0.0f;
            byte[] floatVals;
            try
            {
                // Base-16 parsing treats eight-digit values above 7FFFFFFF as negative
                // two's-complement ints, so "BF800000" keeps its sign bit and yields -1.0.
                // GetBytes and ToSingle use the same byte order, so the bit pattern is preserved.
                hexInt = System.Convert.ToInt32(myHexStr, 16);
                floatVals = System.BitConverter.GetBytes(hexInt);
                theFloat = System.BitConverter.ToSingle(floatVals, 0);
            }catch{}
            RS.sv.SetValueFLOAT(theFloat);
        }
    }

    /// <summary>
    /// Parses CSV text into a list of rows, where each row is a list of string fields. The optional
    /// second, third and fourth parameters supply the separator, quote and comment characters.
    /// </summary>
    public sealed class cfCSV : COREFunction
    {
        public cfCSV()
        {
        }
        public override string Name
        {
            get
            {
                return "CSV";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1 && Params.Count != 2 && Params.Count != 3 && Params.Count != 4)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name+" not supplied with required parameters");
                return;
            }
            string csvStr = (Params[0].solve(paramStack)._val_string());
            // Only the first character of each optional parameter is used. Without them, the
            // separator is a comma, the quote is a double quote and the comment character is '#'.
            char separator = Params.Count > 1 ? Params[1].solve(paramStack)._val_string()[0] : ',';
            char quote = Params.Count > 2 ? Params[2].solve(paramStack)._val_string()[0] : '"';
            char comment = Params.Count > 3 ? Params[3].solve(paramStack)._val_string()[0] : '#';

            // Check for empty strings
            if (csvStr == "")
                return;

            try
            {
                // RS is switched to a list and cleared before parsing, so a CSV with no fields
                // returns an empty list.
                RS.sv._val_list();
                SVList outputList = RS.sv._list();
                outputList.Clear();

                // Open the CSV object
                using (CachedCsvReader reader = new CachedCsvReader(new StringReader(csvStr), false, separator, quote, quote, comment, ValueTrimmingOptions.UnquotedOnly))
                {
                    // Rows shorter than the first one are padded with nulls, which the loop below
                    // turns into empty strings.
                    reader.MissingFieldAction = MissingFieldAction.ReplaceByNull;

                    // Stop if there are no fields in the CSV
                    if (reader.FieldCount == 0)
                        return;

                    // The column count comes from the first record, and every row gets exactly
                    // this many entries.
                    int fieldCount = reader.FieldCount;

                    // Read in the CSV
                    while (reader.ReadNextRecord())
                    {
                        SputnikValue fieldLevel = new SputnikValue();
                        fieldLevel._val_list();
                        SVList fieldLevelList = fieldLevel._list();
                        fieldLevelList.Clear();

                        for (int i = 0; i < fieldCount; i++)
                        {
                            fieldLevelList.Add(new SputnikValue(reader[i] == null ? "" : reader[i]));
                        }
                        outputList.Add(fieldLevel);
                    }
                }
            }
            catch
            {
                // Return an empty list
                RS.sv._val_list();
                // Clearing here also drops any rows that were added before the parse failed.
                SVList outputList = RS.sv._list();
                outputList.Clear();
            }
        }
    }

    /// <summary>
    /// Registered under the script name "C". It solves its single parameter and passes that value
    /// to core.Compile without setting RS.
    /// </summary>
    public sealed class cfCSet : COREFunction
    {
        public cfCSet()
        {
        }
        public override string Name
        {
            get
            {
                return "C";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " not supplied with required parameters");
                return;
            }
            core.Compile(Params[0].solve(paramStack));
        }
    }

    /// <summary>
    /// Creates a message object from a server or client object's network peer and returns it to the
    /// script.
    /// </summary>
    public sealed class cfSSSendBufferCreate : COREFunction
    {
        public cfSSSendBufferCreate()
        {
        }
        public override string Name
        {
            get
            {
                return "SS.sendBufferCreate";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if(Params.Count != 1)
            {
                mystack.Throw(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + " not supplied with required parameters");
                return;
            }
            // The result defaults to 0, which is what the script receives if CreateMessage throws.
            RS.sv.SetValueINT32(0);
            SputnikValue sockObj = Params[0].solve(paramStack);
            // Server path: the wrapped SputnikServer's netServer builds the message. It returns
            // whether or not the call succeeds, so a failure here never reaches the Throw below.
            if(sockObj._type == SVType.OBJECT)
            {
                if(sockObj.objType == SVObjType.SERVER)
                {
                    try
                    {
                        SputnikServer theServer = (SputnikServer)sockObj.GetObject().oVal;
                        RS.sv.SetValueOBJECT(theServer.netServer.CreateMessage(), SVObjType.OBJECT);
                    }
                    catch
                    {

                    }
                    return;
                }
            }

            // Client path: it works the same way through SputnikClient.netClient.
            if(sockObj._type == SVType.OBJECT)
            {
                if(sockObj.objType == SVObjType.CLIENT)
                {
                    try
                    {
                        SputnikClient theClient = (SputnikClient)sockObj.GetObject().oVal;
                        RS.sv.SetValueOBJECT(theClient.netClient.CreateMessage(), SVObjType.OBJECT);
                    }
                    catch
                    {

                    }
                    return;
                }
            }
            // Reached only when the argument is neither a server nor a client object.
            mystack.Throw(STACKErrors.OBJECT_NULL, "SS.sendBufferCreate supplied object is not valid");
        }
    }
}
