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
    }
}
