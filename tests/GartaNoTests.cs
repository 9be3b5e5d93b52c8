using System;
using System.IO;
using System.Linq;
using GartaNo.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class GartaNoTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "gartano-" + Guid.NewGuid().ToString("N"));

        public GartaNoTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { try { Directory.Delete(dir, true); } catch (Exception) { } }

        [Fact]
        public void CyraVanWritesTheDailyLogFileAtItsLevel()
        {
            Assert.True(CyraVan.Init("Co", "Prod", "Test", dir, "info"));
            CyraVan.Debug("below the level");
            CyraVan.Info("at the level");
            CyraVan.Error("above the level");
            CyraVan.Init("Co", "Prod", "Other", dir, "trace");
            CyraVan.Trace("traced");

            string today = DateTime.Now.ToString("yyyyMMdd");
            string log = File.ReadAllText(Directory.GetFiles(dir, "Co_Prod_Test_" + today + ".log").Single());
            Assert.Contains("at the level", log);
            Assert.Contains("above the level", log);
            Assert.DoesNotContain("below the level", log);
            Assert.Contains("traced", File.ReadAllText(Path.Combine(dir, "Co_Prod_Other_" + today + ".log")));
        }

        [Fact]
        public void ClearingOldLogsKeepsTodaysLogOfALongerTitle()
        {
            CyraVan.Init("Co", "Prod", "Test", dir, "info");
            string other = Path.Combine(dir, "Co_Prod_Tests_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            File.WriteAllText(other, "");
            CyraVan.ClearLogFiles();
            Assert.True(File.Exists(other));
        }

        public class Item { public string Name; public int Count; }

        [Fact]
        public void JsonConvertsToObjects()
        {
            string json = NMJsonPaser.ConvertToJsonString(new Item { Name = "a", Count = 2 });
            Assert.Equal(2, NMJsonPaser.ConvertJsonToObject<Item>(json).Count);
            Assert.Null(NMJsonPaser.ConvertJsonToObject<Item>("[1,2]"));
        }

        [Fact]
        public void FilesAndFoldersAreCopiedAndMoved()
        {
            string src = Path.Combine(dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "sub", "a.txt"), "a");
            string msg = string.Empty;

            Assert.True(NMFile.Copy(src, Path.Combine(dir, "copy"), ref msg));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "copy", "src", "sub", "a.txt")));

            Assert.True(NMFile.RenameOrMove(Path.Combine(src, "sub", "a.txt"), Path.Combine(src, "b.txt"), ref msg));
            Assert.True(File.Exists(Path.Combine(src, "b.txt")));
            Assert.False(File.Exists(Path.Combine(src, "sub", "a.txt")));
        }

        [Fact]
        public void AnEmptyFolderIsCopiedIntoTheTargetAndNothingIntoTheWorkingFolder()
        {
            string cwd = Environment.CurrentDirectory, work = Path.Combine(dir, "work"), msg = string.Empty;
            Directory.CreateDirectory(Path.Combine(dir, "empty"));
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;
            try { Assert.True(NMFile.Copy(Path.Combine(dir, "empty"), Path.Combine(dir, "copy"), ref msg)); }
            finally { Environment.CurrentDirectory = cwd; }
            Assert.True(Directory.Exists(Path.Combine(dir, "copy", "empty")));
            Assert.Empty(Directory.GetFileSystemEntries(work));
        }
    }
}
