/*
 * A rounded toggle button for a chart series or aggregation. When IsDataSelected it is filled with
 * OriginalBackgroundColor; otherwise only its border has that colour. A tap runs Command.
 */
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// A tap on the inner label falls through to this view, because the label is InputTransparent.
    /// The border is one unit wide and always takes OriginalBackgroundColor, so an unselected
    /// button still shows its series colour as an outline.
    /// </summary>
    public class ChartDataButton : ExtendedContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartDataButton), null);

        public static readonly BindableProperty IsDataSelectedProperty =
            BindableProperty.Create(nameof(IsDataSelected), typeof(bool), typeof(ChartDataButton), false);

        public static readonly BindableProperty OriginalBackgroundColorProperty =
            BindableProperty.Create(nameof(OriginalBackgroundColor), typeof(Color), typeof(ChartDataButton), Color.White);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsDataSelected
        {
            get => (bool)GetValue(IsDataSelectedProperty);
            set => SetValue(IsDataSelectedProperty, value);
        }

        public Color OriginalBackgroundColor
        {
            get => (Color)GetValue(OriginalBackgroundColorProperty);
            set => SetValue(OriginalBackgroundColorProperty, value);
        }

        /// <summary>
        /// This is assigned in SetupUI before the size and border setters run, so OnPropertyChanged
        /// can reach it during construction.
        /// </summary>
        private Label _label;

        public ChartDataButton()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new Text changes only the label's text; the colours stay as they are.
            if (propertyName == TextProperty.PropertyName)
            {
                _label.Text = Text;
            }
            else if (propertyName == IsDataSelectedProperty.PropertyName ||
                     propertyName == OriginalBackgroundColorProperty.PropertyName)
            {
                // Both of these properties feed every colour UpdateUI sets, so a change to either
                // one repaints the border, the fill and the text together.
                UpdateUI();
            }
        }

        private void SetupUI()
        {
            _label = new Label
            {
                Style = UIConstants.SemiBold12TextStyle,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };

            HeightRequest = UIConstants.ChartDataButtonHeight;
            WidthRequest = UIConstants.ChartDataButtonWidth;
            CornerRadius = UIConstants.DefaultCornerRadius;
            BorderWidth = 1;
            Content = _label;

            // This applies the defaults: IsDataSelected false and OriginalBackgroundColor White
            // give a white border, a transparent fill and white text.
            UpdateUI();
        }

        private void UpdateUI()
        {
            BorderColor = OriginalBackgroundColor;
            BackgroundColor = IsDataSelected ? OriginalBackgroundColor : Color.Transparent;
            // Selected with White gives a white fill with DarkTealColor text. Selected with any
            // other colour gives white text on that colour. Unselected gives white text on a
            // transparent fill.
            _label.TextColor = IsDataSelected && OriginalBackgroundColor.Equals(Color.White) ? UIConstants.DarkTealColor : Color.White;
        }
    }
}
