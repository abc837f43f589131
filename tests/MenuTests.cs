using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ComLibraryForShell;
using Xunit;

namespace Tests
{
    public class MenuTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

        public MenuTests()
        {
            Directory.CreateDirectory(folder);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            Directory.Delete(folder, true);
        }

        internal string File(string name)
        {
            var path = Path.Combine(folder, name);
            System.IO.File.WriteAllText(path, name);
            return path;
        }

        internal static string[] Texts(params string[] paths)
        {
            return new CompressShellContextComLY().ShowMenu(paths).Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void OneArchiveGetsTheExtractItemsInOrder()
        {
            Assert.Equal(new[] { "unzip to \"b.tar\"", "Extract All Here", "Specify path...", "Preview archive" },
                Texts(File("b.tar.gz")));
        }

        [Fact]
        public void EachKindOfSelectionGetsItsItems()
        {
            var sub = Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName;
            System.IO.File.WriteAllText(Path.Combine(sub, "a.txt"), "a");
            Assert.Equal(new[] { "Compressed file" }, Texts(sub));
            Assert.Equal(new[] { "Compressed file", "Compress picture" }, Texts(File("a.jpg"), File("b.PNG")));
            Assert.Equal(new[] { "Compressed file", "Compress PDF" }, Texts(File("a.pdf")));
            Assert.Equal(new[] { "Compressed file", "Compress Word" }, Texts(File("a.docx"), File("b.doc")));
            Assert.Equal(new[] { "Compressed file", "Compress PPT" }, Texts(File("a.pptx")));
            Assert.Equal(new[] { "Compressed file" }, Texts(File("c.jpg"), File("c.pdf")));
            Assert.Empty(Texts());
        }

        [Fact]
        public void LabelsFollowTheUiCultureWithEnglishForOthers()
        {
            var archive = File("a.zip");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            Assert.Equal("解压到当前文件夹", Texts(archive)[1]);
            Assert.Equal("压缩文件", Texts(File("a.txt"))[0]);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-IT");
            Assert.Equal("Extract All Here", Texts(archive)[1]);
        }
    }
}
