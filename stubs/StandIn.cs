// Stand-in for the outside programs the patcher launches (not the real ones): the RT patch, PAE
// installer and third-party apps of stubs/trypatch, DBUpgrade.exe and OfDataImport.exe of a
// stand-in copy, and, built with a version, its UI.exe. Each run appends one line, its own file
// name, its arguments split by commas and its working directory, to the file that
// CUMULATIVEPATCH_RECORD names.
using System;
using System.IO;
using System.Reflection;

class StandIn
{
    static void Main(string[] args)
    {
        string record = Environment.GetEnvironmentVariable("CUMULATIVEPATCH_RECORD");
        if (!string.IsNullOrEmpty(record))
        {
            File.AppendAllText(record, string.Format("{0} | {1} | {2}\n", Path.GetFileName(Assembly.GetEntryAssembly().Location), string.Join(", ", args), Environment.CurrentDirectory));
        }
    }
}
