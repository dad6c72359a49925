namespace Sputnik
{
    /// <summary>
    /// The decryption that goes with the EncryptString function.
    /// </summary>
    public static class WinCrypt
    {
        public static string DecryptString(string Message, string Passphrase)
        {
            return cfEncryptString.DecryptString(Message, Passphrase);
        }
    }
}
