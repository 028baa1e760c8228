/*
 * Provisions a device onto a WiFi network in two ways. The ESPTouch path fills the platform
 * smart-config task with an SSID, BSSID and passphrase, taken from the phone's current network or
 * from a given WiFiNetwork. It then runs the task's blocking executeForResult on a thread-pool
 * thread. The direct path returns a cold observable that, per subscription, opens a TCP connection
 * to the address and port from ServerParamsHelper and writes one tab-separated command. That
 * observable then completes, or errors with one of the exception types below.
 */
using System;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EspTouchMultiPlatformLIbrary;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using Polly;

namespace JalnoVel.Services.ConfigurationService
{
    public class ConfigurationService : IConfigurationService
    {
        private ISmartConfigTask _smartConfigTask;
        private INetworkHelper _networkHelper;

        public ConfigurationService()
        {
            // Both dependencies come from the Xamarin.Forms DependencyService, so platform
            // implementations must be registered before this constructor runs; one smart-config
            // task is created here and reused by every call.
            _networkHelper = Xamarin.Forms.DependencyService.Get<INetworkHelper>();
            _smartConfigTask = Xamarin.Forms.DependencyService.Get<ISmartConfigHelper>().CreatePlatformTask();
        }

        public async Task<ISmartConfigResult> ESPTouchConfiguration(string passphrase)
        {
            // Uses the network the phone is joined to at call time.
            _smartConfigTask.SetSmartConfigTask(_networkHelper.GetCurrentSSID(), _networkHelper.GetCurrentBSSID(), passphrase);

            return await ExecuteForResult();
        }

        public async Task<ISmartConfigResult> ESPTouchConfiguration(WiFiNetwork wiFiNetwork, string passphrase)
        {
            _smartConfigTask.SetSmartConfigTask(wiFiNetwork.SSID, wiFiNetwork.BSSID, passphrase);

            return await ExecuteForResult();
        }

        public IObservable<ConfigurationServiceWiFiStatus> WiFiConfiguration(WiFiNetwork wiFiNetwork, string thermostatName)
        {
            // Passes zero as retry.
            return WiFiConfiguration(wiFiNetwork, thermostatName, retry: default(int));
        }

        public IObservable<ConfigurationServiceWiFiStatus> WiFiConfiguration(WiFiNetwork wiFiNetwork, string thermostatName, int retry)
        {
            // With Observable.Create and an async body, nothing connects until subscription, and
            // each subscriber triggers its own connection and write.
            return Observable.Create<ConfigurationServiceWiFiStatus>(
               async (IObserver<ConfigurationServiceWiFiStatus> observer) =>
               {
                   TKLog.Log("CWF - on threadId:{0}", Thread.CurrentThread.ManagedThreadId);
                   TcpClient client = new TcpClient();
                   TKLog.Log("CWF - Inizio la configurazione WiFi con il ThermoIce");

                   try
                   {
                       await client.ConnectAsync(ThermoICEIpAddress, ThermoICEPort);
                       TKLog.Log("CWF - Connessione avvenuta con successo");
                       // Fields, separated by tabs: a fixed header, SSID, passphrase, security
                       // mode as its integer, static-IP flag (1 or 0), IP address, gateway, subnet
                       // mask, primary DNS, secondary DNS and thermostat name. A null property
                       // becomes an empty field in the concatenation.
                       var command =
                           "GWTHERMOICE2\t" +
                           wiFiNetwork.SSID + "\t" +
                           wiFiNetwork.Passphrase + "\t" +
                           ((int)wiFiNetwork.SecurityMode).ToString() + "\t" +
                           (wiFiNetwork.IsStaticIp ? 1 : 0).ToString() + "\t" +
                           wiFiNetwork.IpAddress + "\t" +
                           wiFiNetwork.Gateway + "\t" +
                           wiFiNetwork.Subnetmask + "\t" +
                           wiFiNetwork.PrimaryDNS + "\t" +
                           wiFiNetwork.SecondaryDNS + "\t" +
                           thermostatName;
                       var commandByte = Encoding.UTF8.GetBytes(command);

                       var stream = client.GetStream();
                       try
                       {
                           TKLog.Log("CWF - Invio comando per SSID: " + wiFiNetwork.SSID);
                           await stream.WriteAsync(Encoding.UTF8.GetBytes(command), 0, commandByte.Length);
                           TKLog.Log("CWF - Comando inviato");
                           // Waits two seconds after the write, reads no reply, then closes and
                           // completes; the observable never emits a status value, only completion
                           // or an error.
                           await Task.Delay(2000);
                           client.Close();

                           observer.OnCompleted();
                       }
                       catch (Exception e)
                       {
                           // Write failures surface as ConfigurationErrorWiFiWritingPayloadError;
                           // the original exception is only logged.
                           TKLog.Log("CWF - Errore durante la scrittura su socket {0}", e);
                           observer.OnError(new ConfigurationErrorWiFiWritingPayloadError());
                           client.Close();
                       }
                   }
                   catch (Exception e)
                   {
                       // Reached when connecting or getting the stream fails; reported as
                       // ConfigurationErrorWiFiConnectionError, with the original exception only
                       // logged.
                       TKLog.Log("CWF - Errore di connessione {0}", e);
                       observer.OnError(new ConfigurationErrorWiFiConnectionError());
                       client.Close();
                   }
               });
        }

        async Task<ISmartConfigResult> ExecuteForResult()
        {
            ISmartConfigResult result = null;
            // executeForResult blocks, so it runs through Task.Run to keep the caller's thread
            // free; result is assigned inside the lambda and read after the await.
            await Task.Run(() => { result = _smartConfigTask.executeForResult(); });
            return result;
        }

        /// <summary>
        /// Read from ServerParamsHelper on each access, so the connection target follows its
        /// current values.
        /// </summary>
        public string ThermoICEIpAddress => ServerParamsHelper.ThermostatAccessPointAddress;

        public int ThermoICEPort => ServerParamsHelper.ThermostatAccessPointPort;
    }

    /// <summary>
    /// Exception types with no message or inner exception, so callers tell failures apart only by
    /// type.
    /// </summary>
    public class ConfigurationErrorWiFiConnectionError : Exception
    {
        public ConfigurationErrorWiFiConnectionError()
        {
        }
    }

    public class ConfigurationErrorWiFiWritingPayloadError : Exception
    {
        public ConfigurationErrorWiFiWritingPayloadError()
        {
        }
    }

    public class ConfigurationErrorWiFiConfigParametersNotApplied : Exception
    {
        public ConfigurationErrorWiFiConfigParametersNotApplied()
        {
        }
    }

}
