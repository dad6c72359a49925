using System;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// Settings of the simulated keyboard input (Opt): key delays, caps-lock and thread-attach
    /// modes. They get their defaults once, at start or on first use.
    /// </summary>
    public static class cfSendKeys
    {
        public static readonly object myLock = new object();
        public static bool bInitalized = false;

        public static int m_nKeyDelay;
        public static int m_nKeyDownDelay;
        public static bool m_bStoreCapslockMode;
        public static bool m_bAttachMode;

        public static void Initialize()
        {
            InitValues();
        }

        public static void InitValues()
        {
            lock (myLock)
            {
                m_nKeyDelay = 5;
                m_nKeyDownDelay = 5;
                m_bStoreCapslockMode = true;
                m_bAttachMode = false;
                bInitalized = true;
            }
        }

        /// <summary>
        /// The key names that can stand between braces ("{enter}") and their virtual-key codes,
        /// at the same index: the names of the Windows Forms keys, lowercased.
        /// </summary>
        public static readonly string[] g_szKeyTable = Array.ConvertAll(System.Enum.GetNames(typeof(Keys)), n => n.ToLower());
        public static readonly uint[] g_nKeyCodes = Array.ConvertAll(System.Enum.GetNames(typeof(Keys)), n => (uint)(Keys)System.Enum.Parse(typeof(Keys), n));

        /// <summary>
        /// Reads the text from i up to the closing character: on success tmp holds it, i points
        /// past the closer and 0 is returned; without a closer 1 is returned and i is unchanged.
        /// </summary>
        public static int GetEndOffset(char closer, string text, out string tmp, ref int i)
        {
            int end = text.IndexOf(closer, i);
            if (end < 0)
            {
                tmp = "";
                return 1;
            }
            tmp = text.Substring(i, end - i);
            i = end + 1;
            return 0;
        }
    }
}
