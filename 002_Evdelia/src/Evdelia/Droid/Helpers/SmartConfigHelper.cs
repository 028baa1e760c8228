/*
 * The ESPTouch smart-config task. It hands a thermostat in smart-config mode the SSID, BSSID and
 * password of the Wi-Fi network to join, and waits for the thermostat to answer from that network
 * with its address. The thermostat takes them as one line on its access-point TCP port,
 * "ESPTOUCH\t<ssid>\t<bssid>\t<password>", and answers "<bssid>\t<address>". Only an answer for the
 * BSSID sent counts as success; no answer, a refused connection or a timeout is a failure.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using EspTouchMultiPlatformLIbrary;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.SmartConfigHelper))]
namespace Evdelia.Droid.Helpers
{
    public class SmartConfigHelper : ISmartConfigHelper
    {
        public ISmartConfigTask CreatePlatformTask()
        {
            return new SmartConfigTask();
        }
    }

    public class SmartConfigTask : ISmartConfigTask
    {
        /// <summary>
        /// How long the thermostat has to answer, in milliseconds.
        /// </summary>
        private const int ResultTimeout = 60000;

        private string _apSsid;
        private string _apBssid;
        private string _apPassword;

        public void SetSmartConfigTask(string apSsid, string apBssid, string apPassword)
        {
            _apSsid = apSsid;
            _apBssid = apBssid;
            _apPassword = apPassword;
        }

        public ISmartConfigResult executeForResult()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(ServerParamsHelper.ThermostatAccessPointAddress, ServerParamsHelper.ThermostatAccessPointPort);
                    client.ReceiveTimeout = ResultTimeout;
                    var stream = client.GetStream();
                    var command = Encoding.UTF8.GetBytes("ESPTOUCH\t" + _apSsid + "\t" + _apBssid + "\t" + _apPassword);
                    stream.Write(command, 0, command.Length);

                    var answer = new StreamReader(stream, Encoding.UTF8).ReadLine()?.Split('\t');
                    if (answer != null && answer.Length >= 2 && string.Equals(answer[0], _apBssid, StringComparison.OrdinalIgnoreCase))
                    {
                        return new SmartConfigResult(true, answer[1]);
                    }
                }
            }
            catch (Exception e)
            {
                TKLog.Log("ESPTouch - {0}", e.Message);
            }
            return new SmartConfigResult(false, null);
        }
    }

    public class SmartConfigResult : ISmartConfigResult
    {
        private readonly bool _isSuc;
        private readonly string _inetAddress;

        public SmartConfigResult(bool isSuc, string inetAddress)
        {
            _isSuc = isSuc;
            _inetAddress = inetAddress;
        }

        public bool isSuc()
        {
            return _isSuc;
        }

        public string getInetAddress()
        {
            return _inetAddress;
        }
    }
}
