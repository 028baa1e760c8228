// Stands in for CborDataReader of the NuGet package Newtonsoft.Json.Cbor (not served here):
// a Json.NET reader over one CBOR item decoded by System.Formats.Cbor; Tag is the CBOR tag of the current value.
using System.Collections.Generic;
using System.Formats.Cbor;
using System.IO;

namespace Newtonsoft.Json.Cbor
{
    public class CborDataReader : JsonReader
    {
        private readonly CborReader _reader;
        private readonly Stack<bool> _inMap = new Stack<bool>();
        private bool _atKey;

        public CborDataReader(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            _reader = new CborReader(buffer.ToArray(), CborConformanceMode.Lax);
        }

        public ulong? Tag { get; private set; }

        public override bool Read()
        {
            Tag = null;
            if (_reader.PeekState() == CborReaderState.Tag)
                Tag = (ulong)_reader.ReadTag();

            switch (_reader.PeekState())
            {
                case CborReaderState.StartMap: _reader.ReadStartMap(); Enter(true, JsonToken.StartObject); break;
                case CborReaderState.StartArray: _reader.ReadStartArray(); Enter(false, JsonToken.StartArray); break;
                case CborReaderState.EndMap: _reader.ReadEndMap(); Leave(JsonToken.EndObject); break;
                case CborReaderState.EndArray: _reader.ReadEndArray(); Leave(JsonToken.EndArray); break;
                case CborReaderState.TextString:
                    var text = _reader.ReadTextString();
                    if (_atKey) { _atKey = false; SetToken(JsonToken.PropertyName, text); }
                    else SetValue(JsonToken.String, text);
                    break;
                case CborReaderState.UnsignedInteger:
                case CborReaderState.NegativeInteger: SetValue(JsonToken.Integer, _reader.ReadInt64()); break;
                case CborReaderState.HalfPrecisionFloat:
                case CborReaderState.SinglePrecisionFloat:
                case CborReaderState.DoublePrecisionFloat: SetValue(JsonToken.Float, _reader.ReadDouble()); break;
                case CborReaderState.Boolean: SetValue(JsonToken.Boolean, _reader.ReadBoolean()); break;
                case CborReaderState.Null: _reader.ReadNull(); SetValue(JsonToken.Null, null); break;
                default: return false;
            }
            return true;
        }

        private void SetValue(JsonToken token, object value)
        {
            SetToken(token, value);
            _atKey = _inMap.Count > 0 && _inMap.Peek();
        }

        private void Enter(bool map, JsonToken token)
        {
            _inMap.Push(map);
            _atKey = map;
            SetToken(token);
        }

        private void Leave(JsonToken token)
        {
            _inMap.Pop();
            SetValue(token, null);
        }
    }
}
