using System;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using OfficeUtility;
using Xunit;

namespace ProcessHandle.Tests
{
    public class PdfTests
    {
        /// <summary>
        /// Pages 4 to 2 of a 5-page file are the pages 2, 3 and 4, each a JPG named by its page.
        /// </summary>
        [Fact]
        public void PagesOfAReversedRangeBecomeOneJpgEach()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pdf = Path.Combine(dir, "five.pdf");
            using (var stream = new FileStream(pdf, FileMode.Create))
            {
                var document = new Document();
                PdfWriter.GetInstance(document, stream);
                document.Open();
                for (int i = 1; i <= 5; i++)
                {
                    if (i > 1) document.NewPage();
                    document.Add(new Paragraph("page " + i));
                }
                document.Close();
            }

            string outDir = Path.Combine(dir, "pages");
            Assert.True(new PdfConvertToImage().Start(pdf, outDir, "p{0}.jpg", false, 20, 4, 2));

            var names = Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(x => x).ToArray();
            Assert.Equal(new[] { "p2.jpg", "p3.jpg", "p4.jpg" }, names);
            Assert.All(names, n => Assert.Equal(0xFF, File.ReadAllBytes(Path.Combine(outDir, n))[0]));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A page of a PDF in a folder with a Chinese name is rendered into that folder.
        /// </summary>
        [Fact]
        public void PageInAFolderWithAChineseNameIsRendered()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "\u8bfe\u4ef6");
            Directory.CreateDirectory(dir);
            string pdf = Path.Combine(dir, "one.pdf");
            using (var stream = new FileStream(pdf, FileMode.Create))
            {
                var document = new Document();
                PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Paragraph("page 1"));
                document.Close();
            }

            string jpg = Path.Combine(dir, "p1.jpg");
            new OfficeUtility.PdfSupport.GhostScriptConvert(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x64")).ConvertPDF2Image(pdf, jpg, 1, 20);

            Assert.True(File.Exists(jpg));
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }
    }
}
