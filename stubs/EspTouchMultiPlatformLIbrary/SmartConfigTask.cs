// Stands in for EspTouchMultiPlatformLIbrary's Android smart-config task and result. The real task sends the SSID,
// BSSID and password of the Wi-Fi network to join over the air to a thermostat in smart-config mode and waits for it
// to answer from that network with its address. Here the thermostat stand-in takes them as one line on the given
// TCP address and port, "ESPTOUCH\t<ssid>\t<bssid>\t<password>", and answers "<bssid>\t<address>". Only an answer
// for the BSSID sent counts as success; no answer, a refused connection or a timeout is a failure.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace EspTouchMultiPlatformLIbrary
{
    public class SmartConfigTask : ISmartConfigTask
    {
        /// <summary>
        /// How long the thermostat has to answer, in milliseconds.
        /// </summary>
        private const int ResultTimeout = 60000;

        private readonly string _deviceAddress;
        private readonly int _devicePort;

        private string _apSsid;
        private string _apBssid;
        private string _apPassword;

        public SmartConfigTask(string deviceAddress, int devicePort)
        {
            _deviceAddress = deviceAddress;
            _devicePort = devicePort;
        }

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
                    client.Connect(_deviceAddress, _devicePort);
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
            catch (Exception)
            {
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
