/*
 * JSON shape of an object-model channel (a FunctionChannel such as ThermoICEWiFiActuatorChannel):
 * one member per state property, named as the C# property, holding its Feedback value, e.g.
 * {"Setpoint": 21.5, "HvacCurrentMode": "Comfort", "IsThermostatInManualMode": false}.
 * Enums are read by name or number. Members with no state property of that name are skipped.
 * The websocket updates use the same property names (Thermostat.UpdateWithWebsocketData).
 */
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenbeto.HappyHome20.ObjModel;

namespace JalnoVel.Helpers.JsonCustomConverters
{
    public class ZenbetoChannelConverter : JsonConverter
    {
        public const string FeedbackPropertyName = nameof(IStateProperty<object>.Feedback);

        public override bool CanConvert(Type objectType) => typeof(FunctionChannel).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var channel = existingValue ?? Activator.CreateInstance(objectType);
            foreach (var member in JObject.Load(reader).Properties())
            {
                var stateProperty = objectType.GetProperty(member.Name)?.GetValue(channel);
                var feedback = stateProperty?.GetType().GetProperty(FeedbackPropertyName);
                if (feedback != null)
                {
                    feedback.SetValue(stateProperty, member.Value.ToObject(feedback.PropertyType, serializer));
                }
            }
            return channel;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (var property in value.GetType().GetProperties().Where(p => p.PropertyType.IsGenericType && p.GetIndexParameters().Length == 0))
            {
                var stateProperty = property.GetValue(value);
                var feedback = stateProperty?.GetType().GetProperty(FeedbackPropertyName);
                if (feedback != null)
                {
                    writer.WritePropertyName(property.Name);
                    serializer.Serialize(writer, feedback.GetValue(stateProperty));
                }
            }
            writer.WriteEndObject();
        }
    }
}
