/*
 * Checks the file layer in fresh temporary folders. An archive built with PutFile and Save reads
 * back by name whether the name starts with "./", "/" or nothing, and serves XML, text, bitmaps
 * and listings by extension. FileAccess looks a name up first in the working folder, then under
 * its own folder, then in the archives it has loaded. An asset file keeps bitmaps, XML and text
 * under folder/name keys across a save and a load.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;
using Yuyuko;
using Yuyuko.IO;

namespace Tests
{
    /// <summary>Archives (.yyk), the file lookup, and asset files.</summary>
    public class FileTests
    {
        private static string TempDir()
        {
            // Each test gets its own folder, named by a GUID, so parallel or repeated runs never
            // share files.
            string dir = Path.Combine(Path.GetTempPath(), "yyk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void AnArchiveIsMadeSavedAndReadBack()
        {
            string dir = TempDir();
            string yyk = Path.Combine(dir, "pack.yyk");
            string png = Path.Combine(dir, "dot.png");
            new Bitmap(3, 2).Save(png);

            var archive = new ArchiveFile();
            archive.PutFile("./stage.xml", Encoding.UTF8.GetBytes("<stage name=\"one\" />"));
            archive.PutFile("notes.txt", Encoding.UTF8.GetBytes("hello"));
            archive.PutFile("dot.png", File.ReadAllBytes(png));
            archive.Save(yyk);

            var read = new ArchiveFile(yyk);
            Assert.True(read.Exists("stage.xml"));
            Assert.True(read.Exists("/notes.txt"));
            Assert.False(read.Exists("missing.txt"));
            Assert.Equal("one", read.GetXml("stage.xml").Attributes["name"].Value);
            Assert.Equal("hello", read.GetText("./notes.txt"));
            Assert.Equal(3, read.GetBitmap("dot.png").Width);
            // Listing by "xml" gives only the stage, in its "./" form.
            Assert.Equal(new[] { "./stage.xml" }, read.ListFiles("xml"));
            Assert.Throws<YuyukoNotFoundException>(() => read.GetFile("missing.txt"));

            // The folder is given with a trailing slash, and LoadArchive's name is found relative
            // to that folder rather than the working folder.
            var files = new Yuyuko.FileAccess(dir + "/");
            files.LoadArchive("pack.yyk");
            Assert.Equal("hello", files.GetTextFile("notes.txt"));
        }

        [Fact]
        public void FileAccessLooksOnDiskThenUnderItsFolderThenInArchives()
        {
            string dir = TempDir();
            // A unique name keeps the working-folder copy written below from clashing with other
            // runs.
            string name = "lookup-" + Guid.NewGuid().ToString("N") + ".txt";
            var archive = new ArchiveFile();
            archive.PutFile(name, Encoding.UTF8.GetBytes("archive"));
            archive.Save(Path.Combine(dir, "a.yyk"));

            var files = new Yuyuko.FileAccess(dir + "/");
            files.LoadArchive("a.yyk");
            Assert.Equal("archive", files.GetTextFile(name));
            Assert.Contains(name, files.ListFiles("txt"));

            // With a copy now in the folder, the folder copy wins over the archive.
            File.WriteAllText(Path.Combine(dir, name), "folder");
            Assert.Equal("folder", files.GetTextFile(name));
            // Reading let go of the file, so it can be written again.
            File.WriteAllText(Path.Combine(dir, name), "folder");

            // A file of the same name in the working folder wins over both. It is deleted in
            // finally so no later test finds it.
            File.WriteAllText(name, "disk");
            try
            {
                Assert.Equal("disk", files.GetTextFile(name));
            }
            finally
            {
                File.Delete(name);
            }
            // A name found nowhere throws. Assert.Throws needs exactly Exception, not a subclass
            // of it.
            Assert.Throws<Exception>(() => files.GetXmlFile("none.xml"));
        }

        [Fact]
        public void AnAssetFileKeepsBitmapsXmlAndTextAcrossSaveAndLoad()
        {
            string dir = TempDir();
            var assets = new AssetFile();
            assets.PutBitmap(new Bitmap(4, 5), "ship.png", "art");
            var doc = new XmlDocument();
            doc.LoadXml("<level number=\"2\" />");
            assets.PutXml(doc.DocumentElement, "level.xml", "levels");
            assets.PutText("once upon a time", "story.txt", "text");
            assets.Save(Path.Combine(dir, "assets.dat"));

            AssetFile read = AssetFile.FromFile(Path.Combine(dir, "assets.dat"));
            // Items are read back by their folder and name joined with a slash, just as they were
            // put.
            Assert.Equal(5, read.GetBitmap("art/ship.png").Height);
            Assert.Equal("2", read.GetXml("levels/level.xml").Attributes["number"].Value);
            Assert.Equal("once upon a time", read.GetText("text/story.txt"));
            Assert.True(read.Exists("art/ship.png"));
            Assert.False(read.Exists("art/none.png"));
        }
    }
}
