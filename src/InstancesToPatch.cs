/*
 * Finds installed copies of the product listed under a machine-wide registry key and keeps the
 * ones that can take this patch. The collection's constructor reads install folders from the
 * registry and passes them to a filter. A folder is kept only if it exists, holds Programs\UI.exe
 * and Programs\OFS.dat, and UI.exe's product version has the same first two parts as the final
 * version in the extracted patch INI file. That version is read from PatchInformationCollection's
 * temp folder, so the folder must be set and the INI unpacked before this collection is built.
 * Each kept folder becomes an InstancesToPatch, a plain holder whose remaining fields start empty
 * and change only through its properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace CumulativePatch
{
    /// <summary>
    /// Items are held in the order the registry returns its values. Add is private, so items come
    /// only from the constructor's scan, though the indexer setter can replace one.
    /// </summary>
    class InstancesToPatchCollection : System.Collections.CollectionBase
    {
                /// <summary>
        /// Constructor that populates the InstancesToPatchCollections.
        /// </summary> 
        public InstancesToPatchCollection()
        {
            // SearchTheRegistry runs first and its raw list feeds FilterInstances. No duplicate
            // check is made, so a folder listed under two value names is added twice.
            this.FilterInstances( this.SearchTheRegistry() );
        }

        /// <summary>
        /// Each value under the Instances key holds an install folder, and the value names are
        /// ignored. If the key is missing, OpenSubKey returns null and the list is empty.
        /// </summary>
        private System.Collections.ArrayList SearchTheRegistry()
        {
            System.Collections.ArrayList foundList = new System.Collections.ArrayList();
            RegistryKey ofRegistry = Registry.LocalMachine.OpenSubKey("SOFTWARE\\DaldaRen Software\\DaldaRen V3\\Instances"); 
            if (ofRegistry == null)
            {
                return foundList;
            }

            Log.WriteLn("");
            Log.WriteLn(string.Format("Looking in the registry at {0} for instances of DaldaRen V3", ofRegistry.Name));

            string[] valueNames = ofRegistry.GetValueNames();

            foreach ( string valueName in valueNames)
            {
                // Values are expected to be of string type; a value of another registry type makes
                // this cast throw.
                string installPath = (string)ofRegistry.GetValue(valueName);
                Log.WriteLn(string.Format("Instance found in the registry @ {0} - may be NOT be a valid install", installPath));
                foundList.Add(installPath);
                
            }

            // The key is closed only here; the early return has nothing to close because the key
            // was null.
            ofRegistry.Close();
            return foundList;
        }

        private void FilterInstances(System.Collections.ArrayList existingInstancePaths)
        {
            foreach (string existingPath in existingInstancePaths)
            {
                // Paths that no longer exist are dropped without a log line, unlike folders that
                // lack the two files.
                if (Directory.Exists(existingPath))
                {
                    Log.WriteLn(""); 
                    Log.WriteLn(string.Format("Existing Path is present: {0}", existingPath));
                    string programsFolderUIExe = Path.Combine(existingPath, @"Programs\UI.exe");
                    if (File.Exists(programsFolderUIExe) && File.Exists(Path.Combine(existingPath, @"Programs\OFS.dat")))
                    {
                        Log.WriteLn(string.Format("{0} has UI.exe and OFS.dat files", existingPath));
                        // ProductVersion comes from UI.exe's version resource and may be null,
                        // which IsFileVersionSameMajorMinor treats as no match.
                        FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(programsFolderUIExe);
                        ///Only add to the array list if the version matches the one that can be accepted
                        if (IsFileVersionSameMajorMinor(myFileVersionInfo.ProductVersion))
                        {
                            Log.WriteLn(string.Format("{0} contains a UI.exe file with a product version of: {1}", existingPath, myFileVersionInfo.ProductVersion));
                            this.Add(new InstancesToPatch(existingPath, myFileVersionInfo.ProductVersion));
                        }

                    }
                    else
                    {
                        Log.WriteLn(string.Format("{0} does NOT contain UI.exe and OFS.dat", existingPath));
                    }
                }
            }
            

            
        }

        /// <summary>
        /// Compares the first two dot-separated parts as text, so "5.1.200" matches "5.1.0" but
        /// "5.01" does not match "5.1". A missing version, or one with no dot, does not match.
        /// </summary>
        private bool IsFileVersionSameMajorMinor(string productVersion)
        {

            // FinalVersion is read from the [PatchChain] section of PatchInfoFile.ini on every
            // call, so each candidate folder costs one INI lookup.
            string versionToUseForPatch = PatchInformationCollection.VersionToBeAfterPatchIsApplied();
            
            string[] instanceVersionArray = (productVersion ?? string.Empty).Split(new char[] { '.' });
            string[] patchVersionArray = versionToUseForPatch.Split( new char[] { '.'} );
            
            if ( ( instanceVersionArray.Length > 1 ) && ( instanceVersionArray[0] == patchVersionArray[0] ) && ( instanceVersionArray[1] == patchVersionArray[1] ) )
            {
                return true;
            }
            else
            {
                return false;
            }
            
        }

        /// <summary>
        /// InstancesToPatch doesn't override Equals, so this uses reference equality: a new object
        /// with the same path and version is not found.
        /// </summary>
        public bool Contains(InstancesToPatch instance)
        {
            return List.Contains(instance);
        }

        /// <summary>
        /// Gets or sets the <see cref="InstancesToPatch"/> at the specified index.
        /// </summary>
        public InstancesToPatch this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the underlying
            // list.
            get { return ((InstancesToPatch)List[index]); }
            set { List[index] = value; }
        }

        private void Add(InstancesToPatch instance)
        {
            Log.WriteLn(string.Format("Adding {0} as an instance that might need to be patched", instance.PathToInstance));
            List.Add(instance);
        }

    }


    /// <summary>
    /// Mutable record for one install folder. The constructor sets the path and UI.exe product
    /// version, while the patch list, description, images and check state start empty, null or
    /// false.
    /// </summary>
    public class InstancesToPatch
    {
        string version = string.Empty;
        string pathToInstance = string.Empty;
        /// <summary>
        /// Starts as an empty list, so PatchesToLaunch is not null unless a caller assigns null.
        /// </summary>
        System.Collections.ArrayList patchesToLaunch = new System.Collections.ArrayList();
        bool isValidToBePatched = false;
        string description = string.Empty;
        System.Drawing.Image installedIcon;
        bool isChecked = false;
        System.Drawing.Image progressIconUpdate;

        public InstancesToPatch(string path, string version)
        {
            pathToInstance = path;
            this.version = version;
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public string PathToInstance
        {
            get { return pathToInstance; }
            set { pathToInstance = value; }
        }

        public bool IsValidToBePatched
        {
            get { return isValidToBePatched; }
            set { isValidToBePatched = value; }
        }

        public System.Collections.ArrayList PatchesToLaunch
        {
            get { return patchesToLaunch; }
            set { patchesToLaunch = value; }
        }

        public System.Drawing.Image InstalledIcon
        {
            get { return installedIcon; }
            set { installedIcon = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; }
        }

        public System.Drawing.Image ProgressIconUpdate
        {
            get { return progressIconUpdate; }
            set { progressIconUpdate = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

    }
}
