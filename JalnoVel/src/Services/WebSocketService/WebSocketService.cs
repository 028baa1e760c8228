/*
 * Opens a realtime WebSocket to a single thermostat and exposes what the server pushes as an
 * observable stream of parsed channel/property/value records. Each subscription builds the URL
 * from the current Environment and the cached user token, connects, then starts a long-running
 * receive loop. Once that loop is started, it sends one subscribe command naming the channels to
 * listen to. Each text frame is parsed by ParseReceivedMessage and emitted as a WebSocketData.
 * Disposing the subscription closes the socket, cancels the shared token and releases both.
 */
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Services.CacheService;
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JalnoVel.Services.WebSocketService
{
    public class WebSocketService : IWebSocketService
    {

        protected readonly ICacheService CacheService;


        /// <summary>
        /// Backing field for Environment; the constructor sets it to Production, and it is read
        /// again on every subscription when the URL is built.
        /// </summary>
        private ServerParamsHelper.ServerEnvironment _environment;
        public ServerParamsHelper.ServerEnvironment Environment
        {
            get => _environment;
            set => _environment = value;
        }

        /// <summary>
        /// The cache is optional here, but without it every subscription fails at once through
        /// OnError.
        /// </summary>
        public WebSocketService(ICacheService cache = null)
        {
            CacheService = cache;
            Environment = ServerParamsHelper.ServerEnvironment.Production;
        }

        public IObservable<WebSocketData> OpenWsConnectionForThermostat(Thermostat thermostat)
        {
            // Nothing connects until subscription, and each subscriber gets its own socket, token
            // source and receive loop.
            return Observable.Create<WebSocketData>(
                async observer =>
                {
                    // Precondition failures are reported to the observer with an empty disposable
                    // rather than thrown.
                    if (CacheService == null)
                    {
                        observer.OnError(new Exception("Cache non injectata"));
                        return Disposable.Empty;
                    }
                    if (CacheService.UserJwtToken == null)
                    {
                        observer.OnError(new ArgumentNullException("Token utente non presente"));
                        return Disposable.Empty;
                    }
                    var wsClient = new ClientWebSocket();
                    var cancellationTokenSource = new CancellationTokenSource();
                    string url = $"{ServerParamsHelper.WebSocketApiUrl(Environment, "wss")}thermoice/{thermostat.MacAddress}/realtime?bearer={CacheService.UserJwtToken}";
                    // Only the part before '?' is logged, so the bearer token carried in the query
                    // string stays out of the log.
                    TKLog.Log("url websocket: \"" + url.Split('?')[0] + "\"");
                    try
                    {
                        await wsClient.ConnectAsync(new Uri(url), cancellationTokenSource.Token);
                    }
                    catch
                    {
                        // A failed connect releases the socket and token source here because no
                        // disposable is returned that could do it later.
                        wsClient.Dispose();
                        cancellationTokenSource.Dispose();
                        throw;
                    }
                    TKLog.Log("Connesso al websocket");
                    // StartNew with an async lambda returns a Task of Task, so this await waits
                    // only until the loop has started, not until it ends.
                    await Task.Factory.StartNew(async () =>
                    {
                        //inizio lettura messaggi dal server su canale websocket
                        while (wsClient.State == WebSocketState.Open)
                        {
                            // A fresh 4096-byte buffer for each message, reused across its chunks;
                            // a 5000-byte message arrives as 4096 then 904 bytes, and each chunk
                            // is decoded and parsed on its own.
                            var message = new ArraySegment<byte>(new byte[4096]);
                            WebSocketReceiveResult result;
                            do
                            {
                                try
                                {
                                    //ricezione messaggio dal server!
                                    result = await wsClient.ReceiveAsync(message, cancellationTokenSource.Token);
                                    // A close or binary frame leaves the inner loop, and the outer
                                    // loop then rechecks the socket state.
                                    if (result.MessageType != WebSocketMessageType.Text) break; //closed...
                                    //conversione messaggio in array di byte e poi in stringa UTF8    
                                    byte[] messageBytes = message.Skip(message.Offset).Take(result.Count).ToArray();
                                    string receivedMessage = Encoding.UTF8.GetString(messageBytes);
                                    TKLog.Log("Received: {0}", receivedMessage);
                                    var parsedData = ParseReceivedMessage(receivedMessage);
                                    if (parsedData != null) observer.OnNext(parsedData);
                                }
                                catch (InvalidOperationException e)
                                {
                                    // A synthetic end-of-message result ends the inner loop
                                    // without failing the stream, so the socket state decides
                                    // whether reading continues.
                                    result = new WebSocketReceiveResult(0, WebSocketMessageType.Text, true);
                                    TKLog.Log("Errore durante la ricezione del messaggio del canale WebSocket: {0}", e.Message);

                                }
                                catch (Exception e)
                                {
                                    TKLog.Log("Errore durante la ricezione del messaggio del canale WebSocket: {0}", e.Message);
                                    // Any other failure, including a ParseReceivedMessage
                                    // exception, ends the stream with an error and stops the loop.
                                    observer.OnError(e);
                                    return;
                                }
                            } while (!result.EndOfMessage);
                        }
                        // Reached once the socket is no longer Open, completing the stream
                        // normally.
                        observer.OnCompleted();
                    }, cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);


                    //INVIO COMANDO SUBSCRIBE SUI CANALI PER RICEZIONE MESSAGGI BROADCAST DAL SERVER
                    await SendMessageAsync(wsClient, "SUB;ThermoICE;TemperatureSensor;AuxTemperatureSensor;ValveController;HumidityController;HumiditySensor", cancellationTokenSource);
                    // Close is attempted first, and its failure is only logged; the finally block
                    // always cancels any pending receive before disposing the token source and
                    // socket.
                    return Disposable.Create(async () =>
                    {
                        TKLog.Log("WebSocket disposed");
                        try
                        {
                            await wsClient.CloseAsync(WebSocketCloseStatus.NormalClosure, "Tutto ok", cancellationTokenSource.Token);
                        }
                        catch (Exception e)
                        {
                            TKLog.Log("Errore durante la chiusura del canale WebSocket {0}", e.Message);
                        }
                        finally
                        {
                            cancellationTokenSource.Cancel();
                            wsClient.Dispose();
                            cancellationTokenSource.Dispose();
                        }

                    });

                });
        }

        /// <summary>
        /// Sends the text UTF-8 encoded as one final text frame. It throws on null input or a
        /// socket that is not Open, logs and swallows InvalidOperationException, and lets any other
        /// exception reach the caller.
        /// </summary>
        private async Task SendMessageAsync(ClientWebSocket wsClient, string message, CancellationTokenSource cancellationTokenSource)
        {
            if (wsClient == null)
                throw new ArgumentNullException(nameof(wsClient));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (wsClient.State != WebSocketState.Open)
            {
                throw new Exception("WebSocket client is not open");
            }
            byte[] byteMessage = Encoding.UTF8.GetBytes(message);
            var segmnet = new ArraySegment<byte>(byteMessage);
            try
            {
                await wsClient.SendAsync(segmnet, WebSocketMessageType.Text, true, cancellationTokenSource.Token);
            }
            catch (InvalidOperationException e)
            {
                TKLog.Log("Errore durante l'invio del messaggio {0} del canale WebSocket: {1}", segmnet, e.Message);
            }
        }

        private WebSocketData ParseReceivedMessage(string message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            // The first three characters are dropped without checking that they are "RT;". A
            // message shorter than that throws, which the receive loop turns into OnError.
            message = message.Substring("RT;".Length, message.Length - "RT;".Length);
            var parts = message.Split(";".ToCharArray());
            // Trace: "RT;SENSOR_PROBE1;TEMPERATURE=25.5" becomes "SENSOR_PROBE1;TEMPERATURE=25.5",
            // which splits into two parts; any other count returns null, which the caller skips.
            if (parts.Length == 2)//esempio di stringa attesa: SENSOR_PROBE1;TEMPERATURE=25.5
            {
                var channelStr = parts[0];
                //il pseudo-canale non viene convertito perchè il parser genera un'eccezione e per tanto gestisco con un IF qua 
                ThermoIceChannel? strThermoIceChannel = channelStr == PseudoChannelId ? (ThermoIceChannel?)null : EnumExtensions<ThermoIceChannel>.GetEnumValueFromString(channelStr); //"SENSOR_PROBE1"
                var property = parts[1].Split("=".ToCharArray());//"TEMPERATURE=25.5"
                // A value that itself contains '=' splits into more than two pieces and yields
                // null.
                if (property.Length == 2)
                {
                    return new WebSocketData { ThermoIceChannel = strThermoIceChannel, PropertyName = property[0], PropertyValue = property[1] };
                }
            }

            return null;
        }

        /// <summary>
        /// The device-level pseudo-channel; ParseReceivedMessage maps it to a null
        /// ThermoIceChannel.
        /// </summary>
        private static readonly string PseudoChannelId = "$DEVICE";

        /// <summary>
        /// A null ThermoIceChannel marks the device pseudo-channel, and PropertyValue is left as
        /// the raw received text.
        /// </summary>
        public class WebSocketData
        {
            public ThermoIceChannel? ThermoIceChannel;
            public string PropertyName;
            public string PropertyValue;
        }
    }
}
