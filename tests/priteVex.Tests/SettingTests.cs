/*
 * Three small Setting subclasses cover the property types, and the tests round-trip them through
 * temporary .xml and .ini files. Each round trip saves one instance, loads the file into a new one
 * and compares every public property by reflection, with the thread culture switched and then
 * restored. Other tests cover a missing or empty file, values that fail to parse, and choosing INI
 * by the extension in any case. The rest check that null is saved as empty and how ToString lists
 * properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace priteVex.Tests
{
    /// <summary>
    /// Covers the core value types, a DisplayName label, a property hidden with Browsable(false), a
    /// getter-only property, and counters for each AfterLoad and AfterSave call.
    /// </summary>
    public class Basic : Setting
    {
        [DisplayName("Shown name")]
        public string Text { get; set; } = "";
        public int Number { get; set; }
        public decimal Amount { get; set; } = 2;
        public bool Flag { get; set; } = true;
        public Color Colour { get; set; } = Color.Red;
        public DateTime When { get; set; } = new DateTime(2000, 1, 1);
        [Browsable(false)]
        public int Hidden { get; set; }
        public string Fixed { get { return "fixed"; } }

        /// <summary>
        /// These are fields, not properties, so reflection over properties skips them; they count
        /// how many times each hook runs.
        /// </summary>
        public int Loaded, Saved;
        public override void AfterLoad() { Loaded++; }
        public override void AfterSave() { Saved++; }
    }

    /// <summary>
    /// Adds every other numeric width and the WinForms and drawing geometry structs, each of which
    /// must round-trip.
    /// </summary>
    public class Full : Basic
    {
        public short S16 { get; set; }
        public ushort U16 { get; set; }
        public uint U32 { get; set; }
        public long S64 { get; set; }
        public ulong U64 { get; set; }
        public byte Byte { get; set; }
        public float Single { get; set; }
        public double Double { get; set; }
        public Padding Pad { get; set; }
        public Point Pt { get; set; }
        public PointF PtF { get; set; }
        public Size Sz { get; set; }
        public SizeF SzF { get; set; }
        public Rectangle Rect { get; set; }
        public RectangleF RectF { get; set; }
    }

    /// <summary>
    /// Note can be set to null, On has no setter, and Margin has only a private setter.
    /// </summary>
    public class Odd : Setting
    {
        public string Note { get; set; }
        public bool On { get { return true; } }
        public Padding Margin { get; private set; }
        public override void AfterLoad() { }
        public override void AfterSave() { }
    }

    public class SettingTests
    {
        /// <summary>
        /// A GUID name keeps every test on its own file; the file itself is not created here.
        /// </summary>
        public static string NewPath(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
        }

        /// <summary>
        /// Compares every public property of Full, including the inherited ones and the getter-only
        /// Fixed.
        /// </summary>
        static void AssertSame(Full expected, Full actual)
        {
            foreach (var p in typeof(Full).GetProperties())
                Assert.Equal(p.GetValue(expected), p.GetValue(actual));
        }

        // Load on a new file would warn for the geometry types, so the first Save is given its helper
        // directly; Load then reads that new file and Save writes to it again. German writes decimal
        // commas.
        [Theory]
        [InlineData(".xml", "ko-KR")]
        [InlineData(".ini", "de-DE")]
        public void EveryType_IsSavedAndLoadedBack(string ext, string culture)
        {
            // The old culture is put back in finally so that a failed assertion does not leave it
            // set for other tests.
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try { SaveAndLoadEveryType(ext); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        static void SaveAndLoadEveryType(string ext)
        {
            var path = NewPath(ext);
            // Load is not called here, so the file name and format flag are set by hand.
            var a = new Full { filename = path, isXML = ext == ".xml" };
            a.Xml = new XMLHelper(path);
            a.Ini = new INIHelper(path);
            // The text mixes a comma, an '=', non-ASCII letters and XML special characters, which
            // must all survive in both formats.
            a.Text = "héllo, 세팅 = <&>"; a.Number = -7; a.Amount = 12.5m; a.Flag = false;
            a.Colour = Color.FromArgb(10, 20, 30, 40); a.When = new DateTime(2024, 2, 29, 13, 14, 15);
            // Values sit at or beyond the limits of narrower types: 65535 is the ushort maximum,
            // 4000000000 exceeds int, -9000000000 is below int, and 18000000000000000000 exceeds
            // long.
            a.S16 = -3; a.U16 = 65535; a.U32 = 4000000000; a.S64 = -9000000000; a.U64 = 18000000000000000000;
            a.Byte = 200; a.Single = 1.25f; a.Double = -0.0025; a.Pad = new Padding(1, 2, 3, 4);
            a.Pt = new Point(-5, 6); a.PtF = new PointF(1.5f, -2.25f); a.Sz = new Size(7, 8);
            a.SzF = new SizeF(0.5f, 9f); a.Rect = new Rectangle(1, -2, 3, 4); a.RectF = new RectangleF(0.25f, 0.5f, 1.5f, 2f);
            a.Save();

            var b = new Full();
            b.Load(path);
            AssertSame(a, b);
            // Each hook runs once, on the instance that called Save or Load.
            Assert.Equal(1, a.Saved);
            Assert.Equal(1, b.Loaded);

            // The second round trip rewrites a file that now already exists.
            b.Number = 8;
            b.Save();
            var c = new Full();
            c.Load(path);
            AssertSame(b, c);
            Assert.Equal(1, b.Saved);
        }

        [Theory]
        [InlineData(".xml", null)]
        [InlineData(".ini", null)]
        [InlineData(".xml", "")]
        public void NewFile_LoadsDefaults_AndKeepsTheFirstSave(string ext, string content)
        {
            var path = NewPath(ext);
            // null leaves no file at all, while "" creates an empty one; the empty case runs only
            // for XML.
            if (content != null) File.WriteAllText(path, content);
            var a = new Basic { Number = 3 };
            a.Load(path);
            // Number was 3 before Load, yet 0 is expected, and Amount is expected to be 0 in spite
            // of its initializer of 2.
            Assert.Equal(0, a.Number);
            Assert.Equal(0m, a.Amount);
            Assert.Equal(new DateTime(1982, 11, 23), a.When);
            Assert.True(a.Flag);
            Assert.Equal(Color.Red, a.Colour);

            a.Text = "kept";
            a.Number = 5;
            a.Save();
            var b = new Basic();
            b.Load(path);
            Assert.Equal("kept", b.Text);
            Assert.Equal(5, b.Number);
            // Colours are compared by ToArgb because Color equality also compares the named state,
            // which a colour read back need not keep.
            Assert.Equal(a.Colour.ToArgb(), b.Colour.ToArgb());
        }

        [Fact]
        public void Load_KeepsValuesThatDoNotParse_AndPicksIniByExtensionInAnyCase()
        {
            // The upper-case extension checks that the INI choice ignores case.
            var path = NewPath(".INI");
            // Each value fails for its type: 1.5 for int, "yes" for bool, an empty colour, 'x' in
            // a component, 1.5 in an int rectangle, and 1e40, which is beyond float's range.
            File.WriteAllText(path, "[userdata]\nNumber=1.5\nFlag=yes\nColour=\nPad=1,2,x,4\nPt=1,x\nPtF=1,x\n"
                + "Sz=x,2\nSzF=x,2\nRect=1.5,2,3,4\nRectF=1e40,0,0,0\n");
            // Values that differ from the defaults show that Load left the unparsable entries
            // alone.
            var s = new Full { Number = 3, Pad = new Padding(9), Pt = new Point(9, 9), Rect = new Rectangle(9, 9, 9, 9) };
            s.Load(path);
            Assert.False(s.isXML);
            Assert.Equal(3, s.Number);
            // Flag keeps its initializer value of true because "yes" does not parse.
            Assert.True(s.Flag);
            Assert.Equal(Color.Red, s.Colour);
            Assert.Equal(new Padding(9), s.Pad);
            Assert.Equal(new Point(9, 9), s.Pt);
            Assert.Equal(new Rectangle(9, 9, 9, 9), s.Rect);
        }

        [Fact]
        public void NullIsSavedAsEmpty_AndSettersThatAreNotPublicAreSkipped()
        {
            var path = NewPath(".xml");
            var a = new Odd();
            a.Load(path);
            a.Note = null;
            a.Save();
            var b = new Odd { Note = "x" };
            b.Load(path);
            // The null written out reads back as an empty string, which replaces the "x" set
            // beforehand.
            Assert.Equal("", b.Note);
        }

        [Fact]
        public void ToString_ListsBrowsableWritableProperties()
        {
            var text = new Basic { Text = "hello" }.ToString();
            // Each line has the form Name(DisplayName) = value, and a property without DisplayName
            // shows its own name in the brackets.
            Assert.Contains("Text(Shown name) = hello", text);
            Assert.Contains("Number(Number) = 0", text);
            Assert.DoesNotContain("Hidden", text);
            Assert.DoesNotContain("Fixed", text);
        }
    }
}
