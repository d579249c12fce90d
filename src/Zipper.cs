/*
 * Compresses a folder into a zip placed beside it and named after the folder, adding a numbered
 * suffix when that name is taken.
 */
using System.IO;
using System.IO.Compression;

namespace zuzi {
    internal class Zipper : IFileProcessor {
        private readonly bool root;

        public Zipper(bool root) {
            this.root = root;
        }

        public void Process(string item) {
            // Trailing separators are removed so GetFileName returns the folder name. For example,
            // C:\data\photos\ becomes C:\data\photos, which gives C:\data\photos.zip.
            var trimmed = Path.GetFullPath(item).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var basename = CreateValidFilename(Path.GetDirectoryName(trimmed), Path.GetFileName(trimmed));
            // Counts files only, across all subfolders; directories themselves are not included in
            // the number.
            int files = Directory.GetFiles(item, "*.*", SearchOption.AllDirectories).Length;
            Program.WriteIn(System.ConsoleColor.Gray, "Zipping ");
            Program.WriteIn(System.ConsoleColor.White, $"{files}");
            Program.WriteLineIn(System.ConsoleColor.Gray, " files/directories...");
            // With -root, entries sit at the archive root; otherwise they are stored under the
            // folder's own name.
            ZipFile.CreateFromDirectory(item, basename, CompressionLevel.Optimal, !root);
            var fileInfo = new FileInfo(basename);
            Program.WriteIn(System.ConsoleColor.White, "\"" + basename + "\"");
            Program.WriteIn(System.ConsoleColor.Gray, " created successfully. Compressed to ");
            // Integer division rounds down, so 1500 bytes shows as ~1kB.
            Program.WriteLineIn(System.ConsoleColor.White, $"~{fileInfo.Length / 1024}kB.");
        }

        /// <summary>
        /// Tries name.zip first, then name (2).zip, name (3).zip and so on until that path does not
        /// exist. If photos.zip and photos (2).zip both exist, it returns photos (3).zip.
        /// </summary>
        private string CreateValidFilename(string folder, string basename) {
            string res = "";
            bool check = true;
            int counter = 0;
            while (check) {
                counter++;
                string counterPart = (counter < 2 ? "" : $" ({counter})");
                res = Path.Combine(folder, basename + counterPart + ".zip");
                check = File.Exists(res);
            }
            return res;
        }
    }
}
