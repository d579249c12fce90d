/*
 * Extracts a zip archive into a target folder, falling back to the current working directory when
 * none was given.
 */
using System.IO;
using System.IO.Compression;

namespace zuzi {
    internal class Unzipper : IFileProcessor {

        private string targetFolder;

        public Unzipper(string targetFolder = "") {
            this.targetFolder = targetFolder;
        }

        public void Process(string item) {
            // The empty default is resolved when Process runs, not in the constructor. Any
            // exception from ExtractToDirectory propagates to Main's handler.
            if (targetFolder == "")
                targetFolder = Directory.GetCurrentDirectory();

            Program.WriteIn(System.ConsoleColor.Gray, "Unzipping ");
            Program.WriteIn(System.ConsoleColor.White, "\"" + item + "\"");
            Program.WriteIn(System.ConsoleColor.Gray, " to ");
            Program.WriteLineIn(System.ConsoleColor.White, "\"" + targetFolder + "\"");

            ZipFile.ExtractToDirectory(item, targetFolder);

            Program.WriteLineIn(System.ConsoleColor.Gray, "Unzip completed successfully.");
        }

    }
}
