/*
 * Checks listing, downloading and access checks for images found by pro number and document type.
 * The constructor writes a blank 40x30 TIFF and a 20x10 PNG to a temp folder, rows linking both
 * paths to one pro number and document type, and a TntUser row that GetImg should treat as
 * expired.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace TntLib.Tests
{
    public class ImageTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "tntlib-image-tests");

        public ImageTests()
        {
            Directory.CreateDirectory(dir);
            SaveImage("scan.tif", 40, 30, ImageFormat.Tiff);
            SaveImage("photo.png", 20, 10, ImageFormat.Png);
            Db.Exec("DB_CON_STR_IMG", "DELETE FROM dbo.IMGPath WHERE ippathkey IN (9401, 9402)");
            Db.Exec("DB_CON_STR_IMG", "DELETE FROM dbo.IMGFind WHERE Find01='IMG-1'");
            Db.Exec("DB_CON_STR_IMG", "DELETE FROM dbo.DocType WHERE DTId=9401");
            // Keys 9401 and 9402 both point into the temp folder and are tied by IMGFind to pro
            // IMG-1 and doc type 9401, whose name IMGTEST is what the tests pass.
            Db.Exec("DB_CON_STR_IMG", "INSERT INTO dbo.IMGPath VALUES (9401, ?), (9402, ?)", Path.Combine(dir, "scan.tif"), Path.Combine(dir, "photo.png"));
            Db.Exec("DB_CON_STR_IMG", "INSERT INTO dbo.IMGFind VALUES (9401, 'IMG-1', 9401), (9402, 'IMG-1', 9401)");
            Db.Exec("DB_CON_STR_IMG", "INSERT INTO dbo.DocType VALUES (9401, 'IMGTEST')");
            Db.Exec("connstrm", "DELETE FROM dbo.TntUser WHERE CellNo='15550404001'");
            Db.Exec("connstrm", "INSERT INTO dbo.TntUser VALUES ('15550404001', '20200101')");
        }

        private void SaveImage(string name, int width, int height, ImageFormat format)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                bmp.Save(Path.Combine(dir, name), format);
            }
        }

        [Fact]
        public void GetImgInfo_ListsTheProsFiles()
        {
            Result r = new Process().GetImgInfo("IMG-1", "IMGTEST");
            Assert.Equal("OK", r.Title);
            // Sorting first makes the comparison independent of the order the files are listed in.
            r.Detail.Sort();
            Assert.Equal(new[] { "photo.png", "scan.tif" }, r.Detail);

            r = new Process().GetImgInfo("IMG-NONE", "IMGTEST");
            Assert.Equal("OK", r.Title);
            Assert.Empty(r.Detail);
        }

        [Fact]
        public void DownloadFile_GivesTheNamedImageAsPng()
        {
            using (Stream s = new Process().DownloadFile("IMG-1", "IMGTEST", "scan.tif"))
            {
                byte[] head = new byte[8];
                s.Read(head, 0, 8);
                // These eight bytes are the PNG signature, so the TIFF must come back converted
                // while keeping its 40x30 size.
                Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, head);
                s.Position = 0;
                using (Image img = Image.FromStream(s))
                {
                    Assert.Equal(new Size(40, 30), img.Size);
                }
            }
            // A file name not among the pro's images gives null instead of a stream.
            Assert.Null(new Process().DownloadFile("IMG-1", "IMGTEST", "other.tif"));
        }

        [Fact]
        public void GetImg_ExpiredUser_GivesNull()
        {
            // The ten-digit phone is expected to match the stored eleven-digit CellNo that has a
            // leading 1.
            Assert.Null(new Service().GetImg("5550404001", "IMG-1", "IMGTEST", "scan.tif"));
        }
    }
}
