using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Cbor;

namespace Zenbeto.ThermoICE.ObjModel
{
    /// <summary>
    /// Serializes a .NET Core double in a fictitious CBOR data type created to
    /// permit the serialization of fixed point number with just one decimal
    /// of a .NET float (or its superset, double) in a smaller amount of data
    /// and without losing precision, at least for the single decimal.
    /// </summary>
    public class FixedPoint1DecimalCborConverter : JsonConverter
    {
        public const int CUSTOM_TOKEN_FIXED1DECIMAL = 10;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object) || objectType == typeof(float) || objectType == typeof(double);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader is CborDataReader cborReader)
            {
                var customTag = cborReader.Tag;

                if (customTag == CUSTOM_TOKEN_FIXED1DECIMAL)
                {
                    return Convert.ToSingle(reader.Value) / 10;
                }
                else
                {
                    if (objectType == typeof(float))
                    {
                        return Convert.ToSingle(reader.Value);
                    }
                }
            }

            return reader.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (writer is CborDataWriter cborWriter)
            {
                if (value is float || value is double || value is int || value is long)
                {
                    float localValue = Convert.ToSingle(value);
                    
                    if (localValue != Math.Floor(localValue))
                    {
                        cborWriter.WriteTag(CUSTOM_TOKEN_FIXED1DECIMAL);
                        cborWriter.WriteValue((int)Math.Round(localValue * 10));
                    }
                    else
                    {
                        cborWriter.WriteValue((int)localValue);
                    }
                }
                else
                {
                    cborWriter.WriteValue(value as string);
                }
            }
            else
            {
                writer.WriteValue(value);
            }
        }
    }
}
