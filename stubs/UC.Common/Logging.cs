// Stand-in for the host's framework UC.Common: the data log (a file in the temp folder) and the
// error log (standard error).
using System;
using System.IO;

namespace UC.Common.Logging
{
    public enum DataDirection { Send, Receive }

    public static class DataLogger
    {
        private static readonly object _lock = new object();

        public static string FilePath { get; } = Path.Combine(Path.GetTempPath(), "UC.Common.data.log");

        public static void Log(string source, DataDirection direction, string text)
        {
            lock (_lock)
            {
                File.AppendAllText(FilePath, $"{DateTime.UtcNow:O} {source} {direction} {text}{Environment.NewLine}");
            }
        }
    }

    public static class Logger
    {
        public static void Exception(Exception ex, string context, string resource, int code)
            => Console.Error.WriteLine($"{DateTime.UtcNow:O} [{context}] {resource} {code}: {ex.GetType().Name}: {ex.Message}");
    }
}
