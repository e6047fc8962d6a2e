/*
 * Runs a bash setup script and then SetupHelper.exe against a temporary R home and a temporary
 * Mono registry folder. It then checks the R commands logged in Rcmd.log and the files that ended
 * up in the R library and bin folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class SetupHelperTests
{
    [Fact]
    public void InstallsThePackagesIntoTheStandInR()
    {
        // Walks up from the test output folder until it reaches the folder holding the solution
        // file, where the setup script lives.
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "DalreVia.sln"))) root = Path.GetDirectoryName(root);
        string work = Path.Combine(Path.GetTempPath(), "setuphelper-" + Guid.NewGuid().ToString("N"));
        string rHome = Path.Combine(work, "rhome"), registry = Path.Combine(work, "registry");
        string exeFolder = AppDomain.CurrentDomain.BaseDirectory;
        try {
            // The script receives the R home and the executable folder. Both processes get the
            // same registry folder through Run.
            Run("bash", "\"" + Path.Combine(root, "stubs", "R", "setup.sh") + "\" \"" + rHome + "\" \"" + exeFolder + "\"", registry);
            Run(Path.Combine(exeFolder, "SetupHelper.exe"), "", registry);

            // The four packages are removed first, then installed in the same order from the zip
            // files in the R folder next to the executables.
            string[] expected = {
                "REMOVE Rserve", "REMOVE vegan", "REMOVE permute", "REMOVE lattice",
                "INSTALL " + Path.Combine(exeFolder, "R", "Rserve_1.8-10.zip"), "INSTALL " + Path.Combine(exeFolder, "R", "vegan_2.6-2.zip"),
                "INSTALL " + Path.Combine(exeFolder, "R", "permute_0.9-7.zip"), "INSTALL " + Path.Combine(exeFolder, "R", "lattice_0.20-45.zip") };
            Assert.Equal(expected, File.ReadAllLines(Path.Combine(rHome, "Rcmd.log")));
            foreach (string package in new[] { "Rserve", "vegan", "permute", "lattice" })
                Assert.True(File.Exists(Path.Combine(rHome, "library", package, "DESCRIPTION")), package);
            foreach (string file in new[] { "Rserve.exe", "Rserve_d.exe", "Rserv.cfg" })
                Assert.True(File.Exists(Path.Combine(rHome, "bin", "x64", file)), file);
        }
        finally {
            // Deletes the R home and the registry together, even when an assertion fails.
            Directory.Delete(work, true);
        }
    }

    private static void Run(string fileName, string arguments, string registry)
    {
        var info = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardError = true };
        info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
        using (Process process = Process.Start(info)) {
            // Standard error is read to its end before waiting, so a full pipe cannot block the
            // child.
            string errors = process.StandardError.ReadToEnd();
            // A process that runs longer than a minute fails the test.
            Assert.True(process.WaitForExit(60000));
            Assert.True(process.ExitCode == 0, errors);
            // Any output on standard error fails the test, even with exit code 0.
            Assert.Equal("", errors);
        }
    }
}
