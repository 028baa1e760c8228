// Stand-in for the thermostat device itself (no hardware here), on 127.0.0.1:
// - answers each UDP discovery message "GWTHERMOICE2\t..." with "GWTHERMOICE2\t1\t<MAC>\t<Name>\t<DeviceIdentifier>[\t<InstallationName>]"
//   sent to the sender's address at the app's listening port;
// - takes the access-point Wi-Fi configuration line on TCP, prints it and joins that network in its own state
//   (a following discovery reports the new name);
// - answers the ESPTouch stand-in's "ESPTOUCH\t<SSID>\t<BSSID>\t<password>" line on the same TCP port with "<BSSID>\t<address>".
// Usage: Thermostat [--mac M] [--name N] [--id D] [--installation I] [--discovery-port 1501] [--reply-port 1500] [--ap-port 2000]
using System.Net;
using System.Net.Sockets;
using System.Text;

public class ThermostatDevice
{
    public string Mac = "AA:BB:CC:00:00:01", Name = "ThermoICE", DeviceIdentifier = "GW10800", InstallationName = "";
    public int DiscoveryPort = 1501, ReplyPort = 1500, AccessPointPort = 2000;
    public string Ssid { get; private set; }
    public string LastConfiguration { get; private set; }

    public static ThermostatDevice FromArgs(string[] args)
    {
        var d = new ThermostatDevice();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            var v = args[i + 1];
            switch (args[i])
            {
                case "--mac": d.Mac = v; break;
                case "--name": d.Name = v; break;
                case "--id": d.DeviceIdentifier = v; break;
                case "--installation": d.InstallationName = v; break;
                case "--discovery-port": d.DiscoveryPort = int.Parse(v); break;
                case "--reply-port": d.ReplyPort = int.Parse(v); break;
                case "--ap-port": d.AccessPointPort = int.Parse(v); break;
            }
        }
        return d;
    }

    public string DiscoveryReply() =>
        $"GWTHERMOICE2\t1\t{Mac}\t{Name}\t{DeviceIdentifier}" + (InstallationName.Length > 0 ? "\t" + InstallationName : "");

    /// <summary>Handles one TCP line; returns the answer to write back, or null.</summary>
    public string HandleLine(string line)
    {
        var f = line.TrimEnd('\r', '\n').Split('\t');
        if (f[0] == "GWTHERMOICE2" && f.Length >= 11)
        {
            // SSID, passphrase, security mode, static IP flag, IP, gateway, subnet mask, DNS 1, DNS 2, thermostat name
            Ssid = f[1];
            Name = f[10];
            LastConfiguration = line;
            Console.WriteLine($"Wi-Fi configuration: SSID={f[1]} security={f[3]} static={f[4]} ip={f[5]} gateway={f[6]} mask={f[7]} dns={f[8]},{f[9]} name={f[10]}");
            return null;
        }
        if (f[0] == "ESPTOUCH" && f.Length >= 4)
        {
            Ssid = f[1];
            Console.WriteLine($"ESPTouch: SSID={f[1]} BSSID={f[2]}");
            return $"{f[2]}\t{IPAddress.Loopback}";
        }
        Console.WriteLine("Ignored: " + line);
        return null;
    }

    public async Task RunAsync(CancellationToken ct)
    {
        using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, DiscoveryPort));
        var tcp = new TcpListener(IPAddress.Loopback, AccessPointPort);
        tcp.Start();
        Console.WriteLine($"Thermostat {Mac} '{Name}': discovery on udp {DiscoveryPort}, access point on tcp {AccessPointPort}");
        var tcpLoop = Task.Run(async () =>
        {
            while (!ct.IsCancellationRequested)
            {
                using var client = await tcp.AcceptTcpClientAsync(ct);
                var stream = client.GetStream();
                var buffer = new byte[1024];
                var read = await stream.ReadAsync(buffer, ct);
                var answer = HandleLine(Encoding.UTF8.GetString(buffer, 0, read));
                if (answer != null)
                    await stream.WriteAsync(Encoding.UTF8.GetBytes(answer + "\n"), ct);
            }
        }, ct);
        try
        {
            while (!ct.IsCancellationRequested)
            {
                var message = await udp.ReceiveAsync(ct);
                if (!Encoding.UTF8.GetString(message.Buffer).StartsWith("GWTHERMOICE2\t")) continue;
                var reply = Encoding.UTF8.GetBytes(DiscoveryReply());
                await udp.SendAsync(reply, reply.Length, new IPEndPoint(message.RemoteEndPoint.Address, ReplyPort));
            }
        }
        catch (OperationCanceledException) { }
        finally { tcp.Stop(); }
    }

    public static async Task Main(string[] args)
    {
        using var cts = new CancellationTokenSource();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; cts.Cancel(); };
        await FromArgs(args).RunAsync(cts.Token);
    }
}
