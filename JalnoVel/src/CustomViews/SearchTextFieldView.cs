/*
 * A search bar that is closed (showing PlaceholderText and a search icon) or open (showing an
 * entry). Tapping the icon, or running SearchIconCommand with true or false, opens or closes it and
 * raises SearchBarOpened or SearchBarClosed; ShowSearchEntry follows the state both ways. Closing
 * clears the text. The entry text goes to SearchEntryText at once, and DebounceCommand runs with
 * the text once it has not changed for DebounceDelay milliseconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JalnoVel.Libraries;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class SearchTextFieldView : ExtendedContentView
    {
        /// <summary>
        /// Declared with new because its name hides the inherited Style member. Inside this class
        /// Style means this enum, while the Style assignments in the Label initializers below still
        /// set the Label's own property.
        /// </summary>
        public new enum Style
        {
            DefaultStyle,
            GeofencingStyle
        }

        /// <summary>
        /// Two-way by default, so text typed into the entry flows back to whatever SearchEntryText
        /// is bound to.
        /// </summary>
        public static readonly BindableProperty SearchEntryTextProperty =
            BindableProperty.Create(nameof(SearchEntryText), typeof(string), typeof(SearchTextFieldView), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderTextProperty =
            BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(SearchTextFieldView), null);

        /// <summary>
        /// Two-way by default. Opening or closing from the icon is written back to the bound
        /// source, and a change from the source opens or closes the bar through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ShowSearchEntryProperty =
            BindableProperty.Create(nameof(ShowSearchEntry), typeof(bool), typeof(SearchTextFieldView), false, BindingMode.TwoWay);

        public static readonly BindableProperty DebounceCommandProperty =
            BindableProperty.Create(nameof(DebounceCommand), typeof(ICommand), typeof(SearchTextFieldView), null);

        public string SearchEntryText
        {
            get => (string)GetValue(SearchEntryTextProperty);
            set => SetValue(SearchEntryTextProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public bool ShowSearchEntry
        {
            get => (bool)GetValue(ShowSearchEntryProperty);
            set => SetValue(ShowSearchEntryProperty, value);
        }

        public ICommand DebounceCommand
        {
            get => (ICommand)GetValue(DebounceCommandProperty);
            set => SetValue(DebounceCommandProperty, value);
        }

        /// <summary>
        /// A plain property, read each time Debounce starts a delay. 0 runs the command without
        /// waiting; Task.Delay treats -1 as an endless wait and throws for smaller values.
        /// </summary>
        public int DebounceDelay { get; set; }

        private Style _customStyle = Style.DefaultStyle;
        /// <summary>
        /// Each assignment recolours the controls at once through UpdateStyle. The field starts at
        /// DefaultStyle, so a view that is never given a style has the transparent, white-text
        /// look.
        /// </summary>
        public Style CustomStyle
        {
            get => _customStyle;
            set
            {
                _customStyle = value;
                UpdateStyle();
            }
        }

        /// <summary>
        /// A bool parameter opens (true) or closes (false) the bar; any other parameter toggles it.
        /// </summary>
        public ICommand SearchIconCommand { get; }

        public event EventHandler SearchBarOpened;
        public event EventHandler SearchBarClosed;

        private Label _placeholderLabel;
        private Entry _entry;
        private TintedImage _searchIcon;
        private CancellationTokenSource _debounceTokenSource;

        public SearchTextFieldView()
        {
            // The target state is worked out when the command runs but applied later on the main
            // thread. A value equal to the current state raises no property change, so no event
            // fires and the text is not cleared.
            SearchIconCommand = new TKCommand(parameter =>
            {
                var show = parameter is bool value ? value : !ShowSearchEntry;
                Device.BeginInvokeOnMainThread(() => ShowSearchEntry = show);
            });

            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == PlaceholderTextProperty.PropertyName)
            {
                _placeholderLabel.Text = PlaceholderText;
                _entry.Placeholder = PlaceholderText;
            }
            else if (propertyName == SearchEntryTextProperty.PropertyName)
            {
                // Text typed in the entry already matches here, so only changes from outside are
                // pushed in. Such a change fires the entry's TextChanged, which also starts a
                // debounce with the new text.
                if (_entry.Text != SearchEntryText)
                {
                    _entry.Text = SearchEntryText;
                }
            }
            else if (propertyName == ShowSearchEntryProperty.PropertyName)
            {
                UpdateSearchBar();
            }
        }

        private void SetupUI()
        {
            _placeholderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            _entry = new Entry
            {
                FontFamily = UIConstants.FontRegular,
                FontSize = UIConstants.FontSize14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            // Every keystroke updates SearchEntryText at once and restarts the debounce, so
            // DebounceCommand only sees text that then stays unchanged for the delay.
            _entry.TextChanged += (sender, args) =>
            {
                SearchEntryText = args.NewTextValue;
                Debounce(args.NewTextValue);
            };

            // Toggles ShowSearchEntry straight away, unlike SearchIconCommand, which posts the
            // change to the main thread.
            _searchIcon = new TintedImage
            {
                Source = "search",
                VerticalOptions = LayoutOptions.Center,
                Command = new TKCommand(() => ShowSearchEntry = !ShowSearchEntry)
            };

            CornerRadius = UIConstants.DefaultCornerRadius;
            Padding = new Thickness(UIConstants.Padding16, UIConstants.Padding4);
            HeightRequest = UIConstants.DefaultEntryHeight;
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _placeholderLabel, _entry, _searchIcon }
            };

            // Applies the colours for the starting style, because the CustomStyle setter has not
            // run yet.
            UpdateStyle();
        }

        private void UpdateStyle()
        {
            var isGeofencing = CustomStyle == Style.GeofencingStyle;
            BackgroundColor = isGeofencing ? Color.White : Color.Transparent;
            _placeholderLabel.TextColor = isGeofencing ? UIConstants.DarkTealColor : Color.White;
            _entry.TextColor = isGeofencing ? UIConstants.DarkTealColor : Color.White;
            _entry.PlaceholderColor = isGeofencing ? UIConstants.DarkTealAlphaColor : Color.White.MultiplyAlpha(0.5);
            _searchIcon.TintColor = isGeofencing ? UIConstants.DarkTealColor : Color.White;
        }

        private void UpdateSearchBar()
        {
            _placeholderLabel.IsVisible = !ShowSearchEntry;
            _entry.IsVisible = ShowSearchEntry;

            if (ShowSearchEntry)
            {
                _entry.Focus();
                SearchBarOpened?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                _entry.Unfocus();
                // Clearing fires TextChanged, so SearchEntryText is already empty when
                // SearchBarClosed is raised, and DebounceCommand later receives an empty string.
                // If the text was already empty, nothing fires.
                _entry.Text = string.Empty;
                SearchBarClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each call cancels the previous delay and starts a new one. With DebounceDelay 300, the
        /// text "a" at 0 ms and "ab" at 100 ms cancels the first wait, and the command runs once,
        /// with "ab", at about 400 ms.
        /// </summary>
        private void Debounce(string text)
        {
            _debounceTokenSource?.Cancel();
            var tokenSource = _debounceTokenSource = new CancellationTokenSource();

            Task.Delay(DebounceDelay, tokenSource.Token).ContinueWith(task =>
            {
                // A delay that a later keystroke cancelled ends here without running the command.
                if (task.IsCanceled) return;

                // The command is read and run on the main thread with the text captured for this
                // call, not the current SearchEntryText. A null command or a false CanExecute
                // skips it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (DebounceCommand != null && DebounceCommand.CanExecute(text))
                    {
                        DebounceCommand.Execute(text);
                    }
                });
            });
        }
    }
}
