using System;
using System.IO;
using System.Windows.Forms;

namespace CumulativePatch
{
    /// <summary>
    /// Writes every step of a run to CumulativePatch.log beside the exe.
    /// </summary>
    public class Log
    {
        private static string logFilePath = Path.Combine(Application.StartupPath, "CumulativePatch.log");

        /// <summary>
        /// Starts a new log file for this run, replacing the one an earlier run left.
        /// </summary>
        public static void CreateLogFile()
        {
            File.WriteAllText(logFilePath, string.Format("Log started {0}{1}", DateTime.Now, Environment.NewLine));
        }

        /// <summary>
        /// Appends one line to the log file.
        /// </summary>
        public static void WriteLn(string line)
        {
            File.AppendAllText(logFilePath, line + Environment.NewLine);
        }
    }
}
