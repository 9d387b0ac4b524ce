/*
 * Reads the tags of a fixed JPEG through ExifReade and checks the values it reports. The second
 * test then edits the loaded image in memory to check how a blank date and a missing GPS reference
 * are handled. Test parallelization is turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using Days.LrdUtility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Days.LrdUtility.Tests
{
    public class ExifReadeTests
    {
        [Fact]
        public void GetExifInformationReadsTheTagsOfAPhoto()
        {
            var dic = new Dictionary<string, object>();
            using (Image img = Image.FromFile("data/exif.jpg"))
            {
                new ExifReade().GetExifInformation(img, ref dic);
            }

            // The original date comes back as a DateTime, while the other values are compared as
            // strings.
            Assert.Equal(new DateTime(2019, 7, 21, 14, 30, 5), dic["DateTimeOriginal"]);
            Assert.Equal("TestMaker", dic["Maker"]);
            Assert.Equal("2.8", dic["FNumber"]);
            Assert.StartsWith("-0.666", (string)dic["Exposure bias"]);
            Assert.Equal("On", dic["Flash"]);
            Assert.Equal("Manual", dic["White balance"]);
            Assert.Equal("Hard", dic["Contrast"]);
            // S and W references make the coordinates negative.
            Assert.Equal("-35.51", dic["Latitude"]);
            Assert.Equal("-139.75", dic["Longitude"]);
            Assert.False(dic.ContainsKey("Saturation"));
        }

        [Fact]
        public void GetExifInformationLeavesOutABlankDateAndReadsAGpsTagWithoutItsReference()
        {
            var dic = new Dictionary<string, object>();
            using (Image img = Image.FromFile("data/exif.jpg"))
            {
                // 0x9003 is the EXIF DateTimeOriginal tag, and only the image in memory changes,
                // not the file on disk.
                PropertyItem date = img.GetPropertyItem(0x9003);
                // These are twenty bytes, the length of an EXIF date with its closing NUL, with
                // every digit replaced by a space.
                date.Value = Encoding.ASCII.GetBytes("    :  :     :  :  \0");
                img.SetPropertyItem(date);
                // 0x0001 is the GPS tag GPSLatitudeRef.
                img.RemovePropertyItem(0x0001);
                new ExifReade().GetExifInformation(img, ref dic);
            }

            Assert.False(dic.ContainsKey("DateTimeOriginal"));
            Assert.Equal("TestMaker", dic["Maker"]);
            // Without GPSLatitudeRef the latitude counts as north.
            Assert.Equal("35.51", dic["Latitude"]);
            Assert.Equal("-139.75", dic["Longitude"]);
        }
    }
}
