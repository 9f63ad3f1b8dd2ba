/*
 * Describes one version step of the patch chain, read from a named section of PatchInfoFile.ini in
 * the temp folder, and applies it to one install folder. The constructor reads all settings at
 * once. They are a binary patch name, a database file name, numbered lists of data files and
 * helper programs, and the PAE settings held by a PAEPatchInformation. RunPatchOnInstance then
 * runs the steps in a fixed order, each waiting for its process to exit: binary patch, PAE update,
 * helper programs, database upgrade, then data import. A step whose setting is empty or whose file
 * is missing is skipped without error, and exit codes are not read.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Diagnostics;

namespace CumulativePatch
{
    class PatchInformation
    {
        string rtPatch = string.Empty;
        private string databaseToUseForDBUpgrade = string.Empty;
        ArrayList ofDataFilesToImport = new ArrayList();
        ArrayList thirdPartyAppsToLaunch = new ArrayList();
        string patchInfoVersion = string.Empty;


        /// <summary>
        /// Created empty here; the constructor then loads it in place through
        /// SetUpPAEInformationToUpgrade.
        /// </summary>
        PAEPatchInformation paePatchInfo = new PAEPatchInformation();

        public PatchInformation(string tempFolder, string patchInstance)
        {

            // Each reader below takes this INI path and uses the version string as the section
            // name, so patchInstance "5.1.3" reads section [5.1.3].
            string iniFilePath = Path.Combine(tempFolder, "PatchInfoFile.ini");
            this.patchInfoVersion = patchInstance;
            SetUpRTPatchInformation(patchInstance, iniFilePath);
            SetUpDatabaseFileToUpgrade(patchInstance, iniFilePath);
            SetUpOfDataFilesToImport(patchInstance, iniFilePath);
            PAEPatchInfo.SetUpPAEInformationToUpgrade(patchInstance, iniFilePath);
            SetUp3rdPartyAppsToLaunch(patchInstance, iniFilePath);              

        }




        public string RTPatch
        {
            get { return rtPatch; }
            set { rtPatch = value; }
        }

        public string DatabaseToUseForDBUpgrade
        {
            get { return databaseToUseForDBUpgrade; }
            set { databaseToUseForDBUpgrade = value; }
        }

        public ArrayList OfDataFilesToImport
        {
            get { return ofDataFilesToImport; }
            set { ofDataFilesToImport = value; }
        }
        public ArrayList ThirdPartyAppsToLaunch
        {
            get { return thirdPartyAppsToLaunch; }
            set { thirdPartyAppsToLaunch = value; }
        }

        public string PatchInfoVersion
        {
            get { return patchInfoVersion; }
            set { patchInfoVersion = value; }
        }
       
        public PAEPatchInformation PAEPatchInfo
        {
            get { return paePatchInfo; }
            set { paePatchInfo = value; }
        }

        private bool SetUpRTPatchInformation(string patchInstance, string pathToINIFile)
        {
            StringBuilder sB = new StringBuilder(500);
            // Empty when the key is absent, which later skips the binary patch step.
            PatchInformationCollection.GetPrivateProfileString(patchInstance, "RTPatchToLaunch", "", sB, sB.Capacity, pathToINIFile);
            Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, sB));
            this.RTPatch = sB.ToString();
            return true;
        }

        private bool SetUpDatabaseFileToUpgrade(string patchInstance, string pathToINIFile)
        {
            StringBuilder sB = new StringBuilder(500);
            PatchInformationCollection.GetPrivateProfileString(patchInstance, "DatabaseToUse", "", sB, sB.Capacity, pathToINIFile);
            Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, sB));
            // Removes every ".mdf" case-sensitively, so "Main.mdf" becomes "Main".
            // RunPatchOnInstance adds the extension back when it looks in the temp folder.
            this.DatabaseToUseForDBUpgrade = sB.Replace(".mdf", string.Empty).ToString();
            return true;
        }

        private bool SetUpOfDataFilesToImport(string patchInstance, string pathToINIFile)
        {
            // Keys are numbered from 1 and read until the first empty one. With keys
            // OfDataFilesToImport1, 2 and 4, only the first two are loaded.
            int i = 1;
            bool seekMoreDataFiles = true;
            while (seekMoreDataFiles)
            {
                string ofDataFileKeyName = "OfDataFilesToImport" + i;
                StringBuilder sB = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString(patchInstance, ofDataFileKeyName, "", sB, sB.Capacity, pathToINIFile);
                // An empty value counts the same as a missing key and ends the scan.
                if (sB.Length > 0)
                {
                    Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, sB));
                    OfDataFilesToImport.Add(sB.ToString());
                }
                else
                {
                    seekMoreDataFiles = false;
                }

                i++;
            }

            return true;
        }
        /// <summary>
        /// Uses the same numbered scan with keys 3rdPartyAppToExecute1, 2 and so on, stopping at
        /// the first gap.
        /// </summary>
        private bool SetUp3rdPartyAppsToLaunch(string patchInstance, string pathToINIFile)
        {
            int i = 1;
            bool seekMore3rdPartyApps = true;
            while (seekMore3rdPartyApps)
            {
                string thirdPartyAppKeyName = "3rdPartyAppToExecute" + i;
                StringBuilder sB = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString(patchInstance, thirdPartyAppKeyName, "", sB, sB.Capacity, pathToINIFile);
                if (sB.Length > 0)
                {
                    Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, sB));
                    ThirdPartyAppsToLaunch.Add(sB.ToString());
                }
                else
                {
                    seekMore3rdPartyApps = false;
                }

                i++;
            }

            return true;
        }

        public bool RunPatchOnInstance(string pathToInstance)
        {
            //Launch RT Patch if applicable
            
            if (RTPatch != string.Empty)
            {
                // The patch is looked for in the temp folder where the resource zip was unpacked.
                string patchToLaunchPath = Path.Combine(PatchInformationCollection.tempFolder, RTPatch);
                if (File.Exists(patchToLaunchPath))
                {
                    // The patch is copied into the install's Programs folder, addressed by its 8.3
                    // short path, and started there with that folder as its working directory. If
                    // the short path comes back empty, only the bare file name remains.
                    string newPatchOnInstance = Path.Combine(PathHelper.ToShortPathName(Path.Combine(pathToInstance, "Programs")), RTPatch);
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = newPatchOnInstance;
                    startInfo.WorkingDirectory = PathHelper.ToShortPathName(Path.Combine(pathToInstance, "Programs"));
                    // Overwrites any copy already in Programs. The copy is not removed after the
                    // patch runs.
                    File.Copy(patchToLaunchPath, newPatchOnInstance, true);

                    Log.WriteLn("");
                    Log.WriteLn(string.Format("Launching {0} on this instance path {1}", newPatchOnInstance, pathToInstance));

                    using (Process patchProcess = Process.Start(startInfo))
                    {
                        Log.WriteLn(string.Format("Running {0} on {1}", RTPatch, pathToInstance));
                        // Waits for the patcher to exit before the PAE step starts.
                        patchProcess.WaitForExit();
                    }                
                }
            }

            //Launch PAE Patch if applicable

            PAEPatchInfo.RunPatchOnInstance(pathToInstance);
            
            //Launch any third party apps that needs to be ran here
            foreach (string thirdPartyApp in ThirdPartyAppsToLaunch)
            {
                // Helper programs run from the temp folder with no arguments, one at a time, in
                // the order of their INI numbers.
                string patchToLaunchPath = Path.Combine(PatchInformationCollection.tempFolder, thirdPartyApp);
                if (File.Exists(patchToLaunchPath))
                {
                    using (Process patchProcess = Process.Start(patchToLaunchPath))
                    {
                        Log.WriteLn(string.Format("Launching 3rd party app {0} on {1}", thirdPartyApp, pathToInstance));
                        patchProcess.WaitForExit();
                    }
                }
            }

                //Launch DBUpgrade if applicable
                if (DatabaseToUseForDBUpgrade != string.Empty)
                {
                    // DBUpgrade.exe is taken from the install itself, not the temp folder. It runs
                    // only if both it and the temp .mdf exist.
                    string dbUpgradeExecutable = Path.Combine(pathToInstance, @"Programs\DBUpgrade.exe");
                    if (File.Exists(dbUpgradeExecutable))
                    {
                        string dbFilePatch = Path.Combine(PatchInformationCollection.tempFolder, DatabaseToUseForDBUpgrade + ".mdf");
                        if (File.Exists(dbFilePatch))
                        {
                            // The argument string is the quoted temp folder with a trailing backslash,
                            // doubled so the quote still closes, then the database base name, then
                            // fixed trailing words. With folder "C:\T" and database "Main" it begins
                            // "C:\T\\" Main.
                            string commandLine = "\"" + PatchInformationCollection.tempFolder + @"\\"" " + DatabaseToUseForDBUpgrade + " 8-18-08 Patch";

                            // The working directory is the install's Programs folder, where
                            // DBUpgrade.exe lives.
                            using (Process dbUpgradePatchProcess = Process.Start(new ProcessStartInfo() { FileName = dbUpgradeExecutable, Arguments = commandLine, WorkingDirectory = Path.GetDirectoryName(dbUpgradeExecutable) }))
                            {
                                Log.WriteLn(string.Format("Running DBUprade.exe with an command line of {0} {1}", dbUpgradeExecutable, commandLine));
                                dbUpgradePatchProcess.WaitForExit();
                            }
                        }

                    }

                }

                //Launch ofData file if applicable
                if (OfDataFilesToImport.Count > 0)
                {
                    string ofDataExe = Path.Combine(pathToInstance, @"Programs\OfDataImport.exe");
                    if (File.Exists(ofDataExe))
                    {
                        bool createArgs = false;
                        // Fixed leading arguments, followed by one quoted path for each listed
                        // data file found in the temp folder.
                        string ofDataArgs = @"Yes No ""|0|"" ""|0|"" ";

                        foreach (string dataFile in OfDataFilesToImport)
                        {
                            string dataFilePath = Path.Combine(PatchInformationCollection.tempFolder, dataFile);
                            if (File.Exists(dataFilePath))
                            {
                                createArgs = true;
                                // Each path is appended quoted with a trailing space, giving for
                                // example ... "C:\T\a.dat" "C:\T\b.dat" .
                                ofDataArgs = ofDataArgs + "\"" + dataFilePath + "\" ";
                            }

                        }

                        // If none of the listed files exists in the temp folder, OfDataImport.exe
                        // is not started.
                        if (createArgs)
                        {
                            // All found data files are passed to a single run of the importer.
                            using (Process ofDataPatchProcess = Process.Start(new ProcessStartInfo() { FileName = ofDataExe, Arguments = ofDataArgs, WorkingDirectory = Path.Combine(pathToInstance, @"Programs\") }))
                            {
                                Log.WriteLn(string.Format("Running OfDataImport.exe with an command line of {0} {1}", ofDataExe, ofDataArgs));
                                ofDataPatchProcess.WaitForExit();
                            }
                        }

                    }

                }
            



            // Returns true whatever the steps did.
            return true;
        }



    }
}
