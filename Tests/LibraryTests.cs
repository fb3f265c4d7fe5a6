/*
 * Tests of the shared helpers the decoders and the workspace use: XmlUtils attribute reads with
 * defaults and typed parsing, Converter hex parsing and bit tests, and CSVBuilder quoting.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using JallaVia;
using Xunit;

namespace MeterReader.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void XmlAttributesFallBackToTheirDefaults()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<a n='5' blank=' ' bad='x' d='1.5' />");
            XmlNode a = doc.DocumentElement;
            Assert.Equal("5", XmlUtils.GetAttribute(a, "n"));
            // An attribute holding only whitespace counts as absent and yields the default.
            Assert.Equal("d", XmlUtils.GetAttribute(a, "blank", "d"));
            // A missing attribute with no default given yields an empty string.
            Assert.Equal("", XmlUtils.GetAttribute(a, "missing"));
            Assert.Equal(5, XmlUtils.GetAttribute<int>(a, "n"));
            // A value that cannot be parsed as the type of the default gives the default, here 3.
            Assert.Equal(3, XmlUtils.GetAttribute(a, "bad", 3));
            // A null node gives the default rather than throwing.
            Assert.True(XmlUtils.GetAttribute(null, "n", true));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so "1.5" still parsing as 1.5 shows the
            // parse does not follow the current culture; the culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(1.5, XmlUtils.GetAttribute<double>(a, "d")); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void HexAndBitsReadAsTheDecodersNeed()
        {
            Assert.Equal(255, Converter.HexValueToInt("FF"));
            // "FFFFFFFF" is read as a 32-bit two's-complement value, giving -1.
            Assert.Equal(-1, Converter.HexValueToInt("FFFFFFFF"));
            Assert.Throws<FormatException>(() => Converter.HexValueToInt("G1"));
            // 4 is binary 100, so bit 2 is set and bit 0 is clear.
            Assert.True(((byte)4).GetBit(2));
            Assert.False(((byte)4).GetBit(0));
        }

        [Fact]
        public void CsvQuotesSeparatorsQuotesAndLineBreaks()
        {
            var csv = new CSVBuilder();
            csv.AddRowLine("a", "say \"hi\"", "two\nlines", "b,c");
            // Fields holding a quote, a line break or a comma are wrapped in quotes, inner quotes
            // are doubled, and the row ends with Environment.NewLine.
            Assert.Equal("a,\"say \"\"hi\"\"\",\"two\nlines\",\"b,c\"" + Environment.NewLine, csv.ToString());
        }
    }
}
