/*
 * Built-in script functions for string length, enum lookup, indirect calls, dropping a server
 * connection, host resolution and memory streams. Each class returns its script name from Name and
 * does its work in Call. Call checks the argument count, evaluates its Computable parameters
 * against paramStack and writes the result into RS.sv. A wrong count is reported through
 * mystack.Error_Nice, and Call returns before touching RS. cfEnumValue reads the interpreter's
 * shared enum table under its lock, and cfCall keeps a built Call object in myObject between runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.IO;

namespace Sputnik
{
    #region STRING class functions
    /// <summary>
    /// GET String Length
    /// EG: strlen("this is a string");      // returns 16
    /// </summary>
    public sealed class cfStrLen : COREFunction
    {
        #region Overrides
        public override string Name {
            get {
                return "strlen";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1) {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 1 parameters");
                return;
            }
            // Any argument type is first turned into a string with AsString, so the result is the
            // length of that string.
            string s =Params[0].Evaluate(this, paramStack).AsString();

            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as 2; "this is a string" gives 16.
            int n = s.Length;
            RS.sv.iv = n;
            return;
        }
        #endregion
    } // eo cfStrLen
    #endregion

    #region ENUM class functions

    /// <summary>
    /// string enum value
    /// EG: enum_value("COLOUR", "Red");       // returns Int value of enum list - 343
    /// </summary>
    public sealed class cfEnumValue : COREFunction
    {
        #region Overrides
        public override string Name {
            get {
                return "enum_value";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 2) {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 2 parameters");
                return;
            }
            // Both arguments are evaluated before enumLock is taken, so argument code never runs
            // while the lock is held.
            string e = Params[0].Evaluate(this, paramStack).AsString().ToLower();
            string s = Params[1].Evaluate(this, paramStack).AsString().ToLower();

            // The lock covers both the key check and the member scan, so the table cannot change
            // between finding the list and reading it.
            lock (mystack.myInterp.enumLock)
            {
                if (mystack.myInterp.enumList.ContainsKey(e)) {
                    SVList myList = mystack.myInterp.enumList[e];
                    // Both names are lowercased, as the interpreter stores them; members are
                    // scanned in table order and the first match wins.
                    foreach(KeyValuePair<string, SputnikValue>evl in myList.GetHASH()) {
                        if(s == evl.Key.ToString()) {
                            // The member's integer field iv is the result.
                            RS.sv.iv = evl.Value.iv;
                            return;
                        }
                    }
                }
            }
            // An unknown enum or member yields 0, which cannot be told apart from a member whose
            // value is 0.
            RS.sv.iv = 0;
        }
        #endregion
    } // eo cfEnumValue
    #endregion

    #region CALL function
    /// <summary>
    /// call object
    /// EG: C = #function{ 1;};
    ///     call(C);      // returns 1
    /// </summary>
    public sealed class cfCall : COREFunction
    {
        #region Overrides
        public override string Name {
            get {
                return "call";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count < 1)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires at least 1 parameter");
                return;
            }

            // The first argument is evaluated to a string and used as the identifier of the
            // function to call.
            string t = Params[0].Evaluate(this, paramStack).AsString();
            // The Call object is kept in myObject; later runs at the same call site reuse it
            // while the name stays the same, and build a new one when the name differs.
            if (!(myObject is Call) || ((Call)myObject).Name != t.ToUpper())
            {
                Params ps = new Params();

                // copy params ( other than the first one)
                int i = 0;
                // The remaining arguments are added as unevaluated Computable nodes, not as
                // values. For call("f", a, b), the new Call gets a and b as its own parameters.
                foreach (Computable c in Params) {
                    if (i == 0) {
                        i++;            // skip first pagram
                        continue;
                    } 
                    ps.paramList.Add(c);
                }
                // Create the call and Lambda Params
                myObject = new Call(new Identifier(t), ps);
            }
            ((Call)myObject).Build(ref RS, paramStack, mystack);
        }
        #endregion
    }
    #endregion

    #region SERVERS AND NETWORK
    /// <summary>
    /// drop a connection
    /// </summary>
    public sealed class cfSSDrop : COREFunction
    {
        #region Overrides
        public override string Name
        {
            get
            {
                return "ss_drop";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 3)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 3 parameters");
                return;
            }
            // Param 1 must be an OBJECT whose kind is SERVER; anything else falls through to the
            // OBJECT_NULL error at the end.
            SputnikValue o = Params[0].Evaluate(this, paramStack);                    // get object
            if (o.type == SVType.OBJECT)
            {
                if ( o.oref.objectKind == SVObjType.SERVER) {
                try
                {
                    SputnikServer t;
                    // Param 2 must be an object wrapping a Lidgren NetConnection, and param 3 is
                    // passed as the disconnect message.
                    SputnikValue c = Params[1].Evaluate(this, paramStack);
                    string m = Params[2].Evaluate(this, paramStack).AsString();
                    if (c.type == SVType.OBJECT && c.oref.subObject is Lidgren.Network.NetConnection) {
                        // This cast throws if the SERVER object does not hold a SputnikServer; the
                        // catch below then returns 0.
                        t = (SputnikServer)o.oref.subObject;

                        // drop the connection
                        ((Lidgren.Network.NetConnection)c.oref.subObject).Disconnect(m, 0f);

                        // Set result Ok
                        RS.sv.iv = 1;
                        // The result is 1 once Disconnect has been called without throwing.
                        return;
                    }

                    mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_TYPE, this.mykind + " Param 2 must be valid SSConnection");
                    return;
                }
                catch
                {
                    // Any exception while evaluating params 2 and 3, casting or disconnecting
                    // gives 0 and raises no script error.
                    RS.sv.iv = 0;
                }
                return;
                }
            }
            // Reached when param 1 is not an object or is an object of another kind.
            mystack.Error_Nice(STACKErrors.OBJECT_NULL, "Param 1 must be a valid server object");
        }
        #endregion
    } // eo cfSSDrop



    #endregion

    #region HOST ADDRESS

    /// <summary>
    /// Resolve the host network DNS name
    /// EG: host_resolve("myhost");           // returns the last resolved address as a string
    /// </summary>
    public sealed class cfHostResolve : COREFunction
    {
        #region Overrides
        public override string Name {
            get {
                return "host_resolve";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack) {
            if (Params.Count != 1) {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 1 parameters");
                return;
            }

            // default to an empty string
            RS.sv.SetValueSTRING("");

            // Every exception is swallowed, so a lookup failure leaves the preset empty string.
            try
            {
                // GetHostAddresses returns the address itself, without a DNS query, when the
                // string is already an IP literal.
                System.Net.IPAddress[] ipa = System.Net.Dns.GetHostAddresses(Params[0].Evaluate(this, paramStack).AsString());
                // Each address overwrites the previous one, so the last element of the returned
                // array wins. If it returns an IPv6 address and then an IPv4 address, the IPv4
                // string is returned.
                foreach (System.Net.IPAddress i in ipa)
                {
                    RS.sv.SetValueSTRING(i.ToString());
                }
            } catch { }
        }
        #endregion
    } // eo cfHostResolve


    #endregion

    #region STREAM
    /// <summary>
    /// Create stream from binary
    /// </summary>
    public sealed class cfStreamCreateB : COREFunction
    {
        public override string Name
        {
            get
            {
                return "stream_creatb";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            if (Params.Count != 1)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 1 parameters");
                return;
            }
            try
            {
                // Presetting 0 means a type error or an exception leaves 0 as the result.
                RS.sv.iv = 0;                                   // failed
                SputnikValue b = Params[0].Evaluate(this, paramStack);
                if (b.type == SVType.OBJECT)
                {
                    SVObject b1 = b.oref;
                    if (b1.objectKind == SVObjType.BINARY)
                    {
                        // MemoryStream(byte[]) wraps the binary's array without copying and cannot
                        // grow. Writes change the binary's bytes, and writing past its length
                        // throws.
                        byte[] pdfData = ((byte[])b1.subObject);
                        MemoryStream m = new MemoryStream(pdfData);
                        RS.sv.SetObject(m, SVObjType.STREAM);
                        return;
                    }
                    else
                    {
                        // The message reports the actual object kind, so a STREAM passed by
                        // mistake shows as [STREAM].
                        mystack.Error_Nice(STACKErrors.THROW, this.mykind + " was passed a binary but it was type [" + b1.objectKind.ToString() + "]");
                        return;
                    }
                }
                else
                {
                    // Non-object values such as strings or numbers land here, with their value
                    // type in the message.
                    mystack.Error_Nice(STACKErrors.THROW, this.mykind + " was passed a binary but it was type [" + b.type.ToString() + "]");
                    return;
                }
            }
            catch { RS.sv.iv = 0; } // do Nothing is a bad state....
        }
    }// eo cfStreamCreateB


    /// <summary>
    /// Create stream
    /// </summary>
    public sealed class cfStreamCreate : COREFunction
    {
        public override string Name
        {
            get
            {
                return "stream_create";
            }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            // Any argument at all is an error; the function takes none.
            if (Params.Count != 0)
            {
                mystack.Error_Nice(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.mykind + " requires 0 parameters");
                return;
            }
            try
            {
                // The parameterless MemoryStream starts empty at position 0 and grows as data is
                // written.
                MemoryStream s = new MemoryStream();
                RS.sv.SetObject(s, SVObjType.STREAM);
            }
            catch { RS.sv.iv = 0; } // do Nothing is a bad state....
        }
    }// eo cfStreamCreate

    #endregion
} // eo namespace        
