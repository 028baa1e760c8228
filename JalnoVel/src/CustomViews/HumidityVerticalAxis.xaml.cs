/*
 * Draws a vertical axis as three percentage labels stacked in a grid, with maximum at the top,
 * middle in the centre and minimum at the bottom. Three bindable float properties hold the values.
 * When one of them changes, OnPropertyChanged writes that value into its label with one decimal
 * place and a percent sign. SetupUI runs from the constructor and creates the labels that
 * OnPropertyChanged later writes to.
 */
using System;

using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
	public class HumidityVerticalAxis : ContentView
    {
        #region [Properties]

        /// <summary>
        /// Defaults to 0 with a one-way binding, and each new value is shown on the top label
        /// through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(float), typeof(HumidityVerticalAxis), 0f, BindingMode.OneWay);
        public float MaxValue
        {
            get { return (float)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }



        public static readonly BindableProperty MiddleValueProperty = BindableProperty.Create(nameof(MiddleValue), typeof(float), typeof(HumidityVerticalAxis), 0f, BindingMode.OneWay);
        public float MiddleValue
        {
            get { return (float)GetValue(MiddleValueProperty); }
            set { SetValue(MiddleValueProperty, value); }
        }



        public static readonly BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue), typeof(float), typeof(HumidityVerticalAxis), 0f, BindingMode.OneWay);
        public float MinValue
        {
            get { return (float)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        #endregion


        Label _maxLabel;
        Label _middleLabel;
        Label _minLabel;

        public HumidityVerticalAxis()
		{
            SetupUI();
        }

        /// <summary>
        /// Matches the changed name against each of the three bindable property names. Any other
        /// name, including layout properties, leaves the labels as they are. Example: MaxValue
        /// 72.46 becomes "72.5%", because the N1 format rounds to one decimal and uses the current
        /// culture's separators.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The null check guards the Equals call, since the base call can pass a null name.
            if (propertyName != null && propertyName.Equals(MaxValueProperty.PropertyName))
            {
                _maxLabel.Text = $"{MaxValue:N1}%";
            }
            else if (propertyName != null && propertyName.Equals(MiddleValueProperty.PropertyName))
            {
                _middleLabel.Text = $"{MiddleValue:N1}%";
            }
            else if (propertyName != null && propertyName.Equals(MinValueProperty.PropertyName))
            {
                _minLabel.Text = $"{MinValue:N1}%";
            }
        }

        void SetupUI()
        {
            _maxLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Pages.UIConstants.SemiBold12TextStyle,
                TextColor = Pages.UIConstants.CoolColor,
                BackgroundColor = Pages.UIConstants.DarkTealColor
            };

            _middleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Pages.UIConstants.SemiBold12TextStyle,
                TextColor = Pages.UIConstants.CoolColor,
                BackgroundColor = Color.Transparent
            };

            // Only this label starts with text. The top and middle labels stay empty until their
            // values are set.
            _minLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "0%",
                Style = Pages.UIConstants.SemiBold12TextStyle,
                TextColor = Pages.UIConstants.CoolColor,
                BackgroundColor = Pages.UIConstants.DarkTealColor
            };

            // Thickness(horizontal, vertical) gives no side margin and a vertical margin of
            // Padding4 on Android or Padding2 elsewhere.
            Grid grid = new Grid
            {
                Margin = new Thickness(0, Device.RuntimePlatform.Equals("Android") ? Pages.UIConstants.Padding4 : Pages.UIConstants.Padding2)
            };

            // Auto, Star, Auto: the outer rows fit their labels and the middle row takes the
            // remaining height, which pushes the max and min labels to the ends of the axis.
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });
            grid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            // The arguments are (view, column, row), so all three labels sit in the single column.
            grid.Children.Add(_maxLabel, 0, 0);
            grid.Children.Add(_middleLabel, 0, 1);
            grid.Children.Add(_minLabel, 0, 2);

            Content = grid;
        }
    }
}
