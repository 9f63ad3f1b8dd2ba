using System;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace CumulativePatch
{
    public partial class CumulativePatchForm : Form
    {
        #region Data
        const int RowHeightDataGrid = 40;
        private const int WM_NCHITTEST = 0x0084; // WinMsg.h
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;

        private PatchInformationCollection patchInfoCollection;
        private InstancesToPatchCollection instancesToPatchColl;
        #endregion Data

        #region Life
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Life

        #region Private - Performs actions on events, their methods are below this region       
        /// <summary>
        /// Allows you to move the form by clicking anywhere on the form, original code from WLM
        /// </summary>
        /// <param name="m">you cann only grab the surface of the form, not grab it w/ a mouse button</param>
        protected override void WndProc(ref Message m)
        {
            // The base handler runs first so that m.Result holds the real hit-test answer before
            // it is inspected.
            base.WndProc(ref m);
            // Only hits on the client area are changed, so the border and any child control keep
            // their own behaviour.
            if (m.Msg == WM_NCHITTEST && (int)m.Result == HTCLIENT)
            {
                // Reporting a client-area hit as the caption makes Windows start a window drag
                // from anywhere on the form's empty surface.
                m.Result = (IntPtr)HTCAPTION;
            }
        }
        
        /// <summary>
        /// Displayed when the form is first loaded and we want to perform visibility checks
        /// </summary>
        public CumulativePatchForm()
        {
            InitializeComponent();

            // The log file is created before anything else writes to it, since every later step
            // logs through it.
            Log.CreateLogFile();
            Log.WriteLn("Starting Cumulative Patch");
            
            SplashScreenDisplayer.Status = "Creating Patch Form...";

            // The short path form keeps the folder free of spaces for anything that later builds
            // command lines from it.
            PatchInformationCollection.tempFolder = PathHelper.ToShortPathName(Application.StartupPath);
            Log.WriteLn(string.Format("Location of the Temp Folder that the .exe is being ran out of and un-zipped {0}", PatchInformationCollection.tempFolder));
            Log.WriteLn("");
            SplashScreenDisplayer.Status = "Gathering system information...";

            patchInfoCollection = new PatchInformationCollection();
            SplashScreenDisplayer.Status = "Determining available installations for update...";

            instancesToPatchColl = new InstancesToPatchCollection();
            SetUpInstanceToPatchForm();
            instancesToPatchGrid.RowTemplate.Height = RowHeightDataGrid;

            versionOfPatcher.Text = PatchInformationCollection.VersionToBeAfterPatchIsApplied();
            Log.WriteLn(string.Format("Version the software will be at after a patch is ran {0}", versionOfPatcher.Text));
            // The splash screen closes only after scanning and grid setup finish, so it covers the
            // whole startup wait.
            SplashScreenDisplayer.Close();           
        }

        /// <summary>
        /// This method helps prepare the information that will be displayed in the data grid
        /// </summary>
        /// <returns>true or false upon completion</returns>
        bool SetUpInstanceToPatchForm()
        {
            int numberThatCanHavePatchesAvailable = 0;
            int numberAtDesiredVersion = 0;

            #region Valid Instances
            foreach(InstancesToPatch instance in instancesToPatchColl)
            {
                #region Setting up Icons
                // Setup installed Icon
                if (File.Exists(Path.Combine(instance.PathToInstance, @"Programs\app.ico")))
                {
                    // The thumbnail is cut to 32x32 so every row's installed icon has the same
                    // size whatever size the file on disk is. The file's image is disposed so the
                    // file is not held open.
                    using (Image icon = Image.FromFile(Path.Combine(instance.PathToInstance, @"Programs\app.ico")))
                    {
                        instance.InstalledIcon = icon.GetThumbnailImage(32, 32, null, IntPtr.Zero);
                    }
                }
                else
                {
                    instance.InstalledIcon = this.defaultIcon.Images["app.ico"];
                }
                #endregion Setting up Icons

                // An instance already at the target version is marked up to date and never gets
                // patches queued.
                if (instance.Version == PatchInformationCollection.VersionToBeAfterPatchIsApplied())
                {
                    instance.ProgressIconUpdate = this.progressIcons.Images["GreenCheck.ico"];
                    instance.Description = "Instance at Desired Version.";
                    numberAtDesiredVersion++;
                }
                else
                {
                    // The "unable to update" state is the default and is replaced only when a
                    // matching patch is found below.
                    instance.ProgressIconUpdate = this.progressIcons.Images["UnableToUpdate.ico"];
                    instance.Description = "No Patches are Available for this Installed Version.";

                    // Match Version information and find if this installed version has a patch available in the archive
                    foreach (PatchInformation patchInfo in patchInfoCollection)
                    {
                        // The first patch whose version equals the installed version starts the
                        // chain. Each later patch in the collection is then appended by the else
                        // branch, so the result depends on the collection's order. Example:
                        // installed 3.1 with patches 3.0, 3.1, 3.2, 3.3 queues 3.1, 3.2, 3.3.
                        if (instance.Version == patchInfo.PatchInfoVersion)
                        {
                            // A copy with a running program never becomes valid, so none of the
                            // later patches are queued for it either.
                            if (InstanceHasProcessRunning(instance.PathToInstance))
                            {
                                instance.ProgressIconUpdate = this.progressIcons.Images["RedX.ico"];
                                instance.Description = "Instance is not Available for a patch because this instance has a program running from this folder.";
                            }
                            else
                            {
                                instance.IsValidToBePatched = true;                                
                                instance.PatchesToLaunch.Add(patchInfo.PatchInfoVersion);
                                instance.ProgressIconUpdate = this.progressIcons.Images["transparent.ico"];
                                // This is for the first version that matches so it classifies as an update otherwise its cumulative so it'll do the else below
                                instance.Description = AddPatchInformationToTheDescription(patchInfo);   
                                // This count only grows on the starting match, so each instance
                                // counts once however many patches follow.
                                numberThatCanHavePatchesAvailable++;                             
                            }
                        }
                        else
                        {  
                            // This below sets up the installed instance to get all the possible updates from its patch version up to the most recent patch
                            if (instance.IsValidToBePatched == true)
                            {                                
                                // IsValidToBePatched becomes true only at the starting match, so
                                // patches listed before it are skipped.
                                instance.PatchesToLaunch.Add(patchInfo.PatchInfoVersion);
                                instance.Description = instance.Description + AddPatchInformationToTheDescription(patchInfo);
                            }
                        }
                    }
                }
            }
            #endregion Valid Instances

            // There are no instances to patch, hide the proceed button.
            if (numberThatCanHavePatchesAvailable <= 0)
            {
                // With no patchable copies the proceed button is hidden, leaving only cancel.
                ProceedBtn.Visible = false;
            }

            // Changes the updates available field
            updatesAvail.Text = string.Format("({0} available, {1} up-to-date)", numberThatCanHavePatchesAvailable, numberAtDesiredVersion);

            instancesToPatchGrid.DataSource = instancesToPatchColl;
            return true;
        }

        /// <summary>
        /// This method accesses the current process to the OS to check if there is one running out of the paths folder.
        /// </summary>
        /// <param name="pathToInstance"></param>
        /// <returns></returns>
        private bool InstanceHasProcessRunning(string pathToInstance)
        {
            // This scans every process on the machine, so its cost grows with the process count
            // and it runs once for each matching instance.
            Process[] processlist = Process.GetProcesses();
            // Both folders end in a separator so a sibling folder such as "App10" does not match
            // "App1".
            string instanceFolder = pathToInstance.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            foreach (Process theprocess in processlist)
            {
                try
                {
                    // Reading MainModule throws for processes this one may not inspect, such as
                    // system or elevated ones. The catch below skips those, so a program the
                    // updater cannot read is never reported as running.
                    string fileName = theprocess.MainModule.FileName;
                    
                    // Strip off the file name and the remainder is the path that the process came out of.
                    string directoryName = Path.GetDirectoryName(fileName);                                            
                    
                    // We found a match, do not patch this instance.
                    if ((directoryName + Path.DirectorySeparatorChar).StartsWith(instanceFolder, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Log.WriteLn(string.Format("{0} has a process launched from this folder and the instance is not valid for a patch.", pathToInstance));
                        return true;
                    }
                }
                catch
                {
                    // Don't Care Machine will put a "Error getting Module information access is denied" error message, nothing to worry about.
                }
            }

            return false;
        }

        /// <summary>
        /// This method will format the additional information that needs to be displayed when we find a valid patch to be ran on an instance
        /// </summary>
        /// <param name="patchInfo">contains the patch info class that we just found</param>
        /// <returns></returns>
        private string AddPatchInformationToTheDescription(PatchInformation patchInfo)
        {
            StringBuilder newPatchInformation = new StringBuilder();
            newPatchInformation.AppendLine(string.Format("Patch Version {0} will include the following:", patchInfo.PatchInfoVersion));
            
            // Each line is added only when its patch part is present. An empty database name, an
            // empty import list or an empty engine launcher leaves that line out.
            if (patchInfo.DatabaseToUseForDBUpgrade != string.Empty)
                newPatchInformation.AppendLine("A database upgrade to local and network databases.");
            
            if (patchInfo.OfDataFilesToImport.Count > 0)
                newPatchInformation.AppendLine("An import of .ofdata file(s).");

            if (patchInfo.PAEPatchInfo.PAEAppToLaunch != string.Empty)
                newPatchInformation.AppendLine("An upgrade to the PAE design engine.");

            // The trailing blank line separates the blocks when several patches are chained into
            // one description.
            newPatchInformation.AppendLine("");

            return newPatchInformation.ToString();
        }

        /// <summary>
        /// When we are ready to patch check each datagrid row what the checkbox is set at, and if its valid to be ran.
        /// Call the patchInfoCollection with the instance to Patch.
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void ProceedBtn_Click(object sender, EventArgs e)
        {
            // Check if there is anything in the grid
            if (instancesToPatchGrid.RowCount > 0)
            {
                // Hide the viewing window show the user something is happening
                this.Hide();

                // Cycle around the Instances status to patch
                for (int rowIndex = 0; rowIndex < instancesToPatchGrid.RowCount; rowIndex++)
                {
                    // Rows are read through the bound item, so the checkbox state comes from each
                    // instance's IsChecked property.
                    InstancesToPatch instanceToPatch = (InstancesToPatch)instancesToPatchGrid.Rows[rowIndex].DataBoundItem;

                    if (instanceToPatch.IsChecked)
                    {
                        // Cycle around the Instances list of possible patches that are available for launching
                        foreach (string patchToRun in instanceToPatch.PatchesToLaunch)
                        {
                            // Find the patch that was set to see if its the one that we're searching for
                            foreach (PatchInformation patchInfo in patchInfoCollection)
                            {
                                // Patches run in the order they were queued for the instance,
                                // oldest first, each once per match in the collection.
                                if (patchToRun == patchInfo.PatchInfoVersion)
                                {
                                    Log.WriteLn(string.Format("\r\nRunning patch {0} on {1}", patchToRun, instanceToPatch.PathToInstance));
                                    patchInfo.RunPatchOnInstance(instanceToPatch.PathToInstance);
                                }
                            }
                        }
                    }
                }
            }

            // After the above patches have been ran, go back and make the coll all fresh/clean
            instancesToPatchColl = new InstancesToPatchCollection();
            // The collection and the grid are rebuilt so versions, icons and validity reflect the
            // state after patching.
            SetUpInstanceToPatchForm();

            // Now that new information has been created for current instances, make the form visible again
            this.Show();
        }

        /// <summary>
        /// Toggles the checkbox of the current row when that row is valid to be patched
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void instancesToPatchGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // EditMode is programmatic, so the checkbox only changes through this toggle, and only
            // on valid rows.
            if (((DataGridView)sender).CurrentCell is DataGridViewCheckBoxCell && (((InstancesToPatch)instancesToPatchGrid.CurrentRow.DataBoundItem).IsValidToBePatched == true))
            {
                ((DataGridViewCheckBoxCell)((DataGridView)sender).CurrentCell).Value = !(bool)((DataGridViewCheckBoxCell)((DataGridView)sender).CurrentCell).Value;
            }
        }

        /// <summary>
        /// Anytime that we select a row in the data grid we want to display its description.
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void instancesToPatchGrid_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null when the selection is cleared, such as during a data source
            // rebind, and the description is then left as it is.
            if (((DataGridView)sender).CurrentRow != null)
                descriptionOfPatch.Text = ((InstancesToPatch)((DataGridView)sender).CurrentRow.DataBoundItem).Description;
        }

        /// <summary>
        /// Right before a row is drawn we want to determine if the row is available to be patched, we want to grey out the logic prior to the row unable to be clicked
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void instancesToPatchGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if (((InstancesToPatch)instancesToPatchGrid.Rows[e.RowIndex].DataBoundItem).IsValidToBePatched == false)
            {
                // Rows that cannot be patched are greyed across all five columns before they are
                // drawn.
                instancesToPatchGrid.Rows[e.RowIndex].Cells[0].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[1].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[2].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[3].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[4].Style.BackColor = Color.Gainsboro;
            }
        }

        /// <summary>
        /// Right as the cell is created, hide the check mark if it'll shift up and down to center.  Did this because writing checkbox styles 
        /// was too long.
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void instancesToPatchGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // We need to see if was able to be patched or not
            for (int currRow = 0; currRow < instancesToPatchGrid.RowCount; currRow++)
            {
                // Every row is checked for every painted cell, so the work grows with rows times
                // cells. Only the checkbox cell of an invalid row is painted as background alone,
                // which hides its checkbox.
                if (((InstancesToPatch)instancesToPatchGrid.Rows[currRow].DataBoundItem).IsValidToBePatched == false)
                {
                    if (e.ColumnIndex == 0 && e.RowIndex == currRow)
                    {
                        // Setting Handled stops the default painting, so no checkbox glyph is
                        // drawn over the background.
                        e.PaintBackground(e.ClipBounds, true);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Right after the row is drawn we want to determine if the row is available to be patched, we want to grey out the logic prior to the row unable to be clicked
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void instancesToPatchGrid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Gray Out Row because its not valid to be patched.  Left column is drawn after Cell Paint is run, so we attempted to draw over it here.
            if (((InstancesToPatch)instancesToPatchGrid.Rows[e.RowIndex].DataBoundItem).IsValidToBePatched == false)
            {
                // This repeats the pre-paint greying so that the style is set on the row again
                // after it is drawn.
                instancesToPatchGrid.Rows[e.RowIndex].Cells[0].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[1].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[2].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[3].Style.BackColor = Color.Gainsboro;
                instancesToPatchGrid.Rows[e.RowIndex].Cells[4].Style.BackColor = Color.Gainsboro;
            }
        }
        #endregion Private

        #region Private - Helper methods

        /// <summary>
        /// Method to close the application
        /// </summary>
        /// <param name="sender">provides reference to the object</param>
        /// <param name="e">provides reference to the events</param>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }                

        /// <summary>
        /// Supporting method to return a default icon
        /// </summary>
        /// <returns>returns a default icon</returns>
        public Image DefaultImage()
        {
            return this.defaultIcon.Images["app.ico"];
        }
        #endregion Private - Helper methods
    }
}
