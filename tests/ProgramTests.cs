/*
 * Runs the built zuzi.dll as a child dotnet process inside a temporary folder, then checks the
 * archive or files it leaves and the text it prints. Each test builds a small tree with MakeData,
 * runs the tool through Run or RunIn, and inspects results with Entries or direct file reads.
 * xUnit makes a new instance for each test, so each test gets its own work folder, which Dispose
 * deletes recursively.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace zuzi {
    /// <summary>
    /// Runs zuzi.dll as a user does, in a fresh working folder, and reads what it leaves and prints.
    /// </summary>
    public class ProgramTests : IDisposable {
        /// <summary>
        /// Set when the instance is constructed; the random suffix after "zuzi-" keeps tests that
        /// run in parallel apart.
        /// </summary>
        private readonly string work = Directory.CreateTempSubdirectory("zuzi-").FullName;

        public void Dispose() {
            Directory.Delete(work, true);
        }

        private string Run(params string[] args) {
            return RunIn(work, args);
        }

        private string RunIn(string folder, params string[] args) {
            // Only standard output is redirected, so the error assertions depend on the tool
            // printing its messages there.
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "zuzi.dll"));
            foreach (var arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private string MakeData() {
            var data = Path.Combine(work, "data");
            Directory.CreateDirectory(Path.Combine(data, "sub"));
            File.WriteAllText(Path.Combine(data, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(data, "sub", "b.txt"), "beta");
            return data;
        }

        /// <summary>
        /// Sorting makes the assertions independent of the order entries were written; names are
        /// compared with forward slashes as stored.
        /// </summary>
        private static string[] Entries(string zip) {
            using var archive = ZipFile.OpenRead(zip);
            return archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ZipsFolderAsTopEntry() {
            var data = MakeData();
            Run("data");
            var zip = Path.Combine(work, "data.zip");
            Assert.Equal(new[] { "data/a.txt", "data/sub/b.txt" }, Entries(zip));
            using var archive = ZipFile.OpenRead(zip);
            using var reader = new StreamReader(archive.GetEntry("data/sub/b.txt").Open());
            Assert.Equal("beta", reader.ReadToEnd());
            // Run from inside data with ".", the archive is still named after the folder and
            // placed beside it in work; data.zip already exists, so the name becomes "data
            // (2).zip".
            RunIn(data, ".");
            Assert.Equal(new[] { "data/a.txt", "data/sub/b.txt" }, Entries(Path.Combine(work, "data (2).zip")));
        }

        [Fact]
        public void ZipsWithRootFilesAtArchiveRoot() {
            MakeData();
            // With "-root", entries lose the leading folder name.
            Run("data", "-root");
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, Entries(Path.Combine(work, "data.zip")));
        }

        [Fact]
        public void ZipPicksFreeNameWhenTaken() {
            MakeData();
            var taken = Path.Combine(work, "data.zip");
            File.WriteAllText(taken, "keep");
            Run("data");
            // The unchanged text shows the existing file was not overwritten.
            Assert.Equal("keep", File.ReadAllText(taken));
            Assert.Equal(new[] { "data/a.txt", "data/sub/b.txt" }, Entries(Path.Combine(work, "data (2).zip")));
        }

        [Fact]
        public void UnzipsIntoWorkingFolder() {
            // Without includeBaseDirectory, a.txt and sub/b.txt sit at the archive root, so
            // extraction puts them directly in work.
            ZipFile.CreateFromDirectory(MakeData(), Path.Combine(work, "archive.zip"));
            Run("archive.zip");
            Assert.Equal("beta", File.ReadAllText(Path.Combine(work, "sub", "b.txt")));
        }

        [Fact]
        public void UnzipsIntoTargetFolder() {
            ZipFile.CreateFromDirectory(MakeData(), Path.Combine(work, "archive.zip"));
            Run("archive.zip", "out");
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(work, "out", "a.txt")));
        }

        [Fact]
        public void RefusesBadInputWithErrorAndUsage() {
            ZipFile.CreateFromDirectory(MakeData(), Path.Combine(work, "archive.zip"));
            File.WriteAllText(Path.Combine(work, "a.txt"), "mine");
            // Three bad cases: no arguments, a missing path, and extracting archive.zip into work,
            // where a.txt already exists.
            var outputs = new[] { Run(), Run("missing"), Run("archive.zip") };
            foreach (var output in outputs) {
                Assert.Contains("Error occurred: ", output);
                Assert.Contains("Usage: zuzi file_or_folder", output);
            }
            Assert.Contains("\"missing\" does not exist", outputs[1]);
            // The clash must leave the existing file untouched.
            Assert.Equal("mine", File.ReadAllText(Path.Combine(work, "a.txt")));
        }
    }
}
