/*
 * A read-only, entry-like field that shows Text, or Placeholder while Text is empty. It opens its
 * picker through the inherited tap Command.
 */
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// Taps pass through the label and the arrow, which are both InputTransparent, to this view and
    /// its inherited Command.
    /// </summary>
    public class PickerField : ExtendedContentView
    {
        /// <summary>
        /// The binding is TwoWay, so a value written to Text is pushed back to the bound source.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PickerField), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PickerField), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        private Label _label;

        public PickerField()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Text and Placeholder share one label, so a change to either redraws it with
            // UpdateUI.
            if (propertyName == TextProperty.PropertyName || propertyName == PlaceholderProperty.PropertyName)
            {
                UpdateUI();
            }
        }

        private void SetupUI()
        {
            _label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true
            };

            var arrow = new Image
            {
                Source = "picker_arrow",
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };

            BackgroundColor = Color.White;
            CornerRadius = UIConstants.DefaultCornerRadius;
            HeightRequest = UIConstants.DefaultEntryHeight;
            Padding = new Thickness(UIConstants.Padding16, 0);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _label, arrow }
            };

            // Text starts null, so the field first shows Placeholder in the empty style.
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Text null or "" shows Placeholder in Regular14TextStyle with DarkTealAlphaColor.
            // Text "Auto" shows "Auto" in SemiBold16DarkTealTextStyle with DarkTealColor.
            var isEmpty = string.IsNullOrEmpty(Text);
            _label.Text = isEmpty ? Placeholder : Text;
            _label.Style = isEmpty ? UIConstants.Regular14TextStyle : UIConstants.SemiBold16DarkTealTextStyle;
            // TextColor is set after Style because a locally set value overrides the colour in the
            // style.
            _label.TextColor = isEmpty ? UIConstants.DarkTealAlphaColor : UIConstants.DarkTealColor;
        }
    }
}
