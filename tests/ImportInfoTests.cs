/*
 * Checks ImportInfo against the import folder's volume as df reports it, then the running
 * selection total kept by CalcSelectedItemAdd, then the fit test of GetTotalAssetSize. FixedSizeDB
 * returns its set size whatever vector it gets, so the vector can be null.
 */
using System.Diagnostics;
using Days.LrdImageItem;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class ImportInfoTests
    {
        private class FixedSizeDB : ILrdContentDB
        {
            public ulong Size;

            public ulong GetTotalSize(ILrdAssetIDVector vec)
            {
                return Size;
            }
        }

        [Fact]
        public void ConstructionShowsTheImportVolume()
        {
            var info = new ImportInfo();

            // df in bytes: size and used (size less all free blocks) of the import folder's volume.
            var df = Process.Start(new ProcessStartInfo("df", "-B1 --output=size,used \"" + LrdFileOperation.GetImportFolderPath().Replace('\\', '/') + "\"")
            { RedirectStandardOutput = true, UseShellExecute = false });
            // The first output line is df's header, and the second holds the two byte counts.
            string[] lines = df.StandardOutput.ReadToEnd().Trim().Split('\n');
            string[] sizes = lines[1].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            ulong total = ulong.Parse(sizes[0]);
            ulong used = ulong.Parse(sizes[1]);

            Assert.Equal(total, info.GetTotalSize());
            Assert.InRange(info.UsedSizeRate, 0.0, 1.0);
            Assert.Equal((double)used / total, info.UsedSizeRate, 2);
            Assert.Matches(@"^\d+(\.\d+)? (KB|MB|GB|TB|PB|EB)$", info.TotalSize);
            Assert.Equal(info.GetSizeString(info.GetUsedSize()), info.UsedSize);
        }

        [Fact]
        public void CalcSelectedItemAddAddsSubtractsAndStopsAtZero()
        {
            var info = new ImportInfo();

            info.CalcSelectedItemAdd(1536);
            // 1536 / 1024 is 1.5, shown with two decimals as "1.50 KB".
            Assert.Equal("1.50 KB", info.SelectedItemSize);
            info.CalcSelectedItemAdd(-512);
            Assert.Equal(1024UL, info.GetSelectedItemSize());
            Assert.Equal("1.00 KB", info.SelectedItemSize);
            // 1024 minus 5000 would go below zero, and the total stops at 0 instead of wrapping
            // the unsigned value.
            info.CalcSelectedItemAdd(-5000);
            Assert.Equal(0UL, info.GetSelectedItemSize());
            Assert.Equal("0 bytes", info.SelectedItemSize);
            Assert.Equal(0.0, info.SelectedItemSizeRate);
        }

        [Fact]
        public void GetTotalAssetSizeTellsWhetherTheSelectionFits()
        {
            var info = new ImportInfo();
            var db = new FixedSizeDB { Size = 123456789 };

            Assert.True(info.GetTotalAssetSize(db, null));
            // 123456789 / 1048576 is about 117.7 and the expected text is "117 MB", so the size is
            // cut, not rounded. The call also sets SelectedItemSize to the database total.
            Assert.Equal("117 MB", info.SelectedItemSize);

            db.Size = 0;
            // An empty selection does not count as fitting.
            Assert.False(info.GetTotalAssetSize(db, null));
            Assert.Equal("0 bytes", info.SelectedItemSize);

            // This is one byte more than the free space, total less used, so it no longer fits.
            db.Size = info.GetTotalSize() - info.GetUsedSize() + 1;
            Assert.False(info.GetTotalAssetSize(db, null));
            Assert.False(info.GetTotalAssetSize(null, null));
        }
    }
}
