/*
 * Finds thermostats on the local network over UDP and keeps them in an observable list.
 * StartDiscovery stops any earlier listener, builds a fresh receiver and sender, attaches a
 * handler that parses tab-separated replies, starts listening, and then schedules the first probe.
 * Probing loops through PlanAnotherPolling and SendUdpMessage: each send schedules the next send
 * four seconds later for as long as _pollingDisposable is not null. StopDiscovery breaks that
 * loop, closes both sockets and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Text;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Services.DataService;
using Sockets.Plugin;

namespace JalnoVel.Services.DiscoveryService
{
    public class DiscoveryService : IDiscoveryService
    {
        private const string DiscoveryPayload = "GWTHERMOICE2\t1\t10\r\n";
        private const string DiscoveryInitPayload = "GWTHERMOICE2";
        private static string DiscoveryBroadcastIp => ServerParamsHelper.ThermostatDiscoveryAddress;
        private static int DiscoveryPort => ServerParamsHelper.ThermostatDiscoveryPort;
        private static int ListeningPort => ServerParamsHelper.ThermostatDiscoveryListeningPort;

        /// <summary>
        /// Both socket fields are replaced by InitClients on every StartDiscovery, so a receiver
        /// never carries handlers from an earlier run.
        /// </summary>
        private UdpSocketReceiver _udpSocketReceiver;
        private UdpClient _udpSocketClient;
        /// <summary>
        /// Handle of the pending four-second timer. A non-null value keeps the polling loop alive;
        /// StopDiscovery sets it to null to end the loop.
        /// </summary>
        private IDisposable _pollingDisposable;
        protected readonly IDataService DataService;

        public ObservableCollection<Thermostat> DiscoveredThermostats { get; }

        bool _isListening = false;

        public DiscoveryService(IDataService dataService = null)
        {
            DataService = dataService;
            DiscoveredThermostats = new ObservableCollection<Thermostat>();
            InitClients();
        }

        /// <summary>
        /// Returns true when any listed thermostat has the same MacAddress. This is the same key
        /// the receive handler uses to replace entries.
        /// </summary>
        bool IsAlreadyDiscovered(Thermostat thermostat)
        {
            Thermostat item = DiscoveredThermostats.FirstOrDefault(i => i.MacAddress.Equals(thermostat.MacAddress));
            return item != null;
        }

        private void InitClients()
        {
            _udpSocketReceiver = new UdpSocketReceiver();
            _udpSocketClient = new UdpClient();
            _udpSocketClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.IpTimeToLive, true);
            _udpSocketClient.ExclusiveAddressUse = false;
        }

        /// <summary>
        /// The first probe goes out four seconds after listening starts, not right away, because
        /// the first PlanAnotherPolling only schedules a timer.
        /// </summary>
        public async void StartDiscovery()
        {
            if (_isListening && _udpSocketReceiver != null)
            {
                TKLog.Log("Interrompo l'ascolto sul socket udp se ancora attivo");
                await _udpSocketReceiver.StopListeningAsync();
                TKLog.Log("Stop listening ok");
                _isListening = false;
                TKLog.Log("is listening false");
            }

            // Runs after the old receiver has stopped, so the port is free when the new receiver
            // binds to it.
            this.InitClients();
            TKLog.Log("Clients inizializzati");
            try
            {
                _udpSocketReceiver.MessageReceived += (sender, args) =>
                {
                    var messageInputServer = Encoding.UTF8.GetString(args.ByteData, 0, args.ByteData.Length);
                    TKLog.Log("Response message from " + args.RemoteAddress + ":" + args.RemotePort + ": " + messageInputServer);
                    var splittedResponse = messageInputServer.Split('\t');
                    // A reply is accepted only when its first field matches the probe prefix and
                    // it has at least five fields, so indexes 2 to 4 exist. Example: with six
                    // fields, field 5 becomes the installation name; with five fields the name is
                    // empty.
                    if (splittedResponse[0].Equals(DiscoveryInitPayload) && splittedResponse.Length > 4)
                    {
                        var thermostat = new Thermostat() { MacAddress = splittedResponse[2], DeviceIdentifier = splittedResponse[4], Name = splittedResponse[3], Installation = new Installation() { Name = splittedResponse.Length > 5 ? splittedResponse[5] : string.Empty } };

                        // The MAC address is the identity. A thermostat that answers again is
                        // removed and re-added with fresh data, so it moves to the end of the list
                        // instead of appearing twice.
                        var thermostatInTheList = DiscoveredThermostats.SingleOrDefault(t => t.MacAddress == thermostat.MacAddress);
                        if (thermostatInTheList != null)
                        {
                            DiscoveredThermostats.Remove(thermostatInTheList);
                        }
                        DiscoveredThermostats.Add(thermostat);
                    }
                };
                TKLog.Log("Inizio ad ascoltare le risposte UDP");
                await _udpSocketReceiver.StartListeningAsync(ListeningPort);
                TKLog.Log("Ascolto avviato");
                // The flag is set only after StartListeningAsync succeeds, so the next
                // StartDiscovery tries to stop only a receiver that actually started.
                _isListening = true;
                TKLog.Log("Is listening");
                PlanAnotherPolling();
                TKLog.Log("planned another polling");

            }
            catch (Exception ex)
            {
                TKLog.Log("Errore durante la procedura di discovery: " + ex.Message);
                _isListening = false;
            }
        }

        /// <summary>
        /// Send failures are only logged, so one failed broadcast does not end the polling loop.
        /// </summary>
        private async void SendUdpMessage()
        {
            var messageByte = Encoding.UTF8.GetBytes(DiscoveryPayload);
            try
            {
                await _udpSocketClient.SendAsync(messageByte, messageByte.Length, DiscoveryBroadcastIp, DiscoveryPort);
            }
            catch (Exception ex)
            {
                TKLog.Log("Errore durante l'invio del messaggio in UDP: " + ex.Message);
            }
            // Reschedules only while discovery is active. After StopDiscovery has set the handle
            // to null, a timer that was already firing sends once more and then stops.
            if (_pollingDisposable != null)
            {
                PlanAnotherPolling();
            }
        }

        private void PlanAnotherPolling()
        {
            // Disposes any pending timer first, so at most one probe is scheduled at a time.
            _pollingDisposable?.Dispose();
            _pollingDisposable = Observable.Timer(TimeSpan.FromSeconds(4)).Subscribe(x =>
            {
                SendUdpMessage();
            });
        }

        public void StopDiscovery()
        {
            _pollingDisposable?.Dispose();
            _pollingDisposable = null;
            // The stop is not awaited. The list is cleared at once, whether or not the receiver
            // has finished closing.
            _udpSocketReceiver?.StopListeningAsync();
            _udpSocketClient?.Dispose();
            DiscoveredThermostats.Clear();
            _isListening = false;
        }
    }
}
