/*
 * Names shared with the object model's channels. Thermostat.UpdateWithWebsocketData sets a
 * channel property's value through its Feedback property (IStateProperty<T>.Feedback), for the
 * websocket updates and for the "channels" object of the REST thermostat JSON alike.
 */
using Zenbeto.HappyHome20.ObjModel;

namespace JalnoVel.Helpers.JsonCustomConverters
{
    public static class ZenbetoChannelConverter
    {
        public const string FeedbackPropertyName = nameof(IStateProperty<object>.Feedback);
    }
}
