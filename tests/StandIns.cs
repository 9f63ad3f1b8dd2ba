using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CumulativePatch;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes a test's stand-in registry, copies and patch files with the scripts in stubs/, and runs
/// the patcher as RunPatch starts it.
/// </summary>
static class StandIns
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "CumulativePatchTests");
    public static readonly string Record = Path.Combine(Root, "record.txt");
    public static readonly string Stubs = FindStubs();

    static string FindStubs()
    {
        DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
        {
            dir = dir.Parent;
        }
        return Path.Combine(dir.FullName, "stubs");
    }

    /// <summary>
    /// Starts a test with an empty Instances key and an empty record of launched programs.
    /// </summary>
    public static void Reset()
    {
        Run("rm", "-rf", Root);
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "reg"));
        Environment.SetEnvironmentVariable("CUMULATIVEPATCH_RECORD", Record);
        Run("sh", Path.Combine(Stubs, "registry.sh"), Path.Combine(Root, "reg"));
    }

    public static string Copy(string name, string version, bool icon = false)
    {
        string folder = Path.Combine(Root, name);
        Run("sh", Path.Combine(Stubs, "instance.sh"), Path.Combine(Root, "reg"), folder, version, icon ? "icon" : "");
        return folder;
    }

    /// <summary>
    /// Puts the patch files of stubs/trypatch beside the exe and holds PatchFiles.zip open, so the
    /// patcher cannot write its shipped zip over them and reads these instead.
    /// </summary>
    public static FileStream TryPatchFiles()
    {
        Run("sh", Path.Combine(Stubs, "trypatch.sh"), Application.StartupPath);
        return new FileStream(Path.Combine(Application.StartupPath, "PatchFiles.zip"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
    }

    public static string[] RecordLines()
    {
        return File.Exists(Record) ? File.ReadAllLines(Record) : new string[0];
    }

    public static void Run(string program, params string[] args)
    {
        using (Process process = Process.Start(new ProcessStartInfo(program, string.Join(" ", args.Select(a => "\"" + a + "\""))) { UseShellExecute = false }))
        {
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }

    public static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true)[0];
    }

    public static DataGridViewRow GridRow(DataGridView grid, string folder)
    {
        return grid.Rows.Cast<DataGridViewRow>().Single(r => ((InstancesToPatch)r.DataBoundItem).PathToInstance == folder);
    }

    public static InstancesToPatch Row(DataGridView grid, string folder)
    {
        return (InstancesToPatch)GridRow(grid, folder).DataBoundItem;
    }

    /// <summary>
    /// Runs RunPatch.Main on its own thread and, once the main window shows, hands it to the test on
    /// that thread, then presses Cancel. Fails when Main throws or the window stays open.
    /// </summary>
    public static void RunPatcher(Action<CumulativePatchForm> test)
    {
        Exception failure = null;
        Thread ui = new Thread(() =>
        {
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                CumulativePatchForm form = Application.OpenForms.OfType<CumulativePatchForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                {
                    return;
                }
                Application.Idle -= idle;
                try
                {
                    test(form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                if (!form.IsDisposed)
                {
                    Find<Button>(form, "CancelBtn").PerformClick();
                }
            };
            ThreadExceptionEventHandler thrown = (sender, e) =>
            {
                failure = failure ?? e.Exception;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    open.Dispose();
                }
            };
            Application.Idle += idle;
            Application.ThreadException += thrown;
            try
            {
                typeof(RunPatch).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            catch (TargetInvocationException ex)
            {
                failure = failure ?? ex.InnerException;
            }
            finally
            {
                Application.Idle -= idle;
                Application.ThreadException -= thrown;
            }
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "The patcher's window did not close.");
        if (failure != null)
        {
            ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }
}
