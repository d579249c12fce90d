/*
 * Decides between unzipping an existing file and zipping an existing folder, then hands the path
 * to the matching IFileProcessor. Any exception, whether from bad arguments or from the processor
 * itself, is caught in one place, printed in red and followed by usage help. Two console helpers
 * write text in a given color and then restore the previous color.
 */
using System;
using System.IO;

namespace zuzi {
    class Program {

        static void Main(string[] args) {
            WriteLineIn(ConsoleColor.White, "zuzi - zip/unzip utility (c)2018- taltalor Software");
            try {
                // Only one or two arguments are accepted; any other count goes straight to the
                // error and help output.
                if (args.Length < 1 || args.Length > 2) {
                    throw new InvalidOperationException("Invalid parameters specified: " + string.Join(" ", args));
                }

                // handle file or directory
                var file = args[0];
                if (!File.Exists(file) && !Directory.Exists(file))
                    throw new InvalidOperationException("File or folder \"" + file + "\" does not exist!");

                // Existence is checked first. The Directory attribute then selects the mode, so a
                // folder path always zips and a file path always unzips.
                var attributes = File.GetAttributes(file);
                var dir = attributes.HasFlag(FileAttributes.Directory);
                WriteLineIn(ConsoleColor.Gray, "Running in " + (dir ? "zip" : "unzip") + "-mode for " + (dir ? "folder" : "file") + " \"" + file + "\"");

                bool root = false;
                string targetFolder = "";
                // The second argument means different things in each mode. When zipping, only
                // "-root" in any letter case counts and other text is ignored. When unzipping, the
                // argument is taken as the target folder whatever it says.
                if (args.Length == 2) {
                    if (dir && args[1].ToLower() == "-root")
                        root = true;

                    if (!dir)
                        targetFolder = args[1];
                }

                IFileProcessor processor;
                if (!dir) {
                    processor = new Unzipper(targetFolder);
                } else {
                    processor = new Zipper(root);
                }

                processor.Process(file);
            } catch (Exception ex) {
                // Reports only the exception message and then shows usage, instead of letting the
                // error escape Main.
                WriteLineIn(ConsoleColor.Red, "Error occurred: " + ex.Message);
                Help();
            }
        }

        static void Help() {
            WriteLineIn(ConsoleColor.White, "Usage: zuzi file_or_folder [targetfolder] [-root]");
            WriteIn(ConsoleColor.Yellow, "file_or_folder");
            WriteLineIn(ConsoleColor.White, " - if you specify a .zip file, it will be unzipped.");
            WriteLineIn(ConsoleColor.White, "               - if you specify a folder, it will be zipped.");
            WriteIn(ConsoleColor.Yellow, "[targetfolder]");
            WriteLineIn(ConsoleColor.White, " - optional folder to unzip to. Ignored when zipping.");
            WriteIn(ConsoleColor.Yellow, "[-root]       ");
            WriteLineIn(ConsoleColor.White, " - optional. If specified, zipped files will be in root folder of zip");
        }

        /// <summary>
        /// Writes without a newline, so callers chain WriteIn calls and a final WriteLineIn to
        /// color parts of one line.
        /// </summary>
        public static void WriteIn(ConsoleColor color, string text) {
            var fcolor = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.Write(text);
            Console.ForegroundColor = fcolor;
        }
        public static void WriteLineIn(ConsoleColor color, string text) {
            var fcolor = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(text);
            Console.ForegroundColor = fcolor;
        }
    }
}
