// Stand-in for the maker's Sellerix.Logger library, which can't be had here: a level threshold,
// and warnings written as one line to standard error.

using System;

namespace Sellerix.Logger
{
    public enum LogLevel
    {
        Warn = 0,
        Error = 1
    }

    public static class Log
    {
        /// <summary>
        ///     The lowest level that is written.
        /// </summary>
        public static LogLevel Level { get; set; } = LogLevel.Warn;

        public static bool ShouldLog(LogLevel level)
        {
            return level >= Level;
        }

        public static void w(string message)
        {
            Console.Error.WriteLine("[WARN] " + message);
        }
    }
}
