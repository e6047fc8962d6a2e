/*
 * Finds the newest R installation for the current process bitness in the local-machine registry.
 * It then uses that installation's Rcmd.exe to remove and reinstall the Rserve, vegan, permute and
 * lattice packages from zip files in an R folder beside this assembly. Main runs each Rcmd call to
 * completion before the next. The Rserve executables and configuration are copied into R's bin
 * folder only after the Rserve install. Failures are not thrown but recorded in static fields by
 * the output handler, ExecuteCommand and the copy step, and Main reports them in one message box
 * at the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SetupHelper {
    public static class SetupHelper {
        /// <summary>
        /// Set by a non-zero INSTALL exit code, by an insufficient-rights line in Rcmd output, or
        /// by a copy failure that is not access-related; it takes precedence over accessDenied when
        /// Main reports.
        /// </summary>
        private static bool installWithError;
        /// <summary>
        /// Set only when a Rserve copy throws with the access-denied message text; it is reported
        /// only if installWithError stays false.
        /// </summary>
        private static bool accessDenied;
        /// <summary>
        /// Holds the latest failure text, so a later failure overwrites an earlier one.
        /// </summary>
        private static string errorMessage;
        /// <summary>
        /// Filled in Main from the registry before any copying; the copy helpers build every bin
        /// and library path from it.
        /// </summary>
        private static string installationPath;

        public static void Main(string[] args) {
            RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\R-core");
            if (rkey == null) {
                _ = MessageBox.Show("Auf diesem System ist R nicht richtig installiert!\nBitte wenden Sie sich an Ihren Systemadministrator.", "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            bool is64BitProcess = Environment.Is64BitProcess;
            // A 64-bit process reads the R64 key and a 32-bit one reads R, so the chosen R build
            // matches the process bitness.
            RegistryKey productKey = rkey.OpenSubKey(is64BitProcess ? "R64" : "R");
            if (productKey == null) {
                _ = MessageBox.Show("Auf diesem System ist R nicht richtig installiert!\nBitte wenden Sie sich an Ihren Systemadministrator.", "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Version latestVersion = null;
            bool noVersion = true;
            // Any exception here, such as a subkey name that Version cannot parse, is swallowed;
            // noVersion or the still-empty installationPath then leads to the version error below.
            try {
                string[] subKeys = productKey.GetSubKeyNames();
                if (subKeys.Length > 0) {
                    latestVersion = new Version(subKeys.First());
                    // Versions compare numerically, so between subkeys 4.9.0 and 4.10.0 the loop
                    // keeps 4.10.0, where a string order would keep 4.9.0.
                    foreach (string subKey in subKeys) {
                        Version curVersion = new Version(subKey);
                        if (curVersion > latestVersion) {
                            latestVersion = curVersion;
                        }
                    }

                    noVersion = false;

                    /// Retrieves the installation path.
                    installationPath = (string)Registry.GetValue(Path.Combine(productKey.Name, latestVersion.ToString()), "InstallPath", -1);
                    // Registry.GetValue takes a full key name, so productKey.Name, which starts
                    // with the hive name, is joined with the version subkey; it returns null when
                    // that key does not exist.
                    if (installationPath == null) {
                        _ = MessageBox.Show("Auf diesem System ist R nicht richtig installiert!\nDas R-Installationsverzeichnis kann nicht ermittelt werden.\nBitte wenden Sie sich an Ihren Systemadministrator.", "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            catch (Exception) {
            }

            if (noVersion || string.IsNullOrEmpty(installationPath)) {
                _ = MessageBox.Show("Auf diesem System ist R nicht richtig installiert!\nDie R-Version kann nicht ermittelt werden.\nBitte wenden Sie sich an Ihren Systemadministrator.", "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            /// Constructs the required paths.
            string pathBin = Path.Combine(installationPath, "bin");
            // R before 2.12 keeps Rcmd.exe directly in bin, and later builds use an architecture
            // folder. For 4.2.1 in a 64-bit process this gives <path>\bin\x64\Rcmd.exe; for 2.11.1
            // it gives <path>\bin\Rcmd.exe.
            string command = Path.Combine(latestVersion < new Version(2, 12) ? pathBin : Path.Combine(pathBin, is64BitProcess ? "x64" : "i386"), "Rcmd.exe");

            // The package zips are expected in an R folder next to the running executable, with
            // their versions fixed in the file names.
            string assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string templateFolder = Path.Combine(assemblyLocation, "R");
            string rserveSource = Path.Combine(templateFolder, "Rserve_1.8-10.zip");
            string veganSource = Path.Combine(templateFolder, "vegan_2.6-2.zip");
            string permuteSource = Path.Combine(templateFolder, "permute_0.9-7.zip");
            string latticeSource = Path.Combine(templateFolder, "lattice_0.20-45.zip");

            /// Removes required packages
            ExecuteCommand(command, " REMOVE Rserve");
            // ExecuteCommand ignores the exit codes of REMOVE runs, so removing a package that is
            // not installed raises no error.
            ExecuteCommand(command, " REMOVE vegan");
            ExecuteCommand(command, " REMOVE permute");
            ExecuteCommand(command, " REMOVE lattice");

            // Rserve is installed before the copy step because InstallRServe takes Rserve.exe and
            // Rserve_d.exe from the library\Rserve\libs folder this install creates.
            ExecuteCommand(command, " INSTALL \"" + rserveSource + "\"");

            // The copy targets the x64 folders whatever the process bitness.
            InstallRServe(templateFolder);

            ExecuteCommand(command, " INSTALL \"" + veganSource + "\"");
            ExecuteCommand(command, " INSTALL \"" + permuteSource + "\"");
            ExecuteCommand(command, " INSTALL \"" + latticeSource + "\"");

            // Only one message is shown: a recorded install error wins over an access problem, and
            // with neither flag set the program ends without a message.
            if (installWithError) {
                _ = MessageBox.Show("Die Installation der notwendigen R-Pakete konnte nicht durchgeführt werden!" + "\n\n" + "Bitte wenden Sie sich an Ihren Systemadministrator." + Environment.NewLine + "Hinweis: " + errorMessage, "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (accessDenied) {
                _ = MessageBox.Show("Die Installation der notwendigen R-Pakete konnte nicht durchgeführt werden!" + "\n" + "Der Zugriff auf eine Datei wurde verweigert. Dies ist i.d.R. der Fall, wenn" + "\n" + "die Datei geöffnet ist, bzw. der Prozess läuft." + "\n\n" + "Bitte wenden Sie sich an Ihren Systemadministrator.", "Fehler bei der Installation der Zusatzmodule für R", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static void ExecuteCommand(string command, string argument) {
            // Redirection requires UseShellExecute to be false; both streams feed DataReceived
            // line by line once the asynchronous reads start.
            var processInfo = new ProcessStartInfo {
                FileName = command,
                Arguments = argument,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };

            var process = new Process { StartInfo = processInfo };
            process.ErrorDataReceived += DataReceived;
            process.OutputDataReceived += DataReceived;
            process.EnableRaisingEvents = true;
            // The Begin…ReadLine calls must follow Start; reading both streams asynchronously
            // keeps a full pipe buffer from stalling Rcmd before it exits.
            _ = process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Waits until R CMD has finished, so removals and installs never overlap.
            process.WaitForExit();
            // TrimStart is needed because every argument begins with a space. A failed install
            // with code 1 yields "Rcmd INSTALL "<zip>" endete mit Code 1".
            if (process.ExitCode != 0 && argument.TrimStart().StartsWith("INSTALL")) {
                installWithError = true;
                errorMessage = "Rcmd" + argument + " endete mit Code " + process.ExitCode;
            }
        }

        private static void InstallRServe(string templateFolder) {
            // Any exception stops the remaining steps, so a failed binary copy also skips the
            // configuration copy.
            try {
                Console.WriteLine("Kopiere Rserve...");
                CopyRserveBinaries("x64");
                CopyRserveConfiguration(templateFolder, "x64");
            }
            catch (Exception ex) {
                // The check matches the English text of the framework's access-denied messages,
                // such as when a running Rserve.exe cannot be deleted; every other exception
                // becomes an install error carrying its message.
                if (ex.Message.Contains("Access to the path")) {
                    accessDenied = true;
                }
                else {
                    installWithError = true;
                    errorMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Kopiert die Rserve-Dateien in das Binary-Verzeichnis von R.
        /// </summary>
        private static void CopyRserveBinaries(string architecture) {
            // Sources come from the Rserve package just installed into R's library, under
            // libs\<architecture>.
            string libsPath = Path.Combine(installationPath, "library", "Rserve", "libs");

            /// LÖSCHEN
            if (File.Exists(Path.Combine(installationPath, "bin", architecture, "Rserve.exe"))) {
                // Existing files are deleted first because File.Copy without the overwrite flag
                // throws when the target exists.
                File.Delete(Path.Combine(installationPath, "bin", architecture, "Rserve.exe"));
            }

            if (File.Exists(Path.Combine(installationPath, "bin", architecture, "Rserve_d.exe"))) {
                File.Delete(Path.Combine(installationPath, "bin", architecture, "Rserve_d.exe"));
            }

            /// KOPIEREN
            Console.WriteLine("Kopiere: " + architecture + "\\Rserve.exe");
            // Throws if the source file or the bin\<architecture> folder is missing; the exception
            // goes up to InstallRServe.
            File.Copy(Path.Combine(libsPath, architecture, "Rserve.exe"), Path.Combine(Path.Combine(installationPath, "bin"), architecture, "Rserve.exe"));

            Console.WriteLine("Kopiere: " + architecture + "\\Rserve_d.exe");
            File.Copy(Path.Combine(libsPath, architecture, "Rserve_d.exe"), Path.Combine(Path.Combine(installationPath, "bin"), architecture, "Rserve_d.exe"));
        }

        /// <summary>
        /// Kopiert die Konfigurationsdateien in das Binary-Verzeichnis von R.
        /// </summary>
        private static void CopyRserveConfiguration(string rserveTemplateFolder, string architecture) {
            /// LÖSCHEN
            if (File.Exists(Path.Combine(installationPath, "bin", architecture, "Rserv.cfg"))) {
                // Both configuration files are removed first for the same overwrite reason, so an
                // old user.cfg disappears even when the template has none.
                File.Delete(Path.Combine(installationPath, "bin", architecture, "Rserv.cfg"));
            }

            if (File.Exists(Path.Combine(installationPath, "bin", architecture, "user.cfg"))) {
                File.Delete(Path.Combine(installationPath, "bin", architecture, "user.cfg"));
            }

            /// KOPIEREN
            Console.WriteLine("Kopiere: " + architecture + "\\user.cfg");
            // Rserv.cfg must exist in the template folder, while user.cfg is copied only if
            // present.
            File.Copy(Path.Combine(rserveTemplateFolder, "Rserv.cfg"), Path.Combine(Path.Combine(installationPath, "bin"),
                architecture, "Rserv.cfg"));
            if (File.Exists(Path.Combine(rserveTemplateFolder, "user.cfg"))) {
                File.Copy(Path.Combine(rserveTemplateFolder, "user.cfg"), Path.Combine(Path.Combine(installationPath,
                    "bin"), architecture, "user.cfg"));
            }
        }

        /// <summary>
        /// Called for lines from both redirected streams while Rcmd runs; Data is null when a
        /// stream ends, hence the null check.
        /// </summary>
        private static void DataReceived(object sender, DataReceivedEventArgs e) {
            // Output containing this German phrase counts as failure; install exit codes are
            // checked separately in ExecuteCommand.
            if (e.Data != null && e.Data.Contains("keine ausreichenden Rechte")) {
                errorMessage = "Keine ausreichenden Rechte!";
                installWithError = true;
            }
        }
    }
}
