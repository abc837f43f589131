using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ComLibraryForShell;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class MenuTests : IDisposable
    {
        private static readonly string Here = Path.GetDirectoryName(new Uri(typeof(MenuTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets a fresh, empty folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

        public MenuTests()
        {
            Directory.CreateDirectory(folder);
            // Menu labels follow the UI culture, so pinning en-US makes the expected English texts
            // hold on any machine.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            Directory.Delete(folder, true);
        }

        private string NewFile(string name)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, name);
            return path;
        }

        private static ToolStripItem[] Items(params string[] paths)
        {
            // A new extension per call, so no selection carries over between calls; an empty
            // selection must still yield a non-null menu, or Items would throw.
            return new CompressShellContextComLY().ShowMenu(paths).Items.Cast<ToolStripItem>().ToArray();
        }

        private static string[] Texts(params string[] paths)
        {
            return Items(paths).Select(i => i.Text).ToArray();
        }

        private static void Click(string text, params string[] paths)
        {
            // Single fails the test if no item, or more than one, has this text.
            Items(paths).Single(i => i.Text == text).PerformClick();
        }

        /// <summary>
        /// Waits for the companion stand-in to append the lines to its log in the folder.
        /// </summary>
        private static void AssertLogged(string folder, params string[] lines)
        {
            var log = Path.Combine(folder, "PictureZipMaster.log");
            var expected = string.Join("\n", lines);
            // Polls up to 200 times at 100 ms, about 20 seconds; lines must appear consecutively,
            // e.g. "win10_compress\nA\nB", but anywhere in the log, since earlier tests append to
            // it too.
            for (var i = 0; i < 200; i++)
            {
                try
                {
                    // The companion may still be writing, so a read that fails with IOException
                    // just retries.
                    if (File.Exists(log) && string.Join("\n", File.ReadAllLines(log)).Contains(expected))
                        return;
                }
                catch (IOException)
                {
                }
                Thread.Sleep(100);
            }
            Assert.Fail("the companion did not log " + expected);
        }

        [Fact]
        public void OneArchiveGetsTheExtractItemsInOrder()
        {
            // For b.tar.gz only the last extension is stripped, giving b.tar in the first label.
            Assert.Equal(new[] { "unzip to \"b.tar\"", "Extract All Here", "Specify path...", "Preview archive" },
                Texts(NewFile("b.tar.gz")));
        }

        [Fact]
        public void EachKindOfSelectionGetsItsItems()
        {
            var sub = Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName;
            File.WriteAllText(Path.Combine(sub, "a.txt"), "a");
            Assert.Equal(new[] { "Compressed file" }, Texts(sub));
            // Extension case does not matter: b.PNG counts as a picture like a.jpg.
            Assert.Equal(new[] { "Compressed file", "Compress picture" }, Texts(NewFile("a.jpg"), NewFile("b.PNG")));
            Assert.Equal(new[] { "Compressed file", "Compress PDF" }, Texts(NewFile("a.pdf")));
            Assert.Equal(new[] { "Compressed file", "Compress Word" }, Texts(NewFile("a.docx"), NewFile("b.doc")));
            Assert.Equal(new[] { "Compressed file", "Compress PPT" }, Texts(NewFile("a.pptx")));
            // Mixed kinds get only the generic compress item.
            Assert.Equal(new[] { "Compressed file" }, Texts(NewFile("c.jpg"), NewFile("c.pdf")));
            Assert.Empty(Texts());
        }

        [Fact]
        public void LabelsFollowTheUiCultureWithEnglishForOthers()
        {
            var archive = NewFile("a.zip");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            // Chinese cultures get Chinese labels.
            Assert.Equal("解压到当前文件夹", Texts(archive)[1]);
            Assert.Equal("压缩文件", Texts(NewFile("a.txt"))[0]);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("it-IT");
            // A culture without its own labels falls back to English.
            Assert.Equal("Extract All Here", Texts(archive)[1]);
        }

        [Fact]
        public void AClickStartsTheCompanionWithTheCommandAndThePaths()
        {
            var a = NewFile("a.txt");
            var b = NewFile("b.txt");
            // The command comes first, then each path in selection order, as the companion logs
            // them one per line.
            Click("Compressed file", a, b);
            AssertLogged(Here, "win10_compress", a, b);
            var archive = NewFile("c.zip");
            Click("Extract All Here", archive);
            AssertLogged(Here, "win10_deCompressHere", archive);
        }

        [Fact]
        public void WithTheCompanionEveryItemHasAnIcon()
        {
            // All four archive items carry an icon when the companion is present.
            Assert.Equal(4, Items(NewFile("a.zip")).Count(i => i.Image != null));
        }

        [Fact]
        public void TheCompanionInTheRegisteredFolderIsStarted()
        {
            // Mono keeps HKLM under this folder; build.sh points it at a temporary one.
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")));
            var other = Directory.CreateDirectory(Path.Combine(folder, "other")).FullName;
            // A second copy of the companion, so the log shows which folder it was started from.
            File.Copy(Path.Combine(Here, "PictureZipMaster.exe"), Path.Combine(other, "PictureZipMaster.exe"));
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                try
                {
                    var file = NewFile("a.txt");
                    // Without a Path value the companion beside this assembly is started.
                    localMachine.CreateSubKey("SOFTWARE\\evdavo\\zip解压缩(标准版)").Dispose();
                    // Bounds the click to 10 seconds so a hang fails the test instead of blocking
                    // it.
                    Assert.True(Task.Run(() => Click("Compressed file", file)).Wait(10000));
                    AssertLogged(Here, "win10_compress", file);
                    using (var key = localMachine.CreateSubKey("SOFTWARE\\evdavo\\zip解压缩(标准版)"))
                        key.SetValue("Path", other);
                    Click("Compressed file", file);
                    AssertLogged(other, "win10_compress", file);
                }
                finally
                {
                    // Removes the whole key tree so later runs see no registered path.
                    localMachine.DeleteSubKeyTree("SOFTWARE\\evdavo");
                }
            }
        }
    }
}
