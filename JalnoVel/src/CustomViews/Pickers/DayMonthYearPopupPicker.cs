/*
 * Wraps a DayMonthYearPicker in a popup with a centred header label and the confirm and cancel
 * images of the Picker base. Its bindable DateTimeValue and HeaderText are pushed into the inner
 * picker and the label. The date reaches the inner picker both through OnPropertyChanged and
 * through a two-way binding, which also brings the user's wheel changes back. Confirming pops the
 * popup and passes the popup's DateTimeValue to OnDismiss.
 */
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using JalnoVel.Pages.Popups;

namespace JalnoVel.CustomViews.Pickers
{
    public class DayMonthYearPopupPicker : JalnoVel.Pages.Popups.Picker
    {
        public static readonly BindableProperty DateTimeValueProperty =
        BindableProperty.Create(nameof(DateTimeValue), typeof(DateTime), typeof(DayMonthPopupPicker), default(DateTime), BindingMode.TwoWay);


        private static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText),
                                    typeof(string),
                                    typeof(DayMonthPopupPicker),
                                    null,
                                    BindingMode.TwoWay);

        private Label _headerLabel;
        private DayMonthYearPicker _dayMonthYearPicker;

        /// <summary>
        /// Stored before SetupUI runs, because the inner picker takes its month names from this
        /// language when it is built.
        /// </summary>
        private Language Language;

        public DateTime DateTimeValue
        {
            get => (DateTime)GetValue(DateTimeValueProperty);
            set => SetValue(DateTimeValueProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }
               
        public DayMonthYearPopupPicker(Language language)
        {
            Language = language;
            SetupUI();
        }

        /// <summary>
        /// HeaderText is copied straight into the label. A changed date is assigned directly to the
        /// inner picker, in addition to reaching it through the binding set up in SetupUI.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null && propertyName.Equals(HeaderTextProperty.PropertyName))
            {
                _headerLabel.Text = HeaderText;
            }

            if (propertyName != null && propertyName.Equals(DateTimeValueProperty.PropertyName))
            {
                _dayMonthYearPicker.DateTimeValue = DateTimeValue;
            }
        }

        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = UIConstants.DarkTealColor
            };

            _dayMonthYearPicker = new DayMonthYearPicker(Language)
            {
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // TwoWay, so the user's wheel changes, set on the inner picker's own DateTimeValue,
            // come back to this popup's DateTimeValue.
            _dayMonthYearPicker.SetBinding(DayMonthYearPicker.DateTimeValueProperty,
                new Binding(nameof(DateTimeValue),
                            BindingMode.TwoWay,
                            source: this));


            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, UIConstants.Padding24),
                Children =
                {
                    _headerLabel,
                    _dayMonthYearPicker
                }
            };

            // The popup is closed first. OnDismiss then receives true, -2 and this popup's
            // DateTimeValue; the null-conditional call skips the callback when no handler is
            // attached.
            _rightButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync(true);
                OnDismiss?.Invoke(true, -2, DateTimeValue);
            });

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
            Content = layout;
        }
    }
}
