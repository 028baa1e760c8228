// Stands in for the Android system launching the app: creates 002's [Application] class and calls OnCreate, then its
// MainLauncher activity (OnCreate, OnStart, OnResume), and runs the main-thread loop until stopped. The device's folders
// come from the command line. It prints what the app logs (002's LogHelper writes to the Android log, which prints to
// the console), the page shown on each navigation, alerts, popups and the login web page's form; a person answers on
// standard input:
//   sleep | resume | back | quit        the app to background and back, back-press, stop
//   y | n  (an alert), a number (an action sheet), confirm | cancel (a popup), a value for the form field asked for
// Usage: Device --external <folder with customparams.json> --appdata <app data folder>
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.OS;
using Evdelia.Renderers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--external") Android.OS.Environment.ExternalStorageFolder = args[i + 1];
    if (args[i] == "--appdata") Plugin.Settings.SettingsImplementation.Folder = args[i + 1];
}

var input = new ConcurrentQueue<string>();
var quit = false;
Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit = true; };
new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Enqueue(line.Trim()); }) { IsBackground = true }.Start();

// alerts and action sheets wait for the person's answer
var alerts = new Queue<object>();
MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, a) =>
{
    alerts.Enqueue(a);
    Console.WriteLine($"ALERT: {a.Title} - {a.Message} [y: {a.Accept}" + (a.Cancel == null ? "]" : $", n: {a.Cancel}]"));
});
MessagingCenter.Subscribe<Page, ActionSheetArguments>(alerts, Page.ActionSheetSignalName, (page, a) =>
{
    alerts.Enqueue(a);
    Console.WriteLine($"CHOOSE: {a.Title} " + string.Join("  ", Buttons(a).Select((b, n) => $"{n + 1}: {b}")));
});

Platform.PageShown += page => Console.WriteLine("PAGE: " + page.GetType().Name);

var evdelia = typeof(JalnoVel.Droid.MainApplication).Assembly;
var instrumentation = new Instrumentation();
var app = instrumentation.NewApplication(Instrumentation.ApplicationClass(evdelia));
instrumentation.CallApplicationOnCreate(app);
var activity = (FormsAppCompatActivity)instrumentation.NewActivity(Instrumentation.MainLauncher(evdelia), null);
instrumentation.CallActivityOnCreate(activity, null);
instrumentation.CallActivityOnStart(activity);
instrumentation.CallActivityOnResume(activity);

Page shown = null;
object popup = null;
string formHtml = null;
var fields = new List<string>();
var values = new Dictionary<string, string>();
Android.Webkit.WebView webView = null;

while (!quit && !activity.IsFinishing)
{
    Looper.MainLooper.RunUntil(() => !input.IsEmpty || quit, TimeSpan.FromMilliseconds(200));
    Report();
    while (input.TryDequeue(out var line))
        Handle(line);
}
instrumentation.CallActivityOnPause(activity);
instrumentation.CallActivityOnStop(activity);
instrumentation.CallActivityOnDestroy(activity);
Looper.MainLooper.RunPending();

// prints what changed on screen: the page, the top popup, a form in the login web view
void Report()
{
    shown = activity.Platform?.CurrentPage;
    var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
    if (top != popup)
    {
        popup = top;
        if (top != null)
            Console.WriteLine($"POPUP: {top.GetType().Name}" + (top is JalnoVel.Pages.Popups.BasePopup ? " [confirm | cancel]" : ""));
    }
    webView = shown == null ? null : Descendants(shown).OfType<ExtendedWebView>()
        .Select(v => (Platform.GetRenderer(v) as WebViewRenderer)?.Control).FirstOrDefault(v => v != null);
    var html = webView?.Html;
    if (html != formHtml)
    {
        formHtml = html;
        fields = html == null ? new List<string>() : Regex.Matches(html, "<input[^>]*name=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();
        values.Clear();
        var error = html == null ? null : Regex.Match(html, "<p style=\"color:[^\"]*\">([^<]*)</p>").Groups[1].Value;
        if (!string.IsNullOrEmpty(error))
            Console.WriteLine("WEB: " + error);
        if (fields.Count > 0)
            Console.WriteLine($"WEB: {webView.Url} has a form; type its fields");
        Ask();
    }
}

void Ask()
{
    var next = fields.FirstOrDefault(f => !values.ContainsKey(f));
    if (next != null)
        Console.Write(next + ": ");
}

void Handle(string line)
{
    switch (line)
    {
        case "quit": quit = true; return;
        case "sleep": instrumentation.CallActivityOnPause(activity); instrumentation.CallActivityOnStop(activity); return;
        case "resume": instrumentation.CallActivityOnStart(activity); instrumentation.CallActivityOnResume(activity); return;
        case "back": activity.OnBackPressed(); return;
    }
    if (alerts.Count > 0)
    {
        switch (alerts.Dequeue())
        {
            case AlertArguments a: a.SetResult(line.StartsWith("y", StringComparison.OrdinalIgnoreCase)); break;
            case ActionSheetArguments a:
                var buttons = Buttons(a);
                a.SetResult(int.TryParse(line, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1] : a.Cancel);
                break;
        }
        return;
    }
    if (popup != null && (line == "confirm" || line == "cancel"))
    {
        // the BasePopup's confirm (right) or cancel (left) button
        var button = typeof(JalnoVel.Pages.Popups.BasePopup).GetField(line == "confirm" ? "_rightButton" : "_leftButton", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(popup) as Button;
        ((IButtonController)button)?.SendClicked();
        return;
    }
    var field = fields.FirstOrDefault(f => !values.ContainsKey(f));
    if (field != null && webView != null)
    {
        values[field] = line;
        if (values.Count == fields.Count)
            webView.SubmitForm(values.ToDictionary(v => v.Key, v => v.Value));
        else
            Ask();
        return;
    }
    Console.WriteLine("commands: sleep | resume | back | quit");
}

static List<string> Buttons(ActionSheetArguments a) =>
    new[] { a.Destruction }.Concat(a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Cancel }).Where(b => b != null).ToList();

static IEnumerable<Element> Descendants(Element element) =>
    new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
