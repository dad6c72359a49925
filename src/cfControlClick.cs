namespace Sputnik
{
    /// <summary>
    /// Delays of the simulated mouse input, in milliseconds (Opt "mouseclickdelay",
    /// "mouseclickdowndelay", "mouseclickdragdelay").
    /// </summary>
    public static class cfControlClick
    {
        public static int m_nMouseClickDelay = 10;
        public static int m_nMouseClickDownDelay = 10;
        public static int m_nMouseClickDragDelay = 250;
    }
}
