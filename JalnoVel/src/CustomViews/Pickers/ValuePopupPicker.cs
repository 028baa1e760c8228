/*
 * A popup with a single value wheel, a header, and a unit label placed over the wheel. It hands
 * the chosen item to OnDismiss when the confirm button is pressed. ItemSource, HeaderText and
 * MeasureUnitText are copied into the child views whenever they change. ValueSelected works both
 * ways: setting it moves the wheel to the matching item, and scrolling the wheel writes the item
 * at the new index back into it. ItemSource should be set before ValueSelected, because the wheel
 * position is looked up only when ValueSelected changes and the lookup is skipped while ItemSource
 * is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using Rg.Plugins.Popup.Services;
using XamForms.PickerView;
using static JalnoVel.Pages.UIConstants;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Relies on the base popup for _rightButton, OnDismiss and the button image properties used in
    /// SetupUI.
    /// </summary>
    public class ValuePopupPicker : JalnoVel.Pages.Popups.Picker
    {
        // Top View
        private Label _headerLabel;

        // Center View
        private Label _measureUnitLabel;
        private PickerView _picker;

        /// <summary>
        /// The items are untyped. GetItem and GetList read them by index and as a list, so any
        /// sequence of objects can be shown.
        /// </summary>
        private static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
            propertyName: nameof(ItemSource),
            returnType: typeof(IEnumerable),
            declaringType: typeof(ValuePopupPicker),
            defaultValue: default(IEnumerable),
            defaultBindingMode: BindingMode.OneWay
        );

        public IEnumerable ItemSource
        {
            get => (IEnumerable)GetValue(ValuePopupPicker.ItemSourceProperty);
            set => SetValue(ValuePopupPicker.ItemSourceProperty, value);
        }

        /// <summary>
        /// It holds an item object from ItemSource, not an index, and it is what the confirm
        /// command passes on.
        /// </summary>
        public static readonly BindableProperty ValueSelectedProperty = BindableProperty.Create(
            propertyName: nameof(ValueSelected),
            returnType: typeof(object),
            declaringType: typeof(ValuePopupPicker),
            defaultValue: default(object),
            defaultBindingMode: BindingMode.OneWay
        );

        public object ValueSelected
        {
            get => GetValue(ValuePopupPicker.ValueSelectedProperty);
            set => SetValue(ValuePopupPicker.ValueSelectedProperty, value);
        }

        private static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(
            propertyName: nameof(HeaderText),
            returnType: typeof(string),
            declaringType: typeof(ValuePopupPicker),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay
        );

        public string HeaderText
        {
            get => (string)GetValue(ValuePopupPicker.HeaderTextProperty);
            set => SetValue(ValuePopupPicker.HeaderTextProperty, value);
        }

        private static readonly BindableProperty MeasureUnitTextProperty = BindableProperty.Create(
            propertyName: nameof(MeasureUnitText),
            returnType: typeof(string),
            declaringType: typeof(ValuePopupPicker),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay
        );

        public string MeasureUnitText
        {
            get => (string)GetValue(ValuePopupPicker.MeasureUnitTextProperty);
            set => SetValue(ValuePopupPicker.MeasureUnitTextProperty, value);
        }

        public ValuePopupPicker()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new ItemSource replaces the wheel's items, but the wheel isn't moved to
            // ValueSelected. Setting ValueSelected again afterwards positions the wheel.
            if (propertyName?.Equals(ValuePopupPicker.ItemSourceProperty.PropertyName) == true)
            {
                _picker.ItemsSource = ItemSource;
            }

            if (propertyName?.Equals(ValuePopupPicker.HeaderTextProperty.PropertyName) == true)
            {
                _headerLabel.Text = HeaderText;
            }

            if (propertyName?.Equals(ValuePopupPicker.MeasureUnitTextProperty.PropertyName) == true)
            {
                _measureUnitLabel.Text = MeasureUnitText;
            }

            // Moving the wheel here fires its handler, which sets ValueSelected to the item at the
            // new index. When that is the same item, the bindable property raises no further
            // change, so the loop stops after one pass.
            if (propertyName?.Equals(ValuePopupPicker.ValueSelectedProperty.PropertyName) == true)
            {
                SetPickerValue(ValueSelected);
            }
        }

        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = UIConstants.DarkTealColor
            };

            _measureUnitLabel = new Label
            {
                Style = UIConstants.SemiBold25DarkTealTextStyle,
            };
            // The unit label sits 80% of the way across the layout and is centered vertically,
            // over the 150-wide wheel.
            AbsoluteLayout.SetLayoutBounds(_measureUnitLabel, new Rectangle(0.8, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_measureUnitLabel, Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);

            _picker = new PickerView
            {
                WidthRequest = 150,
                FontSize = UIConstants.FontSize25,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false
            };
            // Turns the wheel's index back into an item, so ValueSelected always holds an element
            // of ItemSource and never a position.
            _picker.SelectedIndexChanged += (sender, args) =>
            {
                ValueSelected = ItemSource.GetItem(_picker.SelectedIndex);
            };
            AbsoluteLayout.SetLayoutBounds(_picker, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_picker, Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);

            var centerLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    _picker,
                    _measureUnitLabel,
                }
            };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, UIConstants.Padding24),
                Children =
                {
                    _headerLabel,
                    centerLayout,
                }
            };
            
            // Right button command override
            _rightButton.Command = new TKCommand(() =>
            {
                // PopAsync isn't awaited, so OnDismiss runs right after the close starts.
                PopupNavigation.Instance.PopAsync();

                OnDismiss?.Invoke(
                    /* IsConfirmed */ true,
                    /* SelectedRow */ -2,
                    /* SelectedValue */ ValueSelected);
            });

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
        }

        /// <summary>
        /// Sets the value of the picker.
        /// </summary>
        private void SetPickerValue(object value)
        {
            // Without items there is nothing to search, so the wheel keeps its position.
            if (ItemSource == null) return;

            // IndexOf compares with Equals, so the value must equal an item in both type and
            // content. A boxed 5 doesn't match the string "5". When no match is found, the wheel
            // moves to the first item, and ValueSelected then becomes that item, directly when the
            // wheel is already there: with items {1, 2, 3} and a value of 5, ValueSelected ends up as 1.
            var list = ItemSource.GetList();
            var index = list.IndexOf(value);
            _picker.SelectedIndex = index != -1 ? index : 0;
            if (index == -1 && _picker.SelectedIndex == 0 && list.Count > 0)
            {
                ValueSelected = list[0];
            }
        }
    }
}
