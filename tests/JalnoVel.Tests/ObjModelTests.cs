/*
 * Checks that FixedPoint1DecimalCborConverter writes a float with a tenths digit as a CBOR tag 10
 * item and a whole float as a bare untagged integer, and that ReadJson turns each back into the
 * same float. WriteCbor runs only the converter against an in-memory CborDataWriter, and ReadCbor
 * returns a reader already placed on the first item.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Cbor;
using Xunit;
using Zenbeto.ThermoICE.ObjModel;

namespace JalnoVel.Tests
{
    public class ObjModelTests
    {
        private static byte[] WriteCbor(object value)
        {
            var stream = new MemoryStream();
            var writer = new CborDataWriter(stream);
            new FixedPoint1DecimalCborConverter().WriteJson(writer, value, JsonSerializer.CreateDefault());
            // The writer is flushed before ToArray so that no written bytes are still held in the
            // writer.
            writer.Flush();
            return stream.ToArray();
        }

        private static CborDataReader ReadCbor(byte[] bytes)
        {
            var reader = new CborDataReader(new MemoryStream(bytes));
            // The reader is moved onto the item first, because Tag and ReadJson both look at the
            // current token, as a serializer would leave it.
            reader.Read();
            return reader;
        }

        [Fact]
        public void CborWritesOneDecimalAsTag10AndReadsItBack()
        {
            var bytes = WriteCbor(21.5f);

            Assert.Equal(new byte[] { 0xCA, 0x18, 0xD7 }, bytes); // tag 10, unsigned 215
            var reader = ReadCbor(bytes);
            Assert.Equal(10UL, reader.Tag);
            Assert.Equal(21.5f, new FixedPoint1DecimalCborConverter().ReadJson(reader, typeof(float), null, JsonSerializer.CreateDefault()));
        }

        [Fact]
        public void CborWritesWholeNumbersUntagged()
        {
            var bytes = WriteCbor(21f);

            Assert.Equal(new byte[] { 0x15 }, bytes);
            var reader = ReadCbor(bytes);
            Assert.Null(reader.Tag);
            Assert.Equal(21f, new FixedPoint1DecimalCborConverter().ReadJson(reader, typeof(float), null, JsonSerializer.CreateDefault()));
        }
    }
}
