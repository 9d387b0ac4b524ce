// Does a caller's part on a folder: which files are supported, the EXIF details of the photos,
// their size on the import panel's disk bar, and the background service started and stopped.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Days.LrdUtility;
using Days.StandIn;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Construction reads the import folder's volume, so TotalSize and UsedSizeRate are
            // ready before any file is seen.
            var info = new ImportInfo();
            var assets = new AssetFileVector();
            // P1 prints the used fraction as a percentage with one decimal, so a rate of 0.4567
            // shows as 45.7 %.
            Console.WriteLine("Import folder " + LrdFileOperation.GetImportFolderPath() + ": " + info.TotalSize
                + ", used " + info.UsedSizeRate.ToString("P1"));

            // Only the folder's top level is listed, and with no argument the current directory is
            // used.
            foreach (string file in Directory.GetFiles(args.Length > 0 ? args[0] : "."))
            {
                bool supported = LrdFileOperation.IsSupportedFile(file);
                Console.WriteLine(Path.GetFileName(file) + ": " + (!supported ? "not supported"
                    : LrdFileOperation.IsSupportedPhoto(file) ? "photo" : "movie"));
                // Unsupported files are named but neither selected nor read for EXIF.
                if (!supported)
                {
                    continue;
                }
                // The vector collects the paths that ContentDB.GetTotalSize sums below.
                assets.Files.Add(file);
                info.CalcSelectedItemAdd(new FileInfo(file).Length);
                if (LrdFileOperation.IsSupportedPhoto(file))
                {
                    var exif = new Dictionary<string, object>();
                    // Disposing the image releases the file once its tags are read.
                    using (Image img = Image.FromFile(file))
                    {
                        new ExifReade().GetExifInformation(img, ref exif);
                    }
                    foreach (var tag in exif)
                    {
                        Console.WriteLine("    " + tag.Key + ": " + tag.Value);
                    }
                }
            }

            // P6 keeps six decimals because a few files are a tiny share of a whole disk.
            Console.WriteLine("Selected: " + info.SelectedItemSize + ", " + info.SelectedItemSizeRate.ToString("P6") + " of the disk");
            // This replaces the running sum built by CalcSelectedItemAdd with the database's
            // total, and prints whether that total fits in the free space.
            Console.WriteLine("Fits: " + info.GetTotalAssetSize(new ContentDB(), assets));
            // The service is started first, so the stop call after it finds a running service to
            // shut down.
            Console.WriteLine("Service started: " + PrcessRelate.CheckTaskProcessAlive(true));
            Console.WriteLine("Service stopped: " + PrcessRelate.CheckTaskProcessAlive(false));
        }
    }
}
