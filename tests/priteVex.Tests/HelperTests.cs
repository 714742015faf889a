/*
 * Tests INIHelper and XMLHelper one at a time, each against a fresh file in the temp folder.
 * Values are set by group and key, saved, and then read back through a new helper on the same
 * path. Reads of an absent group or key return the default passed in. An XML helper whose file is
 * absent or will not parse refuses every write and save.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace priteVex.Tests
{
    public class HelperTests
    {
        [Fact]
        public void XmlValues_ByGroupAndKey_AreSavedAndReadBack()
        {
            var path = SettingTests.NewPath(".xml");
            var x = new XMLHelper(path);
            // Before CreateFile there is no file, so set_Data returns false; after CreateFile the
            // same call returns true.
            Assert.False(x.set_Data("g", "k", "v"));
            x.CreateFile();
            Assert.True(x.set_Data("g", "k", "old"));
            x.set_Data("g", "k", "v");
            // The two-argument form takes no group, and the read at the end of the test finds its
            // value by key alone.
            x.set_Data("k2", "w");
            Assert.True(x.Save());

            var y = new XMLHelper(path);
            Assert.Equal("v", y.get_Data("g", "k"));
            Assert.Equal("w", y.get_Data("k2"));
            // The default comes back both when the key is missing from an existing group and when
            // the group itself is missing.
            Assert.Equal("d", y.get_Data("g", "none", "d"));
            Assert.Equal("d", y.get_Data("none", "k", "d"));
        }

        [Fact]
        public void XmlDocumentInMemory_IsReadAndWritten()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<root><userdata><a>1</a></userdata></root>");
            var x = new XMLHelper(doc);
            Assert.Equal("1", x.get_Data("a"));
            Assert.True(x.set_Data("b", "2"));
            // The write lands in the caller's own XmlDocument, so it shows up there without any
            // Save.
            Assert.Equal("2", doc.DocumentElement["userdata"]["b"].InnerText);

            // Keys in the default namespace are read by prefix; one in no namespace by its plain name.
            doc.LoadXml("<root xmlns='http://zenvimex.com'><userdata><a>1</a><b xmlns=''>2</b></userdata></root>");
            x = new XMLHelper(doc);
            Assert.Equal("1", x.get_Data("x:userdata", "x:a"));
            Assert.Equal("2", x.get_Data("x:userdata", "x:b"));
        }

        [Fact]
        public void XmlFileMissingOrUnparsable_GivesDefaults()
        {
            var bad = SettingTests.NewPath(".xml");
            File.WriteAllText(bad, "not xml");
            // The same checks run on a path that was never written and on a file holding text that
            // is not XML.
            foreach (var path in new[] { SettingTests.NewPath(".xml"), bad })
            {
                var x = new XMLHelper(path);
                Assert.Equal("d", x.get_Data("g", "k", "d"));
                Assert.False(x.set_Data("g", "k", "v"));
                Assert.False(x.Save());
            }
        }

        [Fact]
        public void Ini_IsWrittenAsSectionsAndKeys_AndReadBack()
        {
            var path = SettingTests.NewPath(".ini");
            var ini = new INIHelper(path);
            // The value holds '=', which the reader keeps because it splits each line only at the
            // first '='.
            ini.set_Data("userdata", "Name", "a=b");
            ini.set_Data("other", "Key", "1");
            ini.set_Data("userdata", "Name", "c=d");
            // set_Data only changes memory, so the file does not exist yet.
            Assert.False(ini.Exist());
            ini.CreateFile();
            ini.Flush();
            // The test expects sections in the order they were first added, with the second Name
            // value replacing the first in place.
            Assert.Equal(new[] { "[userdata]", "Name=c=d", "[other]", "Key=1" }, File.ReadAllLines(path));

            var back = new INIHelper(path);
            Assert.Equal("c=d", back.get_Data("userdata", "Name", ""));
            Assert.Equal("1", back.get_Data("other", "Key", ""));
            Assert.Equal("x", back.get_Data("other", "Name", "x"));
            Assert.Equal("x", back.get_Data("none", "Key", "x"));
        }
    }
}
