/*
 * Round-trips flash segment lists through XmlSerializeUtil's string, stream, reader and file
 * overloads, checks that cloning gives an independent copy, and checks that CompareElement carries
 * values from an old XML config into a newer one. Segments builds fresh data on each call, and
 * AssertSame compares addresses and block contents element by element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bots.TestBench.Util.LSDFlash;
using Xunit;

namespace Bots.TestBench.Util.Tests
{
    /// <summary>
    /// XML序列化、克隆与配置合并测试
    /// </summary>
    public class XmlSerializeUtilTests
    {
        private static List<LSDFlashSegment> Segments()
        {
            return new List<LSDFlashSegment>
            {
                new LSDFlashSegment { Address = 0x0100, Block = new List<byte> { 1, 2, 3 } },
                new LSDFlashSegment { Address = 0xFFFF, Block = new List<byte> { 0xAA } },
            };
        }

        private static void AssertSame(IList<LSDFlashSegment> expected, IList<LSDFlashSegment> actual)
        {
            Assert.Equal(expected.Select(s => s.Address), actual.Select(s => s.Address));
            // xUnit compares each byte list by its contents, so separately deserialized lists
            // still count as equal.
            Assert.Equal(expected.Select(s => s.Block), actual.Select(s => s.Block));
        }

        [Fact]
        public void SerializerRoundTripsThroughEachDeserializeOverload()
        {
            List<LSDFlashSegment> segments = Segments();
            // One serialized string feeds all four deserializers: generic and Type-based, reading
            // from text, a Stream and a TextReader.
            string xml = XmlSerializeUtil.Serializer(segments);

            AssertSame(segments, XmlSerializeUtil.Deserialize<List<LSDFlashSegment>>(xml));
            AssertSame(segments, (List<LSDFlashSegment>)XmlSerializeUtil.Deserialize(typeof(List<LSDFlashSegment>), xml));
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                AssertSame(segments, XmlSerializeUtil.Deserialize<List<LSDFlashSegment>>(stream));
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml))))
            {
                AssertSame(segments, (List<LSDFlashSegment>)XmlSerializeUtil.Deserialize(typeof(List<LSDFlashSegment>), reader));
            }
        }

        [Fact]
        public void XmlSerializeWithEncodingRoundTripsAndBadTextGivesNull()
        {
            List<LSDFlashSegment> segments = Segments();
            string xml = XmlSerializeUtil.XmlSerialize(segments, Encoding.UTF8);

            // The declaration names the chosen encoding; malformed XML is expected to give null
            // rather than throw.
            Assert.Contains("encoding=\"utf-8\"", xml);
            AssertSame(segments, XmlSerializeUtil.XmlDeserialize<List<LSDFlashSegment>>(xml, Encoding.UTF8));
            Assert.Null(XmlSerializeUtil.XmlDeserialize<List<LSDFlashSegment>>("<not-closed>", Encoding.UTF8));
        }

        [Fact]
        public void XmlSerializeToFileRoundTripsWideSegments()
        {
            // GetTempFileName creates an empty file, hence the delete in finally.
            string path = Path.GetTempFileName();
            try
            {
                List<LSDFlashSegmentW> segments = new List<LSDFlashSegmentW>
                {
                    new LSDFlashSegmentW { Address = 0x08010000, Block = new List<byte> { 9, 8, 7 } },
                };
                XmlSerializeUtil.XmlSerializeToFile(segments, path, Encoding.Unicode);

                List<LSDFlashSegmentW> read = XmlSerializeUtil.XmlDeserializeFromFile<List<LSDFlashSegmentW>>(path, Encoding.Unicode);
                // The wide variant's address and bytes survive a file round trip in UTF-16; a
                // missing file gives null.
                Assert.Equal(0x08010000u, read.Single().Address);
                Assert.Equal(new byte[] { 9, 8, 7 }, read.Single().Block);
                Assert.Null(XmlSerializeUtil.XmlDeserializeFromFile<List<LSDFlashSegmentW>>(path + ".missing", Encoding.Unicode));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void XmlCloneGivesAnEqualSeparateCopy()
        {
            List<LSDFlashSegment> segments = Segments();
            List<LSDFlashSegment> copy = XmlSerializeUtil.XmlClone(segments);

            AssertSame(segments, copy);
            Assert.NotSame(segments[0], copy[0]);
            // Growing the copy's block leaves the original at 3 bytes, so the clone shares no
            // lists with its source.
            copy[0].Block.Add(4);
            Assert.Equal(3, segments[0].Block.Count);
        }

        [Fact]
        public void CompareElementCarriesOldValuesIntoTheNewerConfig()
        {
            XmlDocument oldDoc = new XmlDocument();
            oldDoc.LoadXml("<Config><Name>bench 7</Name><Serial><Port baud=\"9600\">COM3</Port></Serial>"
                + "<Segments><Segment addr=\"1\" /><Segment addr=\"2\" /></Segments></Config>");
            XmlDocument newDoc = new XmlDocument();
            newDoc.LoadXml("<Config version=\"2\"><Name>default</Name><Serial><Port baud=\"115200\" parity=\"none\">COM1</Port></Serial>"
                + "<Segments><Segment addr=\"0\" /><Segment addr=\"0\" /></Segments><Timeout>10</Timeout></Config>");

            // Where both documents have a value, the old text and attribute values win: Name
            // becomes bench 7, baud 9600, the port COM3, and the two Segment elements take 1 and 2
            // in order. Parts only in the new document, the version and parity attributes and
            // Timeout, are kept.
            XmlSerializeUtil.CompareElement(oldDoc.DocumentElement, newDoc.DocumentElement);

            Assert.Equal("<Config version=\"2\"><Name>bench 7</Name><Serial><Port baud=\"9600\" parity=\"none\">COM3</Port></Serial>"
                + "<Segments><Segment addr=\"1\" /><Segment addr=\"2\" /></Segments><Timeout>10</Timeout></Config>",
                newDoc.DocumentElement.OuterXml);
        }
    }
}
