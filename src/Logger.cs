using System.Diagnostics;

namespace Sputnik
{
    /// <summary>
    /// Program tracing: set up once at start, so trace output is written as it happens.
    /// </summary>
    public static class Logger
    {
        public static void Setup()
        {
            Trace.AutoFlush = true;
        }
    }

    /// <summary>
    /// Run time of the program, measured from start-up.
    /// </summary>
    public static class Profiling
    {
        public static readonly Stopwatch RunTime = new Stopwatch();

        public static void Setup()
        {
            RunTime.Restart();
        }
    }
}
