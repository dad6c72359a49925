using System;
using System.Security.Cryptography;
using System.Text;

namespace Sputnik
{
  public sealed class cfEncryptString : COREFunction
  {
    public cfEncryptString() { }
    public override string Name
    {
      get { return @"EncryptString"; }
    }

    public override void Call(ref object myObject, ref ReturnStruct RS, System.Collections.Generic.List<Computable> Params, STACK paramStack, STACK mystack)
    {

      if (Params.Count != 2)
      {
        mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
          Name + "-");
        return;
      }

      string Message = Helper.HelperString.valueString(Params[0].value(paramStack));
      string Passphrase = Helper.HelperString.valueString(Params[1].value(paramStack));
      RS.sv.value = EncryptString(Message, Passphrase);
      return;
    }

    #region "Encrypt Functions"

    /// <summary>
    /// Output must stay readable by DecryptString: same key derivation, ECB, PKCS7, and
    /// bytes2string paired with string2bytes.
    /// </summary>
    public static string EncryptString(string Message, string Passphrase)
    {
      byte[] Results;
      UTF8Encoding UTF8 = new UTF8Encoding();

      // Step 1. We hash the passphrase using MD5
      // We use the MD5 hash generator as the result is a 128 bit byte array
      MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
      // Same passphrase always gives the same key, so equal messages under one passphrase encrypt
      // to equal text.
      byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

      // Step 2. Create a new TripleDESCryptoServiceProvider object
      TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

      // Step 3. Setup the encoder
      TDESAlgorithm.Key = TDESKey;
      TDESAlgorithm.Mode = CipherMode.ECB;
      // PKCS7 pads to the 8-byte block, always adding at least one byte: 5 bytes become 8, 8 bytes
      // become 16.
      TDESAlgorithm.Padding = PaddingMode.PKCS7;

      // Step 4. Convert the input string to a byte[]
      byte[] DataToEncrypt = UTF8.GetBytes(Message);

      // Step 5. Attempt to encrypt the string
      try
      {
        ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
        Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
      }
      finally
      {
        // Clear the TripleDes and Hashprovider services of any sensitive information
        TDESAlgorithm.Clear();
        // Runs even when the transform throws; the exception still leaves the method afterwards.
        HashProvider.Clear();
      }

      // Step 6. Return the encrypted bytes as a string
      return HelperString.bytes2string(Results);
    }

    /// <summary>
    /// Settings here must mirror EncryptString exactly or the text cannot be recovered.
    /// </summary>
    public static string DecryptString(string Message, string Passphrase)
    {
      byte[] Results;
      UTF8Encoding UTF8 = new UTF8Encoding();

      // Step 1. We hash the passphrase using MD5
      // We use the MD5 hash generator as the result is a 128 bit byte array
      // which is a valid length for the TripleDES encoder we use below
          
      MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
      byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Passphrase));

      // Step 2. Create a new TripleDESCryptoServiceProvider object
      TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();

      // Step 3. Setup the decoder
      TDESAlgorithm.Key = TDESKey;
      TDESAlgorithm.Mode = CipherMode.ECB;
      TDESAlgorithm.Padding = PaddingMode.PKCS7;

      // Step 4. Convert the input string to a byte[]
      byte[] DataToDecrypt = HelperString.string2bytes(Message);

      // Step 5. Attempt to decrypt the string
      try
      {
        ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
        // A wrong passphrase or altered text can fail the padding check here and throw.
        Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
      }
      finally
      {
        // Clear the TripleDes and Hashprovider services of any sensitive information
        TDESAlgorithm.Clear();
        HashProvider.Clear();
      }

      // Step 6. Return the decrypted string in UTF8 format
      return UTF8.GetString(Results);
    }
    #endregion
  }
}
