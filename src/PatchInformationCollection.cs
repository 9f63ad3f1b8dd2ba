using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using ICSharpCode.SharpZipLib.Zip;

namespace CumulativePatch
{
    /// <summary>
    /// Holds one PatchInformation per Version1, Version2, and so on in the PatchChain section of
    /// PatchInfoFile.ini, kept in key order.
    /// </summary>
    public class PatchInformationCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Must be set before any constructor here or in InstancesToPatchCollection runs, because
        /// every file path is built on it.
        /// </summary>
        internal static string tempFolder = string.Empty;

        // The GetPrivateProfileString function retrieves the value of the 
        // specified key on the specified section from the INI file.
        [DllImport("kernel32")]
        internal static extern int GetPrivateProfileString(
            string lpAppName,       // points to section name
            string lpKeyName,       // points to key name
            string lpdefault,        // Default String
            StringBuilder sbout,    // points to destination buffer
            int nsize,              // size of destination buffer
            string lpFileName       // points to initialization filename
            );


        /// <summary>
        /// Reads FinalVersion again on each call and returns an empty string if the key is missing.
        /// </summary>
        internal static string VersionToBeAfterPatchIsApplied()
        {
            //This is a static method that is called to determine what the version of the runtime
            //will be when this patch is finally applied
            StringBuilder sB = new StringBuilder(500);
            Log.WriteLn(string.Format("path to check {0}", Path.Combine( tempFolder, "PatchInfoFile.ini" )));
            PatchInformationCollection.GetPrivateProfileString("PatchChain", "FinalVersion", "", sB, sB.Capacity, Path.Combine( tempFolder, "PatchInfoFile.ini" ) );           
            Log.WriteLn(string.Format("The Final Version Number after this patch is applied is {0}", sB.ToString()));
            return sB.ToString();
        }




        /// <summary>
        /// Constructor that populates the PatchInformationCollection.
        /// </summary>
        public PatchInformationCollection()
        {
            // Unzipping happens only if the zip was written. The ini is read either way, so one
            // already in tempFolder is still used.
            if (CopyResourceFileToTemp())
            {
                this.UnZipResourcesInTempFolder();
            }

            SetUpPatchInformation();

        }

        /// <summary>
        /// Writes the embedded PatchFiles bytes to tempFolder\PatchFiles.zip, replacing any
        /// existing file. Any write error gives false.
        /// </summary>
        private bool CopyResourceFileToTemp()
        {

            //Set up the file stream 
            byte[] packageFile = CumulativePatch.Properties.Resources.PatchFiles;
            try
            {
                using (FileStream fs = new FileStream(Path.Combine(PatchInformationCollection.tempFolder, @"PatchFiles.zip"), FileMode.Create))
                {
                    fs.Write(packageFile, 0, packageFile.Length);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private bool UnZipResourcesInTempFolder()
        {
            
                FileStream buildFileStream = new FileStream(Path.Combine(tempFolder, "PatchFiles.zip"), FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] buffer = new byte[buildFileStream.Length];
                if (buffer.Length <= 0)
                {
                    Log.WriteLn("The PatchFiles.zip was empty");
                }
                buildFileStream.Close();

                using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(Path.Combine(tempFolder, "PatchFiles.zip"))))
                {
                    ZipEntry entry;
                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        // Folder entries have an empty file name and are skipped. Files are
                        // created at the full entry.Name, whose folder part is created first.
                        string file = Path.GetFileName(entry.Name);
                        if (file != string.Empty)
                        {
                            Log.WriteLn(string.Format("Unzipping {0} from PatchFiles.zip and placing in {1}", file, tempFolder));
                            string entryPath = Path.Combine(tempFolder, entry.Name);
                            Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                            using (FileStream streamWriter = File.Create(entryPath))
                            {
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = zipStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
                return true;

        }

        /// <summary>
        /// Reading stops at the first missing VersionN, so the keys must run from 1 without gaps.
        /// </summary>
        private void SetUpPatchInformation()
        {
            int i = 1;
            bool doneAdding = false;
            while (!doneAdding)
            {
                string keyName = "Version" + i;

                StringBuilder sB = new StringBuilder(500);
                PatchInformationCollection.GetPrivateProfileString("PatchChain", keyName, "", sB, sB.Capacity, Path.Combine(tempFolder, "PatchInfoFile.ini"));

                //There is no version I found so I am quitting this loop
                if (sB.Length <= 0)
                {
                    break;
                }
                Log.WriteLn("");
                Log.WriteLn(string.Format("Patch Information for version {0} found in .ini file.", sB));
                this.Add(new PatchInformation( PatchInformationCollection.tempFolder, sB.ToString() ));
                i++;
            }
        }

        private void Add(PatchInformation patchInfo)
        {
            Log.WriteLn(string.Format("Add Patch {0} to the collection", patchInfo.PatchInfoVersion));
            List.Add(patchInfo);
        }

    }
}
