// Stands in for CborDataWriter of the NuGet package Newtonsoft.Json.Cbor (not served here):
// a Json.NET writer whose output is encoded as CBOR by System.Formats.Cbor; Flush writes the finished item to the stream.
using System.Formats.Cbor;
using System.IO;

namespace Newtonsoft.Json.Cbor
{
    public class CborDataWriter : JsonWriter
    {
        private readonly Stream _stream;
        private readonly CborWriter _writer = new CborWriter(CborConformanceMode.Lax);

        public CborDataWriter(Stream stream)
        {
            _stream = stream;
        }

        public void WriteTag(ulong tag) => _writer.WriteTag((CborTag)tag);

        public override void WriteStartObject() { base.WriteStartObject(); _writer.WriteStartMap(null); }

        public override void WriteStartArray() { base.WriteStartArray(); _writer.WriteStartArray(null); }

        protected override void WriteEnd(JsonToken token)
        {
            base.WriteEnd(token);
            if (token == JsonToken.EndObject) _writer.WriteEndMap(); else _writer.WriteEndArray();
        }

        public override void WritePropertyName(string name) { base.WritePropertyName(name); _writer.WriteTextString(name); }

        public override void WriteNull() { base.WriteNull(); _writer.WriteNull(); }

        public override void WriteValue(string value)
        {
            if (value == null) { WriteNull(); return; }
            base.WriteValue(value);
            _writer.WriteTextString(value);
        }

        public override void WriteValue(bool value) { base.WriteValue(value); _writer.WriteBoolean(value); }

        public override void WriteValue(int value) { base.WriteValue(value); _writer.WriteInt32(value); }

        public override void WriteValue(long value) { base.WriteValue(value); _writer.WriteInt64(value); }

        public override void WriteValue(float value) { base.WriteValue(value); _writer.WriteSingle(value); }

        public override void WriteValue(double value) { base.WriteValue(value); _writer.WriteDouble(value); }

        public override void Flush()
        {
            if (_writer.IsWriteCompleted)
            {
                var bytes = _writer.Encode();
                _stream.Write(bytes, 0, bytes.Length);
                _writer.Reset();
            }
            _stream.Flush();
        }
    }
}
