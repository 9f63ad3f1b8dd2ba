/*
 * Drives the whole patcher end to end. Each test uses StandIns to build a registry and installed
 * copies, starts RunPatch.Main on a UI thread through StandIns.RunPatcher, and then inspects or
 * clicks the live form while it is shown. RunOnPatchableAndCurrent sets up the common pair, one
 * copy below and one at the final version, with the trypatch patch files in place. Cell clicks are
 * raised through DataGridView's protected mouse handlers, and launched programs are checked
 * through the lines they append to the record file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CumulativePatch;
using Xunit;

/// <summary>
/// One test for each job, each through RunPatch and the form on the stand-ins of stubs/.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Descriptions join their lines with Environment.NewLine, so the expected texts are built with
    /// the same separator.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// Raises mouse down, up and click at the cell's centre through reflection, because a grid cell
    /// has no PerformClick and the grid only changes the current row or toggles a checkbox from its
    /// own mouse handlers.
    /// </summary>
    static void Click(DataGridView grid, int column, int row)
    {
        // An undisplayed cell gives an empty rectangle, so the click would land at 0,0 instead of
        // on the cell.
        Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
        foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
        {
            typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
        }
    }

    /// <summary>
    /// Runs the patcher on a patchable copy and one at the final version, handing the test the
    /// form, its grid and the two copies' rows.
    /// </summary>
    static void RunOnPatchableAndCurrent(Action<CumulativePatchForm, DataGridView, DataGridViewRow, DataGridViewRow> test)
    {
        StandIns.Reset();
        string patchable = StandIns.Copy("patchable", "3.5.3.0");
        string current = StandIns.Copy("current", "3.5.4.0");
        // Disposing the stream at the end of the using releases PatchFiles.zip only after the
        // patcher has closed.
        using (StandIns.TryPatchFiles())
        {
            StandIns.RunPatcher(form =>
            {
                DataGridView grid = StandIns.Find<DataGridView>(form, "instancesToPatchGrid");
                test(form, grid, StandIns.GridRow(grid, patchable), StandIns.GridRow(grid, current));
            });
        }
    }

    [Fact]
    public void StartShowsTheShippedPatchVersionAndNoCopies()
    {
        StandIns.Reset();
        StandIns.RunPatcher(form =>
        {
            Assert.Equal("3.5.1.0", StandIns.Find<Label>(form, "versionOfPatcher").Text);
            Assert.Equal("(0 available, 0 up-to-date)", StandIns.Find<Label>(form, "updatesAvail").Text);
            Assert.False(StandIns.Find<Button>(form, "ProceedBtn").Visible);
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "PatchFiles.zip")));
            string log = File.ReadAllText(Path.Combine(Application.StartupPath, "CumulativePatch.log"));
            Assert.Contains("Starting Cumulative Patch", log);
            Assert.Contains("The Final Version Number after this patch is applied is 3.5.1.0", log);
        });
    }

    [Fact]
    public void ListClassifiesEachCopy()
    {
        StandIns.Reset();
        string patchable = StandIns.Copy("patchable", "3.5.1.0", true);
        string current = StandIns.Copy("current", "3.5.4.0");
        string noPatch = StandIns.Copy("noPatch", "3.5.0.5");
        string busy = StandIns.Copy("busy", "3.5.2.0");
        // Running a program from the copy's Programs folder is what makes that copy busy and keeps
        // it out of patching.
        File.Copy("/bin/sleep", Path.Combine(busy, "Programs", "sleep"));
        using (StandIns.TryPatchFiles())
        using (System.Diagnostics.Process running = System.Diagnostics.Process.Start(Path.Combine(busy, "Programs", "sleep"), "60"))
        {
            StandIns.RunPatcher(form =>
            {
                DataGridView grid = StandIns.Find<DataGridView>(form, "instancesToPatchGrid");
                Assert.Equal(4, grid.RowCount);
                InstancesToPatch row = StandIns.Row(grid, patchable);
                Assert.True(row.IsValidToBePatched);
                Assert.Equal(new[] { "3.5.1.0", "3.5.2.0", "3.5.3.0" }, row.PatchesToLaunch.Cast<string>());
                Assert.Equal("Patch Version 3.5.1.0 will include the following:" + NL + "A database upgrade to local and network databases." + NL + "An import of .ofdata file(s)." + NL + NL
                    + "Patch Version 3.5.2.0 will include the following:" + NL + "An upgrade to the PAE design engine." + NL + NL
                    + "Patch Version 3.5.3.0 will include the following:" + NL + "A database upgrade to local and network databases." + NL + NL, row.Description);
                // The icon flag gives this copy its own 32-pixel icon; the busy copy, made without
                // it, shows a 16 by 16 one.
                Assert.Equal(new Size(32, 32), row.InstalledIcon.Size);
                Assert.Equal("Instance at Desired Version.", StandIns.Row(grid, current).Description);
                Assert.Equal("No Patches are Available for this Installed Version.", StandIns.Row(grid, noPatch).Description);
                Assert.Equal("Instance is not Available for a patch because this instance has a program running from this folder.", StandIns.Row(grid, busy).Description);
                Assert.Empty(StandIns.Row(grid, busy).PatchesToLaunch);
                Assert.Equal(new Size(16, 16), StandIns.Row(grid, busy).InstalledIcon.Size);
                // Column 4 has a value on every row, whichever class the copy falls into.
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.NotNull(r.Cells[4].Value));
                Assert.Equal("3.5.4.0", StandIns.Find<Label>(form, "versionOfPatcher").Text);
                Assert.Equal("(1 available, 1 up-to-date)", StandIns.Find<Label>(form, "updatesAvail").Text);
                Assert.True(StandIns.Find<Button>(form, "ProceedBtn").Visible);
            });
            // Ends the 60-second process once the form has closed, before the using disposes it.
            running.Kill();
        }
    }

    [Fact]
    public void SelectingARowShowsItsDescription()
    {
        RunOnPatchableAndCurrent((form, grid, patchable, current) =>
        {
            TextBox details = StandIns.Find<TextBox>(form, "descriptionOfPatch");
            // A click in column 2 makes that row current, and the details box shows the current
            // copy's description.
            Click(grid, 2, current.Index);
            Assert.Equal("Instance at Desired Version.", details.Text);
            Click(grid, 2, patchable.Index);
            Assert.Equal("Patch Version 3.5.3.0 will include the following:" + NL + "A database upgrade to local and network databases." + NL + NL, details.Text);
        });
    }

    [Fact]
    public void CheckboxTicksOnlyPatchableRows()
    {
        RunOnPatchableAndCurrent((form, grid, patchable, current) =>
        {
            grid.Refresh();
            Click(grid, 0, patchable.Index);
            Assert.True(((InstancesToPatch)patchable.DataBoundItem).IsChecked);
            Click(grid, 0, patchable.Index);
            Assert.False(((InstancesToPatch)patchable.DataBoundItem).IsChecked);
            // The up-to-date copy's checkbox ignores the click and is shaded Gainsboro, while the
            // patchable row keeps its normal colour.
            Click(grid, 0, current.Index);
            Assert.False(((InstancesToPatch)current.DataBoundItem).IsChecked);
            Assert.Equal(Color.Gainsboro, current.Cells[0].Style.BackColor);
            Assert.NotEqual(Color.Gainsboro, patchable.Cells[0].Style.BackColor);
        });
    }

    [Fact]
    public void ProceedRunsTheTickedCopysPatchesInOrderThenListsAgain()
    {
        StandIns.Reset();
        string ticked = StandIns.Copy("ticked", "3.5.1.0");
        string unticked = StandIns.Copy("unticked", "3.5.2.0");
        using (StandIns.TryPatchFiles())
        {
            StandIns.RunPatcher(form =>
            {
                DataGridView grid = StandIns.Find<DataGridView>(form, "instancesToPatchGrid");
                Click(grid, 0, StandIns.GridRow(grid, ticked).Index);
                StandIns.Find<Button>(form, "ProceedBtn").PerformClick();

                string temp = Application.StartupPath;
                string programs = Path.Combine(ticked, "Programs");
                string[] record = StandIns.RecordLines();
                // Each record line holds the program name, its arguments joined by commas and its
                // working directory, separated by bars.
                Assert.Equal(new[] { "RTPatch.exe", "DBUpgrade.exe", "OfDataImport.exe", "PAESetup.exe", "ThirdParty.exe", "ThirdParty2.exe", "RTPatch.exe", "ThirdParty.exe", "DBUpgrade.exe" }, record.Select(line => line.Split('|')[0].Trim()));
                // RTPatch gets no arguments and runs in the copy's Programs folder.
                Assert.Equal("RTPatch.exe |  | " + programs, record[0]);
                // OfDataImport gets its fixed leading arguments followed by each .ofdata file in
                // the temp folder, in the order the patch lists them.
                Assert.Equal("OfDataImport.exe | Yes, No, |0|, |0|, " + temp + "/Parts.ofdata, " + temp + "/Tools.ofdata | " + programs, record[2]);
                // The PAE installer runs quietly with /qn from the test's working directory, not
                // from Programs.
                Assert.Equal("PAESetup.exe | /qn | " + Environment.CurrentDirectory, record[3]);
                string log = File.ReadAllText(Path.Combine(temp, "CumulativePatch.log"));
                // The log keeps the command line exactly as the patcher composes it, with
                // backslashes and the quoted temp folder.
                Assert.Contains("Running DBUprade.exe with an command line of " + ticked + "/Programs\\DBUpgrade.exe \"" + temp + "\\\\\" Main 8-18-08 Patch", log);
                Assert.Contains("Running patch 3.5.2.0 on " + ticked, log);
                // The PAE patch points MaterialManagement.exe.config at the PAE databases under
                // the common program files folder and at ACM.dat in the copy's Programs folder.
                string config = File.ReadAllText(Path.Combine(programs, "MaterialManagement.exe.config"));
                string pae = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\bribeLio\\PAE\\";
                Assert.Contains("\"" + pae + "Product.mdf\"", config);
                Assert.Contains("\"" + pae + "System.mdf\"", config);
                Assert.Contains("\"" + ticked + "\\Programs\\ACM.dat\"", config);

                // After the run the form is shown again with a rebuilt list: the ticked row comes
                // back unticked and both copies still count as available.
                Assert.True(form.Visible);
                Assert.False(StandIns.Row(grid, ticked).IsChecked);
                Assert.Equal("(2 available, 0 up-to-date)", StandIns.Find<Label>(form, "updatesAvail").Text);
            });
        }
    }

    [Fact]
    public void CancelClosesTheProgram()
    {
        StandIns.Reset();
        // Kept outside the callback so that disposal can be checked after RunPatcher's thread has
        // ended.
        CumulativePatchForm shown = null;
        StandIns.RunPatcher(form =>
        {
            shown = form;
            StandIns.Find<Button>(form, "CancelBtn").PerformClick();
        });
        Assert.True(shown.IsDisposed);
    }
}
