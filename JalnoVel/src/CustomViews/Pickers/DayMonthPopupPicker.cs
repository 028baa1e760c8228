/*
 * A popup with a header and a DayMonthPicker for a season start date. The wheels edit this popup's
 * DateTimeValue; the confirm button closes the popup and passes that date to OnDismiss with index
 * -2, so a binding on DateTimeValue changes only through the caller's OnDismiss.
 */
using System;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Adds a header and a DayMonthPicker to the base popup and gives its confirm button an action.
    /// </summary>
    public class DayMonthPopupPicker : JalnoVel.Pages.Popups.Picker
    {
        /// <summary>
        /// No binding mode is given, so the default OneWay applies. The default is year 1, and that
        /// year carries through to the date passed on confirm.
        /// </summary>
        public static readonly BindableProperty DateTimeValueProperty =
            BindableProperty.Create(nameof(DateTimeValue), typeof(DateTime), typeof(DayMonthPopupPicker), default(DateTime));

        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(DayMonthPopupPicker), null);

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

        private Label _headerLabel;

        public DayMonthPopupPicker()
        {
            SetupUI();
        }

        /// <summary>
        /// Only the header is forwarded by hand; DateTimeValue reaches the wheels through the
        /// binding set in SetupUI.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == HeaderTextProperty.PropertyName)
            {
                _headerLabel.Text = HeaderText;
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

            var dayMonthPicker = new DayMonthPicker
            {
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // TwoWay with this popup as the source. Setting DateTimeValue on the popup moves the
            // wheels, and turning them writes back here, which is where the confirm action reads
            // the date.
            dayMonthPicker.SetBinding(DayMonthPicker.DateTimeValueProperty,
                new Binding(nameof(DateTimeValue), BindingMode.TwoWay, source: this));

            _rightButton.Command = new TKCommand(() =>
            {
                // PopAsync is not awaited, so OnDismiss runs right after closing starts rather
                // than after it ends.
                PopupNavigation.Instance.PopAsync();
                // Passes the date as it stands when tapped; cancelling never reaches this call.
                OnDismiss?.Invoke(true, -2, DateTimeValue);
            });

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(0, UIConstants.Padding24),
                Children = { _headerLabel, dayMonthPicker }
            };
        }
    }
}
