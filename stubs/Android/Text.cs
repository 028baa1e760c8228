// Stands in for Mono.Android's Android.Text (+ .Style, .Method), Android.Util, Android.Locations, Android.Webkit and
// Android.Net.Http: spans, filters, units, the log, the location manager (providers switchable as on a test device,
// a change broadcasting PROVIDERS_CHANGED) and a web view that fetches pages, submits forms and reports page start and finish to its client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Text
{
    public enum SpanTypes { ExclusiveExclusive = 33, InclusiveInclusive = 18 }

    public enum InputTypes { ClassText = 1, ClassNumber = 2, ClassPhone = 3 }

    public interface ISpanned : Java.Lang.ICharSequence { }

    public interface IInputFilter
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class SpannableString : Java.Lang.Object, ISpanned
    {
        readonly string _text;
        public SpannableString(string text) { _text = text ?? ""; }
        public List<(Java.Lang.Object what, int start, int end, SpanTypes flags)> Spans { get; } = new List<(Java.Lang.Object, int, int, SpanTypes)>();
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end, flags));
        public int Length() => _text.Length;
        public char CharAt(int index) => _text[index];
        public override string ToString() => _text;
        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TextPaint : Paint { }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState(TextPaint textPaint);
    }

    public class AbsoluteSizeSpan : MetricAffectingSpan
    {
        public AbsoluteSizeSpan(int size, bool dip) { Size = size; Dip = dip; }
        public int Size { get; }
        public bool Dip { get; }
        public override void UpdateDrawState(TextPaint ds) => ds.TextSize = Size;
        public override void UpdateMeasureState(TextPaint ds) => ds.TextSize = Size;
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public interface IAttributeSet { }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;
        public float ScaledDensity { get; set; } = 1f;
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                default: return value;
            }
        }
    }

    /// <summary>The device log: lines go to standard output as "I/tag: message".</summary>
    public static class Log
    {
        static int Write(string level, string tag, string msg) { Console.WriteLine(level + "/" + tag + ": " + msg); return 0; }
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string ProvidersChangedAction = "android.location.PROVIDERS_CHANGED";
        public const string GpsProvider = "gps";

        readonly HashSet<string> _enabled = new HashSet<string> { GpsProvider };

        public bool IsProviderEnabled(string provider) { lock (_enabled) return _enabled.Contains(provider); }

        /// <summary>Switches a provider on or off (the device's location setting); a change broadcasts PROVIDERS_CHANGED.</summary>
        public void SetTestProviderEnabled(string provider, bool enabled)
        {
            bool changed;
            lock (_enabled)
                changed = enabled ? _enabled.Add(provider) : _enabled.Remove(provider);
            if (changed)
                App.Application.Context?.SendBroadcast(new Intent(ProvidersChangedAction));
        }
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object { }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public string UserAgentString { get; set; }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel() { }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Net.Http.SslError error) => handler?.Cancel();
    }

    /// <summary>
    /// A web view with no rendering engine: LoadUrl reports the page's start to the client on the main thread, fetches an
    /// http(s) page on 127.0.0.1 (a redirect is reported as the start of the page it points to, and followed), keeps its HTML and reports
    /// the finish. SubmitForm posts the page's first form with the fields a user typed, as the browser would.
    /// </summary>
    public class WebView : ViewGroup
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        WebViewClient _client = new WebViewClient();
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        /// <summary>The HTML of the page shown (null while loading or when it could not be fetched).</summary>
        public string Html { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void LoadUrl(string url) => OS.Looper.MainLooper.Post(() => Navigate(url, null), TimeSpan.Zero);

        /// <summary>Submits the shown page's first form with these fields (input name to value), to its action and by its method.</summary>
        public void SubmitForm(IDictionary<string, string> fields)
        {
            OS.Looper.MainLooper.Post(() =>
            {
                var form = Regex.Match(Html ?? "", "<form[^>]*>", RegexOptions.IgnoreCase).Value;
                var target = new Uri(new Uri(Url), Regex.Match(form, "action=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value).ToString();
                var content = new FormUrlEncodedContent(fields);
                if (Regex.IsMatch(form, "method=\"post\"", RegexOptions.IgnoreCase))
                    Navigate(target, content);
                else
                    Navigate(target.Split('?')[0] + "?" + content.ReadAsStringAsync().Result, null);
            }, TimeSpan.Zero);
        }

        async void Navigate(string url, HttpContent body)
        {
            Url = url;
            Html = null;
            _client.OnPageStarted(this, url, null);
            // this device's network is the loopback address only: a page elsewhere (the login's http://localhost/ callback) loads nothing
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") && System.Net.IPAddress.TryParse(uri.Host, out var ip) && System.Net.IPAddress.IsLoopback(ip))
            {
                try
                {
                    using (var response = body == null ? await Http.GetAsync(url) : await Http.PostAsync(url, body))
                    {
                        if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
                        {
                            Navigate(new Uri(new Uri(url), response.Headers.Location).ToString(), null);
                            return;
                        }
                        Html = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (HttpRequestException) { }
            }
            _client.OnPageFinished(this, url);
        }
    }
}
