/*
 * Shows an enum value as a tappable white rounded field holding a label and an arrow. A tap opens
 * a popup Picker listing the enum's display values, and a confirmed choice becomes SelectedItem
 * and is passed to SelectedItemCommand. The label text follows SelectedItem through
 * OnPropertyChanged, starting from the display value of default(T). The picked list index is
 * turned back into T with Enum.ToObject, so position n in the list maps to the member whose
 * underlying value is n.
 */
using System;
using System.Linq;
using System.Windows.Input;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using Rg.Plugins.Popup.Services;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// T must be an enum type, because Enum.ToObject throws for any other struct when a choice is
    /// confirmed.
    /// </summary>
    public class PickerEnumField<T> : ExtendedContentView where T : struct 
    {
        public Label _label;

        public static BindableProperty SelectedItemProperty = 
            BindableProperty.Create(nameof(SelectedItem),
                typeof(T),
                typeof(PickerEnumField<T>),
                default(T),
                propertyChanged: null,
                defaultBindingMode: BindingMode.OneWay);
        public T SelectedItem
        {
            get => (T)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly BindableProperty SelectedItemCommandProperty = 
            BindableProperty.Create(nameof(SelectedItemCommand),
                typeof(ICommand),
                typeof(PickerEnumField<T>),
                default(ICommand),
                propertyChanged: null,
                defaultBindingMode: BindingMode.OneWay);
        public ICommand SelectedItemCommand
        {
            get => (ICommand)GetValue(SelectedItemCommandProperty);
            set => SetValue(SelectedItemCommandProperty, value);
        }

        public PickerEnumField()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null &&
                propertyName.Equals(SelectedItemProperty.PropertyName))
            {
                // The label is rewritten each time SelectedItem changes, whether the value came
                // from a binding or from the popup below.
                _label.Text = EnumExtensions<T>.GetDisplayValue(SelectedItem);
                _label.HorizontalOptions = LayoutOptions.FillAndExpand;
            }
        }

        private void SetupUI()
        {
            _label = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = UIConstants.SemiBold16TextStyle,
                TextColor = UIConstants.DarkTealColor,
                Text = EnumExtensions<T>.GetDisplayValue(default(T)),
                MaxLines = 2
            };

            var arrow =
                new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Source = "picker_arrow"
                };

            var stackLayout =
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(UIConstants.Padding16, 0),
                    Children = {_label, arrow}
                };

            BackgroundColor = Color.White;
            CornerRadius = UIConstants.DefaultCornerRadius;

            HeightRequest = UIConstants.DefaultEntryHeight;
            // Each tap builds a fresh Picker from the enum's display values and pushes it as a
            // popup.
            Command = new TKCommand(async () =>
            {
                var picker = new Pages.Popups.Picker
                {
                    CancelButtonImage = "cancel_blue",
                    LowerOptions = EnumExtensions<T>.GetDisplayValues().ToList(),
                    OnDismiss = (confirm, index, value) =>
                    {
                        // Cancelling, or confirming with no row chosen (index -1), leaves
                        // SelectedItem unchanged; confirming row 2, for example, sets SelectedItem
                        // to the member with underlying value 2.
                        if (confirm &&
                            index != -1)
                        {
                            SelectedItem = (T) Enum.ToObject(typeof(T), index);
                        
                            // The command receives the new value and runs only when it is set and
                            // CanExecute accepts that value.
                            if (SelectedItemCommand != null &&
                                SelectedItemCommand.CanExecute(SelectedItem))
                            {
                                SelectedItemCommand.Execute(SelectedItem);
                            }
                        }
                    }
                };

                await PopupNavigation.Instance.PushAsync(picker);
            });
            Content = stackLayout;
        }
    }
}
