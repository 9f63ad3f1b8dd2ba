/*
 * Holds the four PAE settings read from one version section of the patch INI file and applies them
 * to an install. SetUpPAEInformationToUpgrade reads PAEUpdate first and reads the database and
 * data-file keys only when it is non-empty. RunPatchOnInstance launches that program from the
 * shared temp folder with the /qn argument and waits for it. It then rewrites three DataService
 * entries in the install's Programs\MaterialManagement.exe.config. Settings must be loaded before
 * RunPatchOnInstance, because an empty program name makes it do nothing.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Xml;

namespace CumulativePatch
{
    class PAEPatchInformation
    {
        private string paeAppToLaunch = string.Empty;
        private string paeProductDatabase = string.Empty;
        private string paeSystemDatabase = string.Empty;
        private string paeACMDataFile = string.Empty;

        /// <summary>
        /// Leaves all four values empty until SetUpPAEInformationToUpgrade is called.
        /// </summary>
        public PAEPatchInformation()
        { }
        public PAEPatchInformation(string patchInstance, string pathToINIFile)
        {
           this.SetUpPAEInformationToUpgrade(patchInstance, pathToINIFile);
        }

        public string PAEAppToLaunch
        {
            get { return paeAppToLaunch; }
            set { paeAppToLaunch = value; }
        }
        public string PAEProductDatabase
        {
            get { return paeProductDatabase; }
            set { paeProductDatabase = value; }
        }
        public string PAESystemDatabase
        {
            get { return paeSystemDatabase; }
            set { paeSystemDatabase = value; }
        }
        public string PAEACMDataFile
        {
            get { return paeACMDataFile; }
            set { paeACMDataFile = value; }
        }

        public bool RunPatchOnInstance(string pathToInstance)
        {
            // An empty program name or a missing file skips both the launch and the config
            // rewrite; true is returned either way.
            if (this.PAEAppToLaunch != string.Empty)
            {
                string patchToLaunchPath = Path.Combine(PatchInformationCollection.tempFolder, PAEAppToLaunch);
                if (File.Exists(patchToLaunchPath))
                {
                    // WaitForExit blocks until the process ends, so the config is rewritten only
                    // afterwards. The exit code is not read.
                    using (Process patchProcess = Process.Start(patchToLaunchPath, "/qn"))
                    {
                        Log.WriteLn(string.Format("Launching PAE app {0} on {1}", patchToLaunchPath, pathToInstance));
                        patchProcess.WaitForExit();
                        
                    }
                    // Loads the install's config file, so a missing config makes XmlDocument.Load
                    // throw here.
                    this.UpdateConfigFile(pathToInstance);

                }
            }

            return true;
        }

        public bool SetUpPAEInformationToUpgrade(string patchInstance, string pathToINIFile)
        {
            StringBuilder sB = new StringBuilder(500);
            // The 500-character buffer holds up to 499 characters plus the terminator. A missing
            // file, section or key yields the empty default, which turns the PAE step off.
            PatchInformationCollection.GetPrivateProfileString(patchInstance, "PAEUpdate", "", sB, sB.Capacity, pathToINIFile);
            Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, sB));
            this.PAEAppToLaunch = sB.ToString();

            // When PAEUpdate is empty, the other three keys are not read and stay empty.
            if (this.PAEAppToLaunch != string.Empty)
            {
                //Get the product database name
                StringBuilder productDB = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString(patchInstance, "PAEProductDatabase", "", productDB, productDB.Capacity, pathToINIFile);
                Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, productDB));
                this.PAEProductDatabase = productDB.ToString();

                //Get the system database name
                StringBuilder systemDB = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString(patchInstance, "PAESystemDatabase", "", systemDB, systemDB.Capacity, pathToINIFile);
                Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, systemDB));
                this.PAESystemDatabase = systemDB.ToString();

                //Get the PAEdatafile incase it exists
                StringBuilder dataFile = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString(patchInstance, "PAEACMDataFile", "", dataFile, dataFile.Capacity, pathToINIFile);
                Log.WriteLn(string.Format("Patch Info {0} contains {1}", patchInstance, dataFile));
                this.PAEACMDataFile = dataFile.ToString();
            }

            return true;
        }

        public bool UpdateConfigFile(string pathToInstance)
        {
            string configPath = Path.Combine(pathToInstance, @"Programs\MaterialManagement.exe.config");
            XmlDocument doc = new XmlDocument();
            doc.Load(configPath);
            XmlNode root = doc.DocumentElement;

            // Only direct children of the root named DataService are searched, and within them
            // only their direct children.
            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.Name == "DataService")
                {
                    foreach (XmlNode appSetting in child.ChildNodes)
                    {
                        // Every child of DataService needs key and value attributes. A child
                        // without them, including a comment node whose Attributes is null, throws
                        // here.
                        string appSettingName = appSetting.Attributes["key"].Value;
                        if (appSettingName == "PAEProductDatabase")
                        {
                            // The database name is placed under the machine's Common Files folder.
                            // With C:\Program Files\Common Files and P.mdf, the value becomes
                            // C:\Program Files\Common Files\...\PAE\P.mdf.
                            appSetting.Attributes["value"].Value = string.Format("{0}\\bribeLio\\PAE\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), this.PAEProductDatabase);
                        }
                        if (appSettingName == "PAESystemDatabase")
                        {
                            appSetting.Attributes["value"].Value = string.Format("{0}\\bribeLio\\PAE\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), this.PAESystemDatabase);
                        }
                        if (appSettingName == "ACMDataFile")
                        {
                            // The data file is placed under the instance's Programs folder, so
                            // D:\App and x.dat give D:\App\Programs\x.dat. An empty PAEACMDataFile
                            // leaves a value ending in a backslash.
                            appSetting.Attributes["value"].Value = string.Format("{0}\\Programs\\{1}", pathToInstance, this.PAEACMDataFile);
                        }

                    }
                }
            }

            // Saves to the same path, so the file is changed in place.
            doc.Save(configPath);


            return true;
        }




    }
}
