/*
 * Checks the patcher's rules piece by piece, mostly by calling InstancesToPatchCollection,
 * PatchInformation and PatchInformationCollection directly rather than through the form. Several
 * tests set the static PatchInformationCollection.tempFolder themselves to point these classes at
 * an ini or a zip under StandIns.Root. A private unzip method is reached through reflection, and
 * launches are read back from the record file.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using CumulativePatch;
using Xunit;

/// <summary>
/// The rules the jobs rest on: which copies are listed, how a chain is queued, how a patch section
/// is read and which steps a patch skips.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Writes PatchInfoFile.ini into a new folder under Root and returns that folder, which the
    /// tests then use as the patch folder.
    /// </summary>
    static string WriteIni(string name, string text)
    {
        string dir = Path.Combine(StandIns.Root, name);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "PatchInfoFile.ini"), text);
        return dir;
    }

    [Fact]
    public void OnlyCopiesWithUIExeAndOFSDatAtTheFinalMajorMinorAreListed()
    {
        StandIns.Reset();
        string kept = StandIns.Copy("kept", "3.5.0.9");
        StandIns.Copy("otherMinor", "3.6.4.0");
        StandIns.Copy("otherMajor", "4.5.4.0");
        File.Delete(Path.Combine(StandIns.Copy("noOFS", "3.5.4.0"), "Programs", "OFS.dat"));
        File.Delete(Path.Combine(StandIns.Copy("noUI", "3.5.4.0"), "Programs", "UI.exe"));
        StandIns.Run("rm", "-rf", StandIns.Copy("gone", "3.5.4.0"));
        // The final version is taken from the trypatch ini in this folder.
        PatchInformationCollection.tempFolder = Path.Combine(StandIns.Stubs, "trypatch");

        Assert.Equal(new[] { kept }, new InstancesToPatchCollection().Cast<InstancesToPatch>().Select(c => c.PathToInstance));
        // With the registry folder deleted the Instances key is gone, and the collection comes
        // back empty instead of throwing.
        StandIns.Run("rm", "-rf", Path.Combine(StandIns.Root, "reg"));
        Assert.Empty(new InstancesToPatchCollection());
    }

    [Fact]
    public void UnzipCreatesTheFolderOfANestedFile()
    {
        StandIns.Reset();
        string zipped = Path.Combine(StandIns.Root, "zipped");
        Directory.CreateDirectory(Path.Combine(zipped, "sub"));
        File.WriteAllText(Path.Combine(zipped, "sub", "Nested.ofdata"), "data");
        // The zip holds sub/Nested.ofdata, so the unzip has to create the sub folder before
        // writing the file.
        new FastZip().CreateZip(Path.Combine(StandIns.Root, "PatchFiles.zip"), zipped, true, null);
        PatchInformationCollection.tempFolder = StandIns.Root;

        // GetUninitializedObject skips the constructor, so only the unzip step runs, reading
        // PatchFiles.zip from tempFolder.
        typeof(PatchInformationCollection).GetMethod("UnZipResourcesInTempFolder", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(FormatterServices.GetUninitializedObject(typeof(PatchInformationCollection)), null);
        Assert.Equal("data", File.ReadAllText(Path.Combine(StandIns.Root, "sub", "Nested.ofdata")));
    }

    [Fact]
    public void ChainStartsAtTheInstalledVersionAndSkipsEarlierPatches()
    {
        StandIns.Reset();
        string copy = StandIns.Copy("copy", "3.5.2.0");
        using (StandIns.TryPatchFiles())
        {
            StandIns.RunPatcher(form =>
            {
                InstancesToPatch row = StandIns.Row(StandIns.Find<System.Windows.Forms.DataGridView>(form, "instancesToPatchGrid"), copy);
                Assert.Equal(new[] { "3.5.2.0", "3.5.3.0" }, row.PatchesToLaunch.Cast<string>());
                Assert.StartsWith("Patch Version 3.5.2.0 will include", row.Description);
            });
        }
    }

    [Fact]
    public void SectionReadingStopsAtGapsStripsMdfAndReadsPAEKeysOnlyWithPAEUpdate()
    {
        // In NoPAE, OfDataFilesToImport2 is absent, so reading stops after 1. 3rdPartyAppToExecute
        // starts at 2, so no app is read. PAEProductDatabase is ignored because there is no
        // PAEUpdate key.
        string dir = WriteIni("sections", "[NoPAE]\nDatabaseToUse=Main.mdf\nOfDataFilesToImport1=a.ofdata\nOfDataFilesToImport3=c.ofdata\n3rdPartyAppToExecute2=Tool.exe\nPAEProductDatabase=Product.mdf\n"
            + "[PAE]\nPAEUpdate=PAESetup.exe\nPAEProductDatabase=Product.mdf\nPAESystemDatabase=System.mdf\nPAEACMDataFile=ACM.dat\n");

        PatchInformation noPAE = new PatchInformation(dir, "NoPAE");
        // The .mdf extension is dropped, so Main.mdf becomes Main.
        Assert.Equal("Main", noPAE.DatabaseToUseForDBUpgrade);
        Assert.Equal(new[] { "a.ofdata" }, noPAE.OfDataFilesToImport.Cast<string>());
        Assert.Empty(noPAE.ThirdPartyAppsToLaunch);
        Assert.Equal("", noPAE.PAEPatchInfo.PAEAppToLaunch + noPAE.PAEPatchInfo.PAEProductDatabase);
        PAEPatchInformation pae = new PatchInformation(dir, "PAE").PAEPatchInfo;
        Assert.Equal(new[] { "PAESetup.exe", "Product.mdf", "System.mdf", "ACM.dat" }, new[] { pae.PAEAppToLaunch, pae.PAEProductDatabase, pae.PAESystemDatabase, pae.PAEACMDataFile });
    }

    [Fact]
    public void StepsWhoseFilesAreAbsentAreSkipped()
    {
        StandIns.Reset();
        string copy = StandIns.Copy("copy", "3.5.1.0");
        string config = File.ReadAllText(Path.Combine(copy, "Programs", "MaterialManagement.exe.config"));
        // Every step names a file that is not in this folder, so the run launches nothing and
        // leaves the config untouched.
        PatchInformationCollection.tempFolder = WriteIni("absent", "[Absent]\nRTPatchToLaunch=RTPatch.exe\nPAEUpdate=PAESetup.exe\n3rdPartyAppToExecute1=Tool.exe\nDatabaseToUse=Main.mdf\nOfDataFilesToImport1=Missing.ofdata\n");

        new PatchInformation(PatchInformationCollection.tempFolder, "Absent").RunPatchOnInstance(copy);
        Assert.Empty(StandIns.RecordLines());
        Assert.Equal(config, File.ReadAllText(Path.Combine(copy, "Programs", "MaterialManagement.exe.config")));
    }

    [Fact]
    public void ArgumentsKeepATempFolderWithSpacesWhole()
    {
        StandIns.Reset();
        string copy = StandIns.Copy("copy", "3.5.1.0");
        string programs = Path.Combine(copy, "Programs");
        // The folder name contains a space, yet DBUpgrade still receives the temp folder plus a
        // trailing backslash as one argument.
        string temp = PatchInformationCollection.tempFolder = WriteIni("temp folder", "[Spaces]\nDatabaseToUse=Main.mdf\nOfDataFilesToImport1=Parts.ofdata\n");
        // Empty files are enough here, since each step needs only its file to be present.
        File.WriteAllText(Path.Combine(temp, "Main.mdf"), "");
        File.WriteAllText(Path.Combine(temp, "Parts.ofdata"), "");

        new PatchInformation(temp, "Spaces").RunPatchOnInstance(copy);
        Assert.Equal(new[] { "DBUpgrade.exe | " + temp + "\\, Main, 8-18-08, Patch | " + programs, "OfDataImport.exe | Yes, No, |0|, |0|, " + temp + "/Parts.ofdata | " + programs }, StandIns.RecordLines());
    }
}
