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

        public class Item { public string Name; public int Count; }

        [Fact]
        public void JsonAndXmlConvertToObjects()
        {
            string json = NMJsonPaser.ConvertToJsonString(new Item { Name = "a", Count = 2 });
            Assert.Equal(2, NMJsonPaser.ConvertJsonToObject<Item>(json).Count);
            Assert.Null(NMJsonPaser.ConvertJsonToObject<Item>("[1,2]"));
            Assert.Equal("b", NMJsonPaser.ConvertXmlStringToObject<Item>("<?xml version=\"1.0\"?><Item><Name>b</Name><Count>3</Count></Item>").Name);

            var parser = new NMJsonPaser();
            parser.NMJsonParser("{\"key\":\"value\"}");
            Assert.Equal("value", parser["key"]);
            Assert.Null(parser["missing"]);
        }

        [Fact]
        public void IniFileIsReadAndWrittenOnlyWhenItExists()
        {
            string file = Path.Combine(dir, "config.ini");
            var ini = new NMIniFile(file);
            Assert.False(ini.Write("Key", "v"));

            File.WriteAllText(file, "[Main]\nKey=old\n");
            Assert.True(ini.Write("Key", "new", "Main"));
            Assert.True(ini.Write("Other", "2", "Next"));
            Assert.Equal("new", ini.Read("Key", "Main"));
            Assert.Equal("2", ini.Read("Other", "Next"));
            Assert.Equal("", ini.Read("Missing", "Main"));
        }

        [Fact]
        public void AesFileIsReadBackOnlyWithTheMachineKey()
        {
            Assert.True(NMFile.SaveByAES128(dir, "secret.dat", "plain text"));
            Assert.DoesNotContain("plain", File.ReadAllText(Path.Combine(dir, "secret.dat")));
            Assert.True(NMFile.ReadByAES128(dir, "secret.dat", out string data));
            Assert.Equal("plain text", data);
            Assert.False(NMFile.ReadByAES128(dir, "absent.dat", out data));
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
        public void RsaEncryptsWithThePublicKeyAndDecryptsWithThePrivate()
        {
            Assert.True(NMSecurity.MakeKeyPair(out string pub, out string pri));
            string cipher = NMSecurity.RSAEncrypt("hello", pub);
            Assert.Equal("hello", NMSecurity.RSADecrypt(cipher, pri));
            Assert.Equal(string.Empty, NMSecurity.RSADecrypt(cipher, pub));
        }
    }
}
