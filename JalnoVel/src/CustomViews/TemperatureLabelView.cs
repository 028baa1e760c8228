/*
 * Shows a decimal temperature as two labels in an AbsoluteLayout: a large whole part with a degree
 * sign, and a smaller single decimal digit to its lower right. Each change of TemperatureValue
 * rewrites both texts in OnPropertyChanged. decimal.MinValue stands for no reading and shows the
 * placeholder with an empty decimal part. IntStyle and DecimalStyle replace the labels' starting
 * styles whenever they change.
 */
using JalnoVel.Pages;

namespace JalnoVel.CustomViews
{
    using System;
    using Xamarin.Forms;

    public class TemperatureLabelView : ContentView
    {
        // _temperatureIntLabel
        #region _temperatureIntLabel
        private Label _temperatureIntLabel;
        #endregion

        // _temperatureDecimalLabel
        #region _temperatureDecimalLabel
        private Label _temperatureDecimalLabel;
        #endregion

        // TemperatureValue
        #region TemperatureValue
        static readonly BindableProperty TemperatureValueProperty = BindableProperty.Create(nameof(TemperatureValue), typeof(decimal), typeof(TemperatureLabelView), Decimal.Zero, BindingMode.TwoWay, null);
        public decimal TemperatureValue
        {
            get => (decimal) GetValue(TemperatureValueProperty);
            set => SetValue(TemperatureValueProperty, value);
        }
        #endregion

        // IntStyle
        #region IntStyle
        public static readonly BindableProperty IntStyleProperty = BindableProperty.Create(nameof(IntStyle), typeof(Style), typeof(TemperatureLabelView), null, BindingMode.TwoWay, null);
        public Style IntStyle
        {
            get => base.GetValue(IntStyleProperty) as Style;
            set => base.SetValue(IntStyleProperty, value);
        }
        #endregion

        // DecimalStyle
        #region DecimalStyle
        public static readonly BindableProperty DecimalStyleProperty = BindableProperty.Create(nameof(DecimalStyle), typeof(Style), typeof(TemperatureLabelView), null, BindingMode.TwoWay, null);
        public Style DecimalStyle
        {
            get => base.GetValue(DecimalStyleProperty) as Style;
            set => base.SetValue(DecimalStyleProperty, value);
        }
        #endregion

        public TemperatureLabelView()
        {
            this.SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // TemperatureValueProperty
            if (propertyName != null && propertyName.Equals(TemperatureValueProperty.PropertyName))
            {
                // The no-reading case has to be tested first, because truncating decimal.MinValue
                // would not fit the int cast below.
                if (TemperatureValue.Equals(decimal.MinValue))
                {
                    _temperatureIntLabel.Text = UIConstants.NoValuePlaceholder;
                    _temperatureDecimalLabel.Text = "";
                }
                else
                {
                    // Truncates toward zero and expects the whole part to fit in an int; otherwise
                    // the decimal-to-int cast throws OverflowException.
                    var tempInt = (int)Math.Truncate(TemperatureValue);
                    // The fraction is kept positive so that the minus sign appears only once, on
                    // the whole part.
                    decimal tempDecimal = Math.Abs(TemperatureValue - (decimal)tempInt);
                    // Adds the minus sign that the int 0 cannot carry: -0.5 gives "-0°" and ".5",
                    // while -3.75 gives "-3°" and ".7".
                    _temperatureIntLabel.Text = (TemperatureValue < 0 && tempInt == 0 ? "-" : "") + tempInt.ToString() + "°";
                    // The first decimal digit is truncated, not rounded: 21.47 shows ".4" and
                    // 21.99 shows ".9". A whole number shows ".0".
                    _temperatureDecimalLabel.Text = "." + ((int)Math.Truncate(tempDecimal * 10)).ToString();
                }
            }

            // IntStyleProperty
            if (propertyName != null && propertyName.Equals(IntStyleProperty.PropertyName))
            {
                // Replaces the starting style set in SetupUI. Setting IntStyle back to null leaves
                // the label with no style.
                _temperatureIntLabel.Style = IntStyle;
            }

            // DecimalStyleProperty
            if (propertyName != null && propertyName.Equals(DecimalStyleProperty.PropertyName))
            {
                _temperatureDecimalLabel.Style = DecimalStyle;
            }
        }

        void SetupUI()
        {
            _temperatureIntLabel = new Label
            {
                Style = UIConstants.Regular70TextStyle,
                Text = UIConstants.NoValuePlaceholder
            };

            AbsoluteLayout.SetLayoutBounds(_temperatureIntLabel, new Rectangle(0,
                0,
                AbsoluteLayout.AutoSize,
                AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_temperatureIntLabel, AbsoluteLayoutFlags.PositionProportional);

            _temperatureDecimalLabel = new Label
            {
                Style = UIConstants.Regular25TextStyle,
            };

            // The proportional position 0.92, 0.8 places the decimal digit near the right and
            // bottom edges of the layout, while the whole part sits at the top left. Both labels
            // size themselves to their text.
            AbsoluteLayout.SetLayoutBounds(_temperatureDecimalLabel, new Rectangle(0.92,
                0.8,
                AbsoluteLayout.AutoSize,
                AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_temperatureDecimalLabel, AbsoluteLayoutFlags.PositionProportional);

            AbsoluteLayout absoluteLayout = new AbsoluteLayout
            {
                 HorizontalOptions = LayoutOptions.Center,
                 VerticalOptions = LayoutOptions.Center,
                 Children =
                 {
                     this._temperatureIntLabel,
                     this._temperatureDecimalLabel
                 }
            };

            Content = absoluteLayout;
        }
    }
}
