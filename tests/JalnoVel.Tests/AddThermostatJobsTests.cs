// Adding a thermostat (J31-J36) from the app's start, against the backend and thermostat stand-ins on 127.0.0.1.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FreshMvvm;
using JalnoVel.PageModels;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.DiscoveryPages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using Xamarin.Forms;
using Xunit;

namespace JalnoVel.Tests
{
    public class AddThermostatJobsTests
    {
        static readonly TimeSpan Discovery = TimeSpan.FromSeconds(12);

        static AppHarness Home(string user = "anna@example.test")
        {
            var h = AppHarness.Start(user: user);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            return h;
        }

        static DiscoveryPageModel OpenDiscovery(AppHarness h)
        {
            h.PageModel<HomePageModel>().AddThermostatCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is DiscoveryPage));
            return h.PageModel<DiscoveryPageModel>();
        }

        static string PopupText(AppHarness h) => (h.TopPopup as Popup)?.Text;

        /// <summary>Taps the option of the top popup (a Picker) that shows this text.</summary>
        static void Tap(AppHarness h, string text)
        {
            var button = AppHarness.Descendants(h.TopPopup).OfType<Button>().First(b => b.Text == text);
            ((IButtonController)button).SendClicked();
        }

        /// <summary>A discovery reply as a thermostat sends it, to the port the app listens on.</summary>
        static void Reply(AppHarness h, string line)
        {
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var bytes = Encoding.UTF8.GetBytes(line);
            udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, h.ThermostatReplyPort));
        }

        [Fact]
        public void J31_DiscoveryListsTheThermostatThatAnswers()
        {
            using var h = Home();
            h.StartThermostat(new ThermostatDevice { Mac = "AA:BB:CC:00:00:31", Name = "TI-1", DeviceIdentifier = "DEV31" });
            var model = OpenDiscovery(h);
            Assert.True(h.RunUntil(() => model.ThermostatsAdd.Any(t => t.Name == "TI-1" && t.MacAddress == "AA:BB:CC:00:00:31"), Discovery));
            Assert.False(model.ThermostatsAddNotFoundViewIsVisible);
        }

        [Fact]
        public void J31_RepliesAreSortedSearchedAndIgnoredInBackground()
        {
            using var h = Home();
            var model = OpenDiscovery(h);
            var discovered = FreshIOC.Container.Resolve<IDiscoveryService>().DiscoveredThermostats;
            // the listener is up once the first broadcast is planned; a reply with too few fields is ignored
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:01\tShort");
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:01\tNuovo 1\tNEW1");
            Assert.True(h.RunUntil(() => discovered.Count == 1));
            // the same MAC again replaces the first reply
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:01\tNuovo A\tNEW1");
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:02\tSoggiorno\tTI2-0011\tCasa Rossi");   // already in her installation
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:03\tNascosto\tHID3\tCasa Rossi");        // her admin installation, not in it: addable
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:04\tOpen space 2\tOFF4\tUfficio");      // she is not its admin
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:05\tAltro\tOTH5\tCasa Bianchi");        // not hers
            Assert.True(h.RunUntil(() => model.ThermostatsAlreadyAssociated.Count == 1 && model.NotAllowedLabelText != "" && model.ThermostatsAdd.Count == 2));
            Assert.Equal(new[] { "Nascosto", "Nuovo A" }, model.ThermostatsAdd.Select(t => t.Name).OrderBy(n => n));
            Assert.Single(discovered, t => t.MacAddress == "AA:00:00:00:00:01");
            Assert.Equal("TI2-0011", model.ThermostatsAlreadyAssociated[0].DeviceIdentifier);
            Assert.True(model.ThermostatInInstallationsLabelIsVisible);
            Assert.Equal(string.Format(AppLocalizations.discovery_page_thermostats_not_allowed_multiple, 2), model.NotAllowedLabelText);

            model.SearchEntryText = "nuo";
            Assert.Equal("Nuovo A", Assert.Single(model.ThermostatsAdd).Name);
            model.SearchEntryText = "";
            Assert.Equal(2, model.ThermostatsAdd.Count);

            // in background discovery stops: what it found is dropped and later replies are not heard
            h.Instrumentation.CallActivityOnStop(h.Activity);
            h.Pump(TimeSpan.FromMilliseconds(200));
            Assert.Empty(discovered);
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:06\tTardivo\tLATE6");
            h.Pump(TimeSpan.FromMilliseconds(500));
            Assert.Empty(discovered);
            Assert.DoesNotContain(model.ThermostatsAdd, t => t.Name == "Tardivo");
        }
    }
}
