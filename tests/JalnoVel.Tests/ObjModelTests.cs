using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Cbor;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;

namespace JalnoVel.Tests
{
    public class ObjModelTests
    {
        // The steps of 001's Thermostat.UpdateWithWebsocketData: the channel property found by name,
        // the text converted to its generic argument, then set through the runtime type's "Feedback".
        private static void SetFeedbackByName(FunctionChannel channel, string propertyName, string value)
        {
            var channelProperty = channel.GetType().GetProperties().First(x => x.Name == propertyName);
            var val = value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            var propertyValue = channelProperty.GetValue(channel);
            var type = channelProperty.PropertyType.GetGenericArguments()[0];
            object channelValue;
            if (Nullable.GetUnderlyingType(type) is Type inner && inner.IsEnum)
                channelValue = Activator.CreateInstance(type, Enum.Parse(inner, val));
            else if (type.IsEnum)
                channelValue = Enum.Parse(type, val);
            else
                channelValue = Convert.ChangeType(val, type);
            propertyValue.GetType().GetProperty(nameof(IStateProperty<object>.Feedback)).SetValue(propertyValue, channelValue);
        }

        [Fact]
        public void WebsocketValuesSetByNameAreReadBackTyped()
        {
            var thermostat = new ThermoICEWiFiActuatorChannel();
            SetFeedbackByName(thermostat, "Setpoint", "21.5");
            SetFeedbackByName(thermostat, "HvacCurrentMode", "Eco");
            SetFeedbackByName(thermostat, "HvacPreviousMode", "Comfort");
            SetFeedbackByName(thermostat, "IsSetpointForced", "True");
            var sensor = new TemperatureSensorWiFiSensorChannel();
            SetFeedbackByName(sensor, "Temperature", "19.8");

            Assert.Equal(21.5f, thermostat.Setpoint.Feedback);
            Assert.Equal(HvacMode.Eco, thermostat.HvacCurrentMode.Feedback);
            Assert.Equal(HvacMode.Comfort, thermostat.HvacPreviousMode.Feedback);
            Assert.True(thermostat.IsSetpointForced.Feedback);
            Assert.Equal(19.8f, sensor.Temperature.Feedback);
        }

        private static byte[] WriteCbor(object value)
        {
            var stream = new MemoryStream();
            var writer = new CborDataWriter(stream);
            new FixedPoint1DecimalCborConverter().WriteJson(writer, value, JsonSerializer.CreateDefault());
            writer.Flush();
            return stream.ToArray();
        }

        private static CborDataReader ReadCbor(byte[] bytes)
        {
            var reader = new CborDataReader(new MemoryStream(bytes));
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

        [Fact]
        public void CronoPeriodRoundTripsThroughCborSerializer()
        {
            var serializer = JsonSerializer.CreateDefault();
            var stream = new MemoryStream();
            var writer = new CborDataWriter(stream);
            serializer.Serialize(writer, new ThermoICECronoPeriod { H = 6, M = 30, T = 20.5f });
            writer.Flush();

            stream.Position = 0;
            var period = serializer.Deserialize<ThermoICECronoPeriod>(new CborDataReader(stream));

            Assert.Equal((6, 30), (period.H, period.M));
            Assert.Equal(20.5f, period.T);
        }

        [Fact]
        public void ConfigParametersTimetablesRoundTripAsTheAppSendsAndReads()
        {
            var config = new ThermoICEConfigParameters { DeviceName = "Living" };
            config.Timetables[0, 2] = new[]
            {
                new ThermoICECronoPeriod { H = 6, M = 30, T = 21.5f },
                new ThermoICECronoPeriod { H = 22, M = 0, T = "E" }
            };

            // RestServices sends JsonConvert.SerializeObject(body) and reads json["configParameters"].ToObject<...>().
            var json = JObject.Parse("{\"configParameters\":" + JsonConvert.SerializeObject(config) + "}");
            var back = ((JObject)json["configParameters"]).ToObject<ThermoICEConfigParameters>();

            Assert.Equal("Living", back.DeviceName);
            Assert.Equal(2, back.Timetables.GetLength(0));
            Assert.Equal(7, back.Timetables.GetLength(1));
            Assert.Null(back.Timetables[1, 6]);
            var day = back.Timetables[0, 2];
            Assert.Equal((6, 30, 22, 0), (day[0].H, day[0].M, day[1].H, day[1].M));
            Assert.Equal(21.5m, Convert.ToDecimal(day[0].T));
            Assert.Equal("E", day[1].T);
        }
    }
}
