/*
 * Four script-callable core functions: sending bytes on a socket, writing one typed value into raw
 * memory, binding a struct layout to an existing address, and square root. Each is a COREFunction
 * subclass whose Name is the script-visible name and whose Call checks the argument count,
 * evaluates Params against paramStack, and stores its result in RS.sv. Problems are reported
 * through mystack.CF_ERR rather than thrown. The classes share no state with each other;
 * _ptr2dllstruct also reads the interpreter's dllstructList.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net.Sockets;


namespace Sputnik
{
    /// <summary>
    /// Sends a binary value over a socket object and returns the number of bytes sent, or 0 when
    /// nothing is sent.
    /// </summary>
    public sealed class cfSocketSend : COREFunction
    {

        
        public cfSocketSend()
        {
        }
        public override string Name
        {
            get
            {
                return "_socketsend";
            }
        }
        public override void Call( ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack )
        {
            // Arguments are the socket, the binary buffer, an optional byte count and an optional
            // flag name; the flag is only read when the count is also given.
            if (Params.Count != 2 &&  Params.Count != 3 &&  Params.Count != 4)
            {
                mystack.CF_ERR( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "EONLY2PARAMSUPPORTED" );
                return;
            }
            // The result is set to 0 first, so every error path and every skipped send returns 0.
            RS.sv.Set( 0L);
            SputnikValue a1 = Params[0].Evaluate( paramStack);
            // Both the socket and buffer arguments must be objects of the matching kind; otherwise
            // an OBJECT_NULL error is raised and nothing is sent.
            if( a1.Type == SVType.OBJECT && a1.GetObjType() == SVObjType.SOCKET)
            {
                SputnikValue a2 = Params[1].Evaluate( paramStack);
                if( a2.Type == SVType.OBJECT && a2.GetObjType() == SVObjType.BINARY)
                {
                    SputnikSocket so = (SputnikSocket)a1.Obj;
                    byte[] buf = (byte[])a2.Obj;
                    try
                    {
                        // With only two arguments the whole buffer is sent with default flags; a
                        // count switches to the sized overload.
                        if( Params.Count > 2 )
                        {
                            SocketFlags flags = SocketFlags.None;
                            if( Params.Count > 3 )
                            {
                                bool bFlagFound = true;
                                // The name is lowercased, so "Peek" and "PEEK" both match; an
                                // unknown name raises an error before anything is sent.
                                string sFlag = ((string)Params[3].Evaluate( paramStack)).ToLower();
                                switch( sFlag )
                                {
									case ("none"):
										{
											flags = System.Net.Sockets.SocketFlags.None;
											break;
										}
									case ("broadcast"):
										{
											flags = System.Net.Sockets.SocketFlags.Broadcast;
											break;
										}
									case ("controldatatruncated"):
										{
											flags = System.Net.Sockets.SocketFlags.ControlDataTruncated;
											break;
										}
									case ("dontroute"):
										{
											flags = System.Net.Sockets.SocketFlags.DontRoute;
											break;
										}
									case ("maxiovectorlength"):
										{
											flags = System.Net.Sockets.SocketFlags.MaxIOVectorLength;
											break;
										}
									case ("multicast"):
										{
											flags = System.Net.Sockets.SocketFlags.Multicast;
											break;
										}
									case ("outofband"):
										{
											flags = System.Net.Sockets.SocketFlags.OutOfBand;
											break;
										}
									case ("partial"):
										{
											flags = System.Net.Sockets.SocketFlags.Partial;
											break;
										}
									case ("peek"):
										{
											flags = System.Net.Sockets.SocketFlags.Peek;
											break;
										}
									case ("truncated"):
										{
											flags = System.Net.Sockets.SocketFlags.Truncated;
											break;
										}
									default:
										{
											bFlagFound = false;
											break;
										}
                                }
                                if( !bFlagFound )
                                {
                                    mystack.CF_ERR( STACKErrors.NONE, Name + "EINVALIDSOCKETFLAG" + sFlag + "TYPEHERE" );
                                    return;
                                }
                            }
                            // The count must be from 1 up to the buffer length; for example, a
                            // count of 10 with a 4-byte buffer skips the send silently and the
                            // result stays 0.
                            int nBytes = (int)Params[2].Evaluate( paramStack).ToLong();
                            if( nBytes > 0 && nBytes <= (int)buf.Length)
                                RS.sv.Set( (long)so.socket.Send( buf, nBytes, flags));
                        }
                        else
                            RS.sv.Set( (long)so.socket.Send( buf));
                    }
					
                    catch( ArgumentNullException ane )
                    {
                        // Send failures become THROW errors carrying the exception message, and
                        // the result stays 0.
                        mystack.CF_ERR( STACKErrors.THROW, Name + "ECOREFUNCTIONEXCEPTION" + ane.Message );
                    }
                    catch( SocketException se )
                    {
                        mystack.CF_ERR( STACKErrors.THROW, Name + "ESOCKETEXCEPTION" + se.Message );
					}
                    catch( System.Exception e )
                    {
                        mystack.CF_ERR( STACKErrors.THROW, Name + "ESTRINGRETURNEXCEPTION" + e.Message );
					}
                }
                else
                    mystack.CF_ERR( STACKErrors.OBJECT_NULL, Name + "ERESULTNOTOBJECT" );
                return;
            }
            mystack.CF_ERR( STACKErrors.OBJECT_NULL, Name + "ERESULTNOTOBJECT" );
        }
    }

    /// <summary>
    /// Writes one value of a named type at address plus offset through PTR.Write, returning 1 on
    /// success and 0 otherwise.
    /// </summary>
    public sealed class cfPTRWrite : COREFunction
    {
       
        
        public cfPTRWrite()
        {
        }
        public override string Name
        {
            get
            {
                return "_ptrwrite";
            }
        }
        public override void Call( ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack )
        {
            // Arguments are the address, the type name, the byte offset and the value to write.
            if (Params.Count != 4)
            {
                mystack.CF_ERR( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "EONLY1PARAMSUPPORTED");
                return;
            }
            RS.sv.Set( 0L);
            IntPtr ptr = new IntPtr( Params[0].Evaluate( paramStack).ToLong());
            string svType = (string)Params[1].Evaluate( paramStack);
            int offset = (int)Params[2].Evaluate( paramStack).ToLong();
            SputnikValue paramData = Params[3].Evaluate( paramStack);
            // Any exception from a conversion or a write is discarded by the empty catch, so the
            // result stays 0 and no error is raised.
            try
            {
                bool bSetResult = false;
                // Type names are matched exactly, with no lowercasing; several names share a
                // width, such as short and sint16, or ushort and uint16.
                switch( svType )
                {
					case ("byte"):
						{
							PTR.Write( ptr, offset, (byte)paramData);
							break;
						}
					case ("short"):
						{
							PTR.Write( ptr, offset, (short)paramData);
							break;
						}
					case ("sbyte"):
						{
							// The value is narrowed to sbyte and its bit pattern written as a
							// byte, so -1 is stored as 0xFF.
							PTR.Write( ptr, offset, (byte)(sbyte)paramData);
							break;
						}
					case ("sint32"):
						{
							PTR.Write( ptr, offset, (int)paramData);
							break;
						}
					case ("sint16"):
						{
							PTR.Write( ptr, offset, (short)paramData);
							break;
						}
					case ("uint32"):
						{
							PTR.Write( ptr, offset, (uint)paramData);
							break;
						}
					case ("uint16"):
						{
							PTR.Write( ptr, offset, (ushort)paramData);
							break;
						}
					case ("ushort"):
						{
							PTR.Write( ptr, offset, (ushort)paramData);
							break;
						}
					case ("ptr"):
						{
							PTR.Write( ptr, offset, new IntPtr((long)paramData));
							break;
						}
					case ("char"):
						{
							// Only the first character of the string is written, as its two-byte
							// UTF-16 code; "A" writes 65.
							short b = BitConverter.ToInt16( BitConverter.GetBytes(((string)paramData)[0]), 0);
							PTR.Write( ptr, offset, (short)b);
							break;
						}
					case ("int32"):
						{
							// GetBytes gives the long's eight bytes and ToInt32 reads the first
							// four; on a little-endian host that is the low 32 bits, so 4294967297
							// writes 1.
							int b = BitConverter.ToInt32( BitConverter.GetBytes(paramData.ToLong()), 0);
							PTR.Write( ptr, offset, b);
							break;
						}
					case ("bool"):
						{
							// Any byte value above 0 becomes 1 and anything else 0, and the result
							// is written as a four-byte int.
							short b = BitConverter.ToInt16( BitConverter.GetBytes((int)((byte)paramData>0?1:0)), 0);
							PTR.Write( ptr, offset, (int)b);
							break;
						}
					case ("single"):
						{
							PTR.Write( ptr, offset, (float)paramData);
							break;
						}
					case ("double"):
						{
							PTR.Write( ptr, offset, paramData.ToDouble());
							break;
						}
					default:
						{
							bSetResult = true;
							// An unknown type name raises an error and returns before the result
							// is set to 1, so it stays 0.
							mystack.CF_ERR( STACKErrors.FUNCTION_WRONG_PARAM_TYPE, Name + "ECFWSVTYPE" + svType + "TYPEHERE");
							return;
						}
                }
                if( !bSetResult)
                {
                    RS.sv.Set( 1L);
                }
            }
            catch{}
        }
    }

    /// <summary>
    /// Gives a DLLStruct layout an existing memory address, so its fields can be read from memory
    /// the script did not allocate.
    /// </summary>
    public sealed class cfPTRToDLLStruct : COREFunction
    {
      
        
        public cfPTRToDLLStruct()
        {
        }
        public override string Name
        {
            get
            {
                return "_ptr2dllstruct";
            }
        }
        public override void Call( ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack )
        {
            if (Params.Count != 2)
            {
                mystack.CF_ERR( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "EONLY2PARAMSUPPORTED");
                return;
            }
            // Surrounding whitespace and semicolons are stripped, so "point;" and "point" name the
            // same struct.
            string sDLLandStruct = ((string)Params[0].Evaluate( paramStack)).Trim().Trim(new char[] { ';' });
            string sName = sDLLandStruct;
            DLLStruct dllStruct = null;
            // Registered structs are looked up by the lowercased name; on a match, the clone
            // rather than the registered entry receives the address set below.
            DLLStruct temp = mystack.myInterp.dllstructList.Find(x => x.Name == sName.ToLower());
            if(temp != null)
            {
                dllStruct = temp.Clone();
            }
            else
            {
                // With no registered match, the string is parsed as a struct definition, and
                // CreateStruct reports any parse error through mystack.
                dllStruct  = cfDLLStructCreate.CreateStruct(sName, Name, ref RS, mystack);
            }
            // The exception flag keeps the address from being assigned when creation failed; RS is
            // then not set here.
            if (sName != null && mystack.bExceptionTriggered == false)
            {
                // The second argument is used as the struct's base address as it stands.
                dllStruct.structPTR = new IntPtr(Params[1].Evaluate(paramStack).ToLong());
                RS.sv.Set(dllStruct, SVObjType.DLLSTRUCT);
            }
        }
    }


    /// <summary>
    /// Returns the square root of its single numeric argument.
    /// </summary>
    public sealed class cfSqrt : COREFunction
    {

        public cfSqrt()
        {
        }
        public override string Name
        {
            get
            {
                return "sqrt";
            }
        }
        public override void Call( ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack )
        {
            if (Params.Count != 1)
            {
                mystack.CF_ERR( STACKErrors.FUNCTION_WRONG_PARAM_COUNT, Name + "EONLYCOREPARAMSUPPORTED");
                return;
            }
            double result = 0;
            try
            {
                // Math.Sqrt gives 3 for 9 and NaN for a negative input; if evaluation throws, the
                // result stays 0.
                result = Math.Sqrt((double)Params[0].Evaluate(paramStack).ToDouble());
            }
            catch
            {
            }
            RS.sv.Set(result);
        }
    }

}
