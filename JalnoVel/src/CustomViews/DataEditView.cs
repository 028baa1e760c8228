/*
 * A settings row: a title (Text) with an optional Subtext on the left and the value on the right,
 * shown as PreSymbolText + ValueText + MeasureUnitText. When FormatText is set and ValueText holds
 * a number, the number is shown in that format ("0.0" turns 2 into 2.0). A tap anywhere on the row
 * runs DataEntryTapCommand.
 */
using System.Globalization;
using System.Windows.Input;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// A tap anywhere on the row goes to DataEntryTapCommand through the row's own gesture
    /// recognizer. The labels are rebuilt together in UpdateUI, so every visible text comes from
    /// the current property values.
    /// </summary>
    public class DataEditView : ExtendedContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(DataEditView), null);

        public static readonly BindableProperty SubtextProperty =
            BindableProperty.Create(nameof(Subtext), typeof(string), typeof(DataEditView), null);

        public static readonly BindableProperty ValueTextProperty =
            BindableProperty.Create(nameof(ValueText), typeof(string), typeof(DataEditView), null);

        public static readonly BindableProperty MeasureUnitTextProperty =
            BindableProperty.Create(nameof(MeasureUnitText), typeof(string), typeof(DataEditView), null);

        public static readonly BindableProperty DataEntryTapCommandProperty =
            BindableProperty.Create(nameof(DataEntryTapCommand), typeof(ICommand), typeof(DataEditView), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Subtext
        {
            get => (string)GetValue(SubtextProperty);
            set => SetValue(SubtextProperty, value);
        }

        public string ValueText
        {
            get => (string)GetValue(ValueTextProperty);
            set => SetValue(ValueTextProperty, value);
        }

        public string MeasureUnitText
        {
            get => (string)GetValue(MeasureUnitTextProperty);
            set => SetValue(MeasureUnitTextProperty, value);
        }

        public ICommand DataEntryTapCommand
        {
            get => (ICommand)GetValue(DataEntryTapCommandProperty);
            set => SetValue(DataEntryTapCommandProperty, value);
        }

        /// <summary>
        /// FormatText and PreSymbolText are plain properties rather than bindable ones.
        /// OnPropertyChanged never reports them, so their setters call UpdateUI directly.
        /// </summary>
        private string _formatText;
        public string FormatText
        {
            get => _formatText;
            set
            {
                _formatText = value;
                UpdateUI();
            }
        }

        private string _preSymbolText;
        public string PreSymbolText
        {
            get => _preSymbolText;
            set
            {
                _preSymbolText = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// This reads and writes the value label directly and is not bindable. It works only after
        /// the constructor has built _valueLabel.
        /// </summary>
        public bool ValueIsVisible
        {
            get => _valueLabel.IsVisible;
            set => _valueLabel.IsVisible = value;
        }

        private Label _textLabel;
        private Label _subtextLabel;
        private Label _valueLabel;

        public DataEditView()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // DataEntryTapCommand is not in this list because no label shows it; the tap
            // recognizer looks it up separately.
            if (propertyName == TextProperty.PropertyName ||
                propertyName == SubtextProperty.PropertyName ||
                propertyName == ValueTextProperty.PropertyName ||
                propertyName == MeasureUnitTextProperty.PropertyName)
            {
                UpdateUI();
            }
        }

        private void SetupUI()
        {
            _textLabel = new Label { Style = UIConstants.SemiBold14TextStyle };
            _subtextLabel = new Label { Style = UIConstants.Regular12TextStyle, IsVisible = false };
            _valueLabel = new Label
            {
                Style = UIConstants.SemiBold16TextStyle,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = UIConstants.Padding2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Children = { _textLabel, _subtextLabel }
                    },
                    _valueLabel
                }
            };

            // The lambda reads DataEntryTapCommand each time it is called, not once here. A
            // command bound after construction is therefore the one it returns.
            GestureRecognizers.Add(TapCommandRecognizer(() => DataEntryTapCommand));

            CornerRadius = UIConstants.DefaultCornerRadius;
            Padding = UIConstants.Padding16;
            Content = layout;
        }

        private void UpdateUI()
        {
            // This returns early while the labels are not built yet. It guards calls that arrive
            // before SetupUI has assigned them.
            if (_textLabel == null) return;

            _textLabel.Text = Text;
            _subtextLabel.Text = Subtext;
            // A null or empty Subtext hides its label, so the title sits alone and centred.
            _subtextLabel.IsVisible = !string.IsNullOrEmpty(Subtext);

            var value = ValueText;
            // Parsing uses the invariant culture, so "21.456" with FormatText "0.0" becomes 21.5.
            // Text that fails to parse, such as "--" or null, is shown unchanged.
            if (!string.IsNullOrEmpty(FormatText) &&
                decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
            {
                // ToString without a provider formats with the current culture, so the decimal
                // separator shown follows the device settings.
                value = number.ToString(FormatText);
            }

            // Null parts turn into empty strings and no spaces are added. PreSymbolText null,
            // value "2.0" and MeasureUnitText "°C" give "2.0°C".
            _valueLabel.Text = $"{PreSymbolText}{value}{MeasureUnitText}";
        }
    }
}
