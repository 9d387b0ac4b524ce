/*
 * Checks LrdFileOperation's extension tests, its numbering of taken file names, the import folder
 * path read from the global preference page, and its error report file. Each test gets its own
 * temporary folder, and Dispose resets the shared preference and deletes that folder.
 */
using System;
using System.IO;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class LrdFileOperationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test has a fresh folder with a
        /// unique name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "LrdUtilityTests-" + Guid.NewGuid().ToString("N"));

        public LrdFileOperationTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The global store outlives the test, so the preference is cleared for tests that
            // expect the default import folder.
            LrdGlobalDataName.LrdGlobalData.GetInstance()[LrdGlobalConst.LRD_PREFERENCE_PAGE] = null;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SupportedFilesArePhotosAndMoviesByExtension()
        {
            // Extensions match without regard to case, as the upper-case JPG and MTS show.
            Assert.True(LrdFileOperation.IsSupportedFile(@"C:\photos\a.JPG"));
            Assert.True(LrdFileOperation.IsSupportedFile("clip.mp4"));
            Assert.False(LrdFileOperation.IsSupportedFile("notes.txt"));
            Assert.True(LrdFileOperation.IsSupportedPhoto("a.png"));
            Assert.False(LrdFileOperation.IsSupportedPhoto("clip.mov"));
            Assert.True(LrdFileOperation.IsSupportedMovie("clip.MTS"));
            Assert.False(LrdFileOperation.IsSupportedMovie("a.bmp"));
        }

        [Fact]
        public void AviCountsAsAMovie()
        {
            Assert.True(LrdFileOperation.IsSupportedMovie("clip.avi"));
            Assert.True(LrdFileOperation.IsSupportedFile("clip.avi"));
        }

        [Fact]
        public void CheckFileNameNumbersATakenName()
        {
            string file = Path.Combine(dir, "a.jpg");
            // A free name comes back unchanged.
            Assert.Equal(file, LrdFileOperation.CheckFileName(file));

            File.WriteAllText(Path.Combine(dir, "a.jpg"), "");
            File.WriteAllText(Path.Combine(dir, "a (1).jpg"), "");
            // With a.jpg and a (1).jpg taken, the first free number is 2, and the expected path is
            // joined with a backslash.
            Assert.Equal(dir + @"\a (2).jpg", LrdFileOperation.CheckFileName(file));
        }

        [Fact]
        public void GetImportFolderPathUsesThePreferenceAndCreatesIt()
        {
            string folder = Path.Combine(dir, "Import");
            LrdGlobalDataName.LrdGlobalData.GetInstance()[LrdGlobalConst.LRD_PREFERENCE_PAGE] = new ImportPageDlg { strImportFolder = folder };

            Assert.Equal(folder, LrdFileOperation.GetImportFolderPath());
            Assert.True(Directory.Exists(folder));
        }

        [Fact]
        public void GetImportFolderPathFallsBackToTheDefaultAndResetsTheBadPreference()
        {
            string file = Path.Combine(dir, "file");
            File.WriteAllText(file, "");
            // A folder can't be made under an existing file, so the preferred path fails.
            var page = new ImportPageDlg { strImportFolder = Path.Combine(file, "Import") };
            LrdGlobalDataName.LrdGlobalData.GetInstance()[LrdGlobalConst.LRD_PREFERENCE_PAGE] = page;
            string defaultPath = LrdFileOperation.GetMyVideosPath() + @"\GV Browser\Library";

            Assert.Equal(defaultPath, LrdFileOperation.GetImportFolderPath());
            // The fallback is written back into the same page object.
            Assert.Equal(defaultPath, page.strImportFolder);
        }

        [Fact]
        public void WirteErrorMessageWritesAUtf16Report()
        {
            LrdFileOperation.WirteErrorMessage("disk full", dir);

            string report = Assert.Single(Directory.GetFiles(dir, "*-ErrorReport.txt"));
            // Encoding.Unicode reads UTF-16 little endian, and the report is the message followed
            // by a newline.
            Assert.Equal("disk full" + Environment.NewLine, File.ReadAllText(report, System.Text.Encoding.Unicode));
        }
    }
}
