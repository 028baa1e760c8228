/*
 * Builds a panel whose only child is a centred label, and copies the bindable Text value into that
 * label each time the property changes, so a binding set on the panel reaches the label.
 */
using System;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class EmptyListView : ExtendedContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EmptyListView), null, BindingMode.OneWay);
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);

        }

        private Label _notFoundLabel;
        public EmptyListView()
        {
            // Creates the label before callers can set Text, since OnPropertyChanged writes
            // straight into it.
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Notifications without a property name are skipped, and only Text changes are
            // forwarded to the label.
            if (propertyName != null && propertyName.Equals(TextProperty.PropertyName))
                _notFoundLabel.Text = Text;
        }

        private void SetupUI()
        {
            _notFoundLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = (double)UIConstants.Padding16
            };


            // Halves the colour's alpha to give the translucent background.
            BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5);
            CornerRadius = UIConstants.DefaultCornerRadius;
            
            Content = _notFoundLabel;
        }
    }
}
