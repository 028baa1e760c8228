// Stands in for Xamarin.Forms.Platform.Android (the Forms platform assembly): Forms.Init, FormsAppCompatActivity,
// ExportRendererAttribute, the renderer base classes and the colour/context extensions that 002 uses.
// Forms.Init installs the platform services (Device.PlatformServices on the main Looper: main-thread queue, timers,
// animation ticker; Device.Info; ISystemResourcesProvider) and registers every [assembly: ExportRenderer].
// LoadApplication makes the app current, sends its start, and from then on, after each batch of main-thread work,
// the Platform sends Appearing/Disappearing when the shown page changes and gives every element of the shown pages
// and of the shown popups (Rg.Plugins.Popup's stack) the renderer registered for it (created with the activity, handed
// its element), so renderers run as on a device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AActivity = Android.App.Activity;
using AListView = Android.Widget.ListView;
using AEditText = Android.Widget.EditText;
using AWebView = Android.Webkit.WebView;
using AFragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using AppCompatButton = AndroidX.AppCompat.Widget.AppCompatButton;
using NestedScrollView = AndroidX.Core.Widget.NestedScrollView;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (Looper.MainLooper.Thread == null)
                Looper.PrepareMainLooper();
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(activity);
            // Always a phone here, where Forms' Android platform picks tablet or phone from the
            // screen's size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            readonly Android.Util.DisplayMetrics _m;
            /// <summary>
            /// Orientation stays Portrait, because no configuration change ever updates it as it
            /// does on a device.
            /// </summary>
            public AndroidDeviceInfo(Context context) { _m = context.Resources.DisplayMetrics; CurrentOrientation = DeviceOrientation.Portrait; }
            public override Size PixelScreenSize => new Size(_m.WidthPixels, _m.HeightPixels);
            public override Size ScaledScreenSize => new Size(_m.WidthPixels / _m.Density, _m.HeightPixels / _m.Density);
            public override double ScalingFactor => _m.Density;
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Empty here, so Device.Styles keys such as BodyStyle resolve to nothing, whereas
            /// Forms' Android platform fills them from the platform's text appearances.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class AndroidTicker : Ticker
        {
            bool _enabled;
            /// <summary>
            /// Ticks come from main-looper posts every 16 ms, not from the display's frames as with
            /// Android's animator.
            /// </summary>
            protected override void EnableTimer() { _enabled = true; Tick(); }
            protected override void DisableTimer() => _enabled = false;
            void Tick() => Looper.MainLooper.Post(() => { if (_enabled) { SendSignals(); Tick(); } }, TimeSpan.FromMilliseconds(16));
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light; Forms' Android platform reads the night mode of the current
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action, TimeSpan.Zero);
            public Ticker CreateTicker() => new AndroidTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            /// <summary>
            /// Every name gives Color.Default here, where Forms' Android platform resolves
            /// Android's named colours.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                    return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                }
            }

            /// <summary>
            /// Throws, whereas Forms' Android platform returns an isolated store backed by the
            /// app's files.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// Does nothing, whereas Forms' Android platform starts an activity to view the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) { }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Schedule() => Looper.MainLooper.Post(() => { if (callback()) Schedule(); }, interval);
                Schedule();
            }

            public void QuitApplication() => (Context as AActivity)?.Finish();

            /// <summary>A native view's size: text estimated at half the font size a character, else 40 x 40, within the constraints.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = view.GetType().GetProperty("Text")?.GetValue(view) as string;
                var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) is double f ? f : 14;
                var size = text == null ? new Size(40, 40) : new Size(text.Length * fontSize / 2, fontSize * 1.2);
                return new SizeRequest(new Size(Math.Min(size.Width, widthConstraint), Math.Min(size.Height, heightConstraint)));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor(unchecked((byte)(byte.MaxValue * self.R)), unchecked((byte)(byte.MaxValue * self.G)), unchecked((byte)(byte.MaxValue * self.B)), unchecked((byte)(byte.MaxValue * self.A)));
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this Context self, double dp) => (float)Math.Round(dp * self.Resources.DisplayMetrics.Density);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application _application;
        bool _stopped;

        protected override void OnCreate(Bundle savedInstanceState) => base.OnCreate(savedInstanceState);

        /// <summary>Makes the app current, shows its MainPage through the Platform and sends its start.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            Platform = new Platform(this, application);
            application.SendStart();
            Platform.Refresh();
        }

        /// <summary>The platform showing the app's pages (null before LoadApplication).</summary>
        public Platform Platform { get; private set; }

        protected override void OnStart()
        {
            base.OnStart();
            if (_stopped)
                _application?.SendResume();
            _stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _stopped = true;
            _application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            Platform?.Dispose();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // as Forms' Android platform: the back press goes to the top modal page when there is one, else to the main page
            if ((_application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application?.MainPage)?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }
    }

    /// <summary>Shows the app's pages: tracks the shown page and keeps a renderer for each element of the shown pages and popups.</summary>
    public class Platform : IDisposable
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly Context _context;
        readonly Application _application;
        Page _shown, _root;

        internal Platform(Context context, Application application)
        {
            _context = context;
            _application = application;
            Looper.MainLooper.Idle += Refresh;
        }

        public void Dispose() => Looper.MainLooper.Idle -= Refresh;

        /// <summary>Raised on the main thread when a page comes on screen, before its Appearing (a stand-in addition for runners and tests).</summary>
        public static event Action<Page> PageShown;

        /// <summary>The page on screen: the top modal page, else the main page, followed down through navigation, tabs and flyout.</summary>
        public Page CurrentPage => Leaf(_application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage);

        public static IVisualElementRenderer GetRenderer(VisualElement element) => element != null && Renderers.TryGetValue(element, out var r) ? r : null;

        /// <summary>The renderer registered for the element's type (or a base type), created with the context and given the element; null when none is registered.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            if (renderer != null)
            {
                Renderers.Add(element, renderer);
                // as Forms' Android platform does when it sets a page's renderer: a page with one is platform-enabled, so its
                // DisplayAlert/DisplayActionSheet are sent at once instead of waiting for a platform that never comes
                if (element is Page)
                    typeof(VisualElement).GetProperty(nameof(VisualElement.IsPlatformEnabled)).SetValue(element, true);
                renderer.SetElement(element);
            }
            return renderer;
        }

        internal void Refresh()
        {
            if (_application.MainPage == null)
                return;
            // a new main page takes the whole window, the modal pages of the old one go with it (Android's Platform.SetPage)
            if (_root != null && _application.MainPage != _root)
                while (_application.MainPage.Navigation.ModalStack.Count > 0)
                    _application.MainPage.Navigation.PopModalAsync(false);
            _root = _application.MainPage;
            var page = CurrentPage;
            if (page != _shown)
            {
                var old = _shown;
                _shown = page;
                ((IPageController)old)?.SendDisappearing();
                PageShown?.Invoke(page);
                ((IPageController)page)?.SendAppearing();
            }
            var roots = new List<Page> { _application.MainPage };
            roots.AddRange(_application.MainPage.Navigation.ModalStack);
            // the popup plugin puts each shown popup's renderer over the window (its elements get theirs as a page's do)
            roots.AddRange(PopupNavigation.Instance.PopupStack);
            foreach (var root in roots)
            {
                // the window lays each root page out over the whole screen, as Android does
                if (root.Bounds.Size != Device.Info.ScaledScreenSize)
                    root.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
                Render(root, ShownPath(root));
            }
        }

        HashSet<Element> ShownPath(Element root)
        {
            var path = new HashSet<Element>();
            for (Element e = _shown; e != null; e = e.Parent)
                path.Add(e);
            return path;
        }

        void Render(Element element, HashSet<Element> shown)
        {
            if (element is VisualElement ve)
            {
                var renderer = GetRenderer(ve) ?? CreateRendererWithContext(ve, _context);
                // Only pages on the path from the shown page up through its parents receive
                // DispatchAttachedToWindow, and only their renderer's own view does; on Android
                // every view added to the window is attached.
                if (renderer != null && element is Page && shown.Contains(element))
                    renderer.View.DispatchAttachedToWindow();
            }
            foreach (var child in Children(element).ToList())
                Render(child, shown);
        }

        static IEnumerable<Element> Children(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
                yield return child;
            if (element is ListView list)
                foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems)
                    yield return cell;
            if (element is ViewCell viewCell && viewCell.View != null && !((IElementController)viewCell).LogicalChildren.Contains(viewCell.View))
                yield return viewCell.View;
        }

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: return Leaf(nav.CurrentPage);
                case FlyoutPage flyout: return Leaf(flyout.Detail);
                case TabbedPage tabs: return Leaf(tabs.CurrentPage);
                default: return page;
            }
        }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AViewGroup ViewGroup => this;
        public AView View => this;
        protected bool AutoPackage { get; set; } = true;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AListView>
    {
        public ListViewRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AListView(Context));
            base.OnElementChanged(e);
        }
    }

    /// <summary>A NestedScrollView whose one child is the container of the ScrollView's content.</summary>
    public class ScrollViewRenderer : NestedScrollView, IVisualElementRenderer
    {
        public ScrollViewRenderer(Context context) : base(context) { }

        public ScrollView Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (ScrollView)element;
            if (ChildCount == 0)
                AddView(new AViewGroup(Context));
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }

    public class FormsEditText : AEditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new FormsEditText(Context));
            if (e.NewElement != null)
            {
                Control.Hint = e.NewElement.Placeholder;
                UpdateText();
            }
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName)
                UpdateText();
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>Shows the element's text; what the native filters leave is written back to the element.</summary>
        void UpdateText()
        {
            Control.Text = Element.Text;
            if ((Element.Text ?? "") != Control.Text)
                ((IElementController)Element).SetValueFromRenderer(Entry.TextProperty, Control.Text);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, AEditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AEditText(Context));
            if (e.NewElement != null)
                Control.Text = e.NewElement.Date.ToString(e.NewElement.Format);
            base.OnElementChanged(e);
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, AWebView>
    {
        public WebViewRenderer(Context context) : base(context) { }

        protected internal IWebViewController ElementController => Element;

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AWebView(Context));
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load()
        {
            // Only URL sources are loaded; an HtmlWebViewSource is left unshown, unlike in Forms'
            // renderer.
            if (Element.Source is UrlWebViewSource url && !string.IsNullOrEmpty(url.Url))
                Control.LoadUrl(url.Url);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class ButtonRenderer : ViewRenderer<Button, AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AppCompatButton(Context));
            if (e.NewElement != null)
            {
                Control.Text = e.NewElement.Text;
                Control.Enabled = e.NewElement.IsEnabled;
            }
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Button.TextProperty.PropertyName)
                Control.Text = Element.Text;
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                Control.Enabled = Element.IsEnabled;
            base.OnElementPropertyChanged(sender, e);
        }
    }

    /// <summary>Runs a fragment transaction for each push and pop of its NavigationPage, set up by SetupPageTransition.</summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            if (e.OldElement != null)
            {
                e.OldElement.Pushed -= OnPushed;
                e.OldElement.Popped -= OnPopped;
                e.OldElement.PoppedToRoot -= OnPopped;
            }
            if (e.NewElement != null)
            {
                e.NewElement.Pushed += OnPushed;
                e.NewElement.Popped += OnPopped;
                e.NewElement.PoppedToRoot += OnPopped;
            }
            base.OnElementChanged(e);
        }

        void OnPushed(object sender, NavigationEventArgs e) => Run(true);
        void OnPopped(object sender, NavigationEventArgs e) => Run(false);

        /// <summary>
        /// The transaction is created directly rather than by a FragmentManager and is never
        /// committed, so overrides of SetupPageTransition can only configure it.
        /// </summary>
        void Run(bool isPush) => SetupPageTransition(new AFragmentTransaction(), isPush);

        protected virtual void SetupPageTransition(AFragmentTransaction transaction, bool isPush) { }
    }
}
