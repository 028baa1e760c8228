/*
 * A popup with one wheel over a list of objects (PickerItemsSource), each shown by its ItemDisplay
 * property, under the popup's Title. The wheel starts at SelectedItem. The confirm button closes
 * the popup, sets SelectedItem to the item on the wheel and passes it to OnDismiss with index -2.
 */
using System.Collections;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Wraps one PickerView of objects in the base popup. SelectedItem changes only when confirm
    /// finds a valid item.
    /// </summary>
    public class ModelPicker : JalnoVel.Pages.Popups.Picker
    {
        /// <summary>
        /// Stays null until set, and then the confirm action passes null.
        /// </summary>
        public static readonly BindableProperty PickerItemsSourceProperty =
            BindableProperty.Create(nameof(PickerItemsSource), typeof(IList), typeof(ModelPicker), null);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ModelPicker), null, BindingMode.TwoWay);

        public IList PickerItemsSource
        {
            get => (IList)GetValue(PickerItemsSourceProperty);
            set => SetValue(PickerItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Not bindable: it reads and writes the inner wheel directly, so it works only once the
        /// constructor has created that wheel.
        /// </summary>
        public string ItemDisplay
        {
            get => _picker.ItemDisplay;
            set => _picker.ItemDisplay = value;
        }

        private Label _titleLabel;
        private PickerView _picker;

        public ModelPicker()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // TitleProperty comes from the base popup.
            if (propertyName == TitleProperty.PropertyName)
            {
                _titleLabel.Text = Title;
            }
            else if (propertyName == PickerItemsSourceProperty.PropertyName)
            {
                // The selection is reapplied after the list changes, so SelectedItem and the list
                // give the same wheel position whichever is set first.
                _picker.ItemsSource = PickerItemsSource;
                UpdateSelectedIndex();
            }
            else if (propertyName == SelectedItemProperty.PropertyName)
            {
                UpdateSelectedIndex();
            }
        }

        private void SetupUI()
        {
            _titleLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = UIConstants.DarkTealColor
            };

            _picker = new PickerView
            {
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false,
                HeightRequest = 150
            };

            _rightButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync();

                var index = _picker.SelectedIndex;
                // Out-of-range indexes give null, for example -1 when nothing is selected or an
                // index past the end after the list shrank.
                var item = PickerItemsSource != null && index >= 0 && index < PickerItemsSource.Count ? PickerItemsSource[index] : null;
                // A null item leaves SelectedItem as it was, but OnDismiss still receives null.
                if (item != null)
                {
                    // TwoWay, so the bound source gets the item. The resulting property change
                    // calls UpdateSelectedIndex, which selects the same index again.
                    SelectedItem = item;
                }

                OnDismiss?.Invoke(true, -2, item);
            });

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(0, UIConstants.Padding16),
                Children = { _titleLabel, _picker }
            };
        }

        /// <summary>
        /// IndexOf compares with Equals. If the item is not found or the list is null, the wheel
        /// stays where it was rather than jumping to the first entry.
        /// </summary>
        private void UpdateSelectedIndex()
        {
            var index = PickerItemsSource?.IndexOf(SelectedItem) ?? -1;
            if (index >= 0)
            {
                _picker.SelectedIndex = index;
            }
        }
    }
}
