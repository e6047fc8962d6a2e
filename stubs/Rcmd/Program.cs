// Stand-in for R's Rcmd.exe. R is a host program and is not rebuilt here: this small program does the real work
// of the two commands SetupHelper gives it on the library of the R home two folders above it (bin/x64/Rcmd.exe),
// REMOVE <package> and INSTALL <package zip>, and appends each call to Rcmd.log in that R home.
using System;
using System.IO;
using System.IO.Compression;

namespace Rcmd {
    public static class Program {
        public static void Main(string[] args) {
            string rHome = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            string library = Path.Combine(rHome, "library");
            Directory.CreateDirectory(library);
            File.AppendAllText(Path.Combine(rHome, "Rcmd.log"), string.Join(" ", args) + Environment.NewLine);
            if (args.Length != 2) {
                Console.Error.WriteLine("Usage: Rcmd REMOVE <package> | INSTALL <package zip>");
                return;
            }

            if (args[0] == "REMOVE") {
                string package = Path.Combine(library, args[1]);
                if (Directory.Exists(package)) {
                    Directory.Delete(package, true);
                }
            }
            else if (args[0] == "INSTALL") {
                using (ZipArchive zip = ZipFile.OpenRead(args[1])) {
                    foreach (ZipArchiveEntry entry in zip.Entries) {
                        string target = Path.Combine(library, entry.FullName);
                        if (entry.FullName.EndsWith("/")) {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
            }
        }
    }
}
