/*
 * Presents a two-step popup that edits one schedule interval in place: first a mode selector with
 * a temperature picker that expands only in manual mode, then begin and end time pickers. The
 * ThermoregulationInterval property supplies the object being edited; setting it pushes its values
 * into the child controls. Two-way bindings carry the temperature and times back to this control's
 * properties, and OnPropertyChanged copies each change into the interval. PositionIndicator drives
 * the step: the confirm button moves from 0 to 1 and, on step 1, closes the popup, while a
 * separate delete row closes it and runs DeleteCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Expandable;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using Rg.Plugins.Popup.Services;
using Evdelia.Renderers;
using Xamarin.Forms;
using Picker = JalnoVel.Pages.Popups.Picker;
using TimePicker = JalnoVel.CustomViews.Pickers.TimePicker;

namespace JalnoVel.CustomViews
{
    public class ThermoregulationIntervalPicker : Picker
    {
        //region [Costants]
        public static readonly BindableProperty ThermoregulationIntervalProperty = BindableProperty.Create(
            propertyName: nameof(ThermoregulationInterval), returnType: typeof(ThermoregulationProfileInterval),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: null, BindingMode.OneWay);

        /// <summary>
        /// Two-way bound to the temperature picker; each change is copied into
        /// ThermoregulationInterval.Temperature.
        /// </summary>
        public static readonly BindableProperty TemperatureValueProperty = BindableProperty.Create(
            propertyName: nameof(TemperatureValue), returnType: typeof(decimal),
            declaringType: typeof(TemperaturePopupPicker), defaultValue: 0M, BindingMode.OneWay);

        /// <summary>
        /// Two-way bound to the begin time picker and copied into
        /// ThermoregulationInterval.BeginTime on every change; EndTimeValueProperty below works the
        /// same way for the end time.
        /// </summary>
        public static readonly BindableProperty BeginTimeValueProperty = BindableProperty.Create(
            propertyName: nameof(BeginTimeValue), returnType: typeof(DateTime), declaringType: typeof(TemperaturePopupPicker),
            defaultValue: new DateTime(), BindingMode.OneWay);

        public static readonly BindableProperty EndTimeValueProperty = BindableProperty.Create(
            propertyName: nameof(EndTimeValue), returnType: typeof(DateTime), declaringType: typeof(TemperaturePopupPicker),
            defaultValue: new DateTime(), BindingMode.OneWay);

        /// <summary>
        /// Selects the subheader text on the time step: winter shows the heat text and every other
        /// season the cool text.
        /// </summary>
        public static readonly BindableProperty ThermoregulationProfileSeasonProperty = BindableProperty.Create(
            propertyName: nameof(ThermoregulationProfileSeason), returnType: typeof(ThermoregulationProfileSeason),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: ThermoregulationProfileSeason.ThermoregulationProfileSummer, BindingMode.OneWay);

        /// <summary>
        /// Current step: 0 shows the mode and temperature layout, 1 shows the time layout; only
        /// these two values are handled by the confirm command and the slide logic.
        /// </summary>
        public static readonly BindableProperty PositionIndicatorProperty = BindableProperty.Create(
            propertyName: nameof(PositionIndicator), returnType: typeof(int),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: 0, BindingMode.OneWay);

        /// <summary>
        /// Run by the delete row after the popup is popped, and only when it is non-null and
        /// CanExecute(null) returns true.
        /// </summary>
        public static readonly BindableProperty DeleteCommandProperty = BindableProperty.Create(
            propertyName: nameof(DeleteCommand), returnType: typeof(ICommand),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: null, BindingMode.OneWay);

        private static readonly BindableProperty DeleteButtonIsVisibleProperty = BindableProperty.Create(
            propertyName: nameof(DeleteButtonIsVisible), returnType: typeof(bool),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: true, BindingMode.OneWay);

        /// <summary>
        /// Forwarded to the temperature picker when it changes; the default is the Celsius list.
        /// </summary>
        private static readonly BindableProperty TemperatureIntValuesProperty = BindableProperty.Create(
            propertyName: nameof(TemperatureIntValues), returnType: typeof(List<string>),
            declaringType: typeof(ThermoregulationIntervalPicker), defaultValue: UIConstants.TemperatureIntValues(TemperatureUnitMeasure.Celsius), BindingMode.OneWay);

        /// <summary>
        /// Together with MinValueProperty, forwarded to the temperature picker on change; the
        /// defaults are the decimal extremes, which is also what the picker receives at
        /// construction.
        /// </summary>
        private static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            propertyName: nameof(MaxValue), returnType: typeof(decimal),
            declaringType: typeof(TemperaturePicker), defaultValue: decimal.MaxValue, BindingMode.OneWay);

        private static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            propertyName: nameof(MinValue), returnType: typeof(decimal),
            declaringType: typeof(TemperaturePicker), defaultValue: decimal.MinValue, BindingMode.OneWay);
        //endregion

        //region [Attributes]
        private Grid _mainLayout;
        private ModeSelector _modeSelector;
        private TemperaturePicker _temperaturePicker;
        private StackLayout _modeTemperatureStackLayout;
        private ContentView _beginEndDateView;
        private Label _timeLayoutHeaderLabel;
        private Label _timeLayoutSubheaderLabel;
        private TimePicker _beginTimePicker;
        private TimePicker _endTimePicker;
        private ExtendedContentView _deleteButton;
        private BoxView _buttonSeparator;
        /// <summary>
        /// Makes the off-screen placement in OnSizeAllocated happen once; it stays true until a
        /// size arrives at which the time view is not already at that width's offset.
        /// </summary>
        private bool _isFirst = true;
        //endregion

        //region [Properties]
        public ThermoregulationProfileInterval ThermoregulationInterval
        {
            get => (ThermoregulationProfileInterval)GetValue(ThermoregulationIntervalProperty);
            set => SetValue(ThermoregulationIntervalProperty, value);
        }

        public decimal TemperatureValue
        {
            get => (decimal)GetValue(TemperatureValueProperty);
            set => SetValue(TemperatureValueProperty, value);
        }

        public DateTime BeginTimeValue
        {
            get => (DateTime)GetValue(BeginTimeValueProperty);
            set => SetValue(BeginTimeValueProperty, value);
        }

        public DateTime EndTimeValue
        {
            get => (DateTime)GetValue(EndTimeValueProperty);
            set => SetValue(EndTimeValueProperty, value);
        }

        public ThermoregulationProfileSeason ThermoregulationProfileSeason
        {
            get => (ThermoregulationProfileSeason)GetValue(ThermoregulationProfileSeasonProperty);
            set => SetValue(ThermoregulationProfileSeasonProperty, value);
        }

        public int PositionIndicator
        {
            get => (int)GetValue(PositionIndicatorProperty);
            set => SetValue(PositionIndicatorProperty, value);
        }

        public ICommand DeleteCommand
        {
            get => (ICommand)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        public bool DeleteButtonIsVisible
        {
            get => (bool)GetValue(DeleteButtonIsVisibleProperty);
            set => SetValue(DeleteButtonIsVisibleProperty, value);
        }

        public List<string> TemperatureIntValues
        {
            get => (List<string>)GetValue(TemperatureIntValuesProperty);
            set => SetValue(TemperatureIntValuesProperty, value);
        }

        public decimal MaxValue
        {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public decimal MinValue
        {
            get => (decimal)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }
        //endregion

        public ThermoregulationIntervalPicker()
        {
            SetupUI();
        }

        /// <summary>
        /// Detaches the interval binding once the popup leaves, so later binding context changes no
        /// longer replace the edited interval.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            RemoveBinding(ThermoregulationIntervalProperty);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Loads the new interval into the child controls; through the two-way bindings these
            // values then flow back into TemperatureValue and the time properties.
            if (propertyName != null && propertyName.Equals(ThermoregulationIntervalProperty.PropertyName))
            {
                _modeSelector.SelectedMode = ThermoregulationInterval.ThermoIceMode;
                // A null temperature is shown as 20, and when this differs from the current
                // TemperatureValue the binding writes 20 back into the interval.
                _temperaturePicker.TemperatureValue = ThermoregulationInterval.Temperature ?? 20M;
                _beginTimePicker.Time = ThermoregulationInterval.BeginTime;
                _endTimePicker.Time = ThermoregulationInterval.EndTime;
            }

            if (propertyName != null && propertyName.Equals(TemperatureIntValuesProperty.PropertyName))
            {
                _temperaturePicker.TemperatureIntValues = TemperatureIntValues;
            }

            if (propertyName != null && propertyName.Equals(MaxValueProperty.PropertyName))
            {
                _temperaturePicker.MaxValue = MaxValue;
            }

            if (propertyName != null && propertyName.Equals(MinValueProperty.PropertyName))
            {
                _temperaturePicker.MinValue = MinValue;
            }
                
            // The header is built only here, so it shows the mode and temperature as they were
            // when the step changed.
            if (propertyName != null && propertyName.Equals(PositionIndicatorProperty.PropertyName))
            {
                var headerText = "";

                // In manual mode the localized format gets the upper-cased mode name and the
                // temperature; other modes show only the upper-cased name.
                if (_modeSelector.SelectedMode == ThermoIceMode.Manual)
                {
                    headerText = string.Format(AppLocalizations.thermostat_settings_page_interval_selector_header, EnumExtensions<ThermoIceMode>.GetDisplayValue(_modeSelector.SelectedMode).ToUpper(), _temperaturePicker.TemperatureValue);
                }
                else
                {
                    headerText = EnumExtensions<ThermoIceMode>.GetDisplayValue(_modeSelector.SelectedMode).ToUpper();
                }

                _timeLayoutHeaderLabel.Text = headerText;

                // The outgoing view is hidden at once, so only the incoming view's slide is seen.
                _beginEndDateView.IsVisible = PositionIndicator == 1;
                _modeTemperatureStackLayout.IsVisible = PositionIndicator == 0;
                // Both views share one grid cell and slide horizontally by the control width; with
                // a width of 360, step 1 moves the time view to 0 and the mode view to -360, and
                // step 0 reverses this.
                _beginEndDateView.TranslateTo(PositionIndicator == 0 ? Width : 0, 0, UIConstants.AnimationTime, Easing.Linear);
                _modeTemperatureStackLayout.TranslateTo(PositionIndicator == 0 ? 0 : -Width, 0, UIConstants.AnimationTime, Easing.Linear);
            }

            if (propertyName != null && propertyName.Equals(ThermoregulationProfileSeasonProperty.PropertyName))
            {
                UpdateSubHeaderLabelForSeason();
            }

            if (propertyName != null && propertyName.Equals(DeleteButtonIsVisibleProperty.PropertyName))
            {
                _deleteButton.IsVisible = DeleteButtonIsVisible;
            }

            // These three handlers dereference ThermoregulationInterval, so they rely on an
            // interval having been set before the pickers change.
            if ((propertyName ?? "").Equals(TemperatureValueProperty.PropertyName))
            {
                ThermoregulationInterval.Temperature = TemperatureValue;
            }

            if ((propertyName ?? "").Equals(BeginTimeValueProperty.PropertyName))
            {
                ThermoregulationInterval.BeginTime = BeginTimeValue;
            }

            if ((propertyName ?? "").Equals(EndTimeValueProperty.PropertyName))
            {
                ThermoregulationInterval.EndTime = EndTimeValue;
            }
        }

        /// <summary>
        /// Width is only known here, so this is where the time view is first placed one width to
        /// the right, ready to slide in from that side.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (_isFirst && _beginEndDateView.TranslationX != width)
            {
                // A zero-length translation moves the view instantly, without an animation.
                _beginEndDateView.TranslateTo(width, 0, 0);
                _isFirst = false;
            }
        }

        /// <summary>
        /// Builds both step layouts before the season text and the grid, because
        /// UpdateSubHeaderLabelForSeason and the grid need the labels and views they create.
        /// </summary>
        private void SetupUI()
        {
            CreateModeTemperatureLayout();
            CreateTimeLayout();

            // With the default summer season this replaces the label's initial heat text with the
            // cool text.
            UpdateSubHeaderLabelForSeason();

            _deleteButton = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Content = new Label()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, UIConstants.Padding16),
                    Text = AppLocalizations.thermostat_settings_page_interval_selector_delete,
                    Style = UIConstants.SemiBold18DarkTealTextStyle,
                    TextColor = UIConstants.FailureTextColor
                },
                Command = new TKCommand(() =>
                {
                    // If the command is missing or cannot run, nothing happens and the popup stays
                    // open.
                    if (DeleteCommand != null && DeleteCommand.CanExecute(null))
                    {
                        // The popup is popped before the command runs, so the command executes
                        // after removal has begun.
                        PopupNavigation.Instance.PopAsync();
                        DeleteCommand.Execute(null);
                    }
                })
            };

            _buttonSeparator = new BoxView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5),
                Margin = new Thickness(UIConstants.Padding8, 0)
            };

            // Row 0 holds both step views on top of each other, row 1 is a one-unit-high separator
            // row, and row 2 is the delete row.
            _mainLayout = new Grid()
            {
                BackgroundColor = Color.White,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                }
            };

            _mainLayout.Children.Add(_beginEndDateView, 0, 0);
            // Added after the time view, so the mode layout is drawn on top in the shared cell.
            _mainLayout.Children.Add(_modeTemperatureStackLayout, 0, 0);
            _mainLayout.Children.Add(_buttonSeparator, 0, 1);
            _mainLayout.Children.Add(_deleteButton, 0, 2);

            CancelButtonImage = "cancel_blue";
            // On iOS the confirm button first shows an arrow, because there is a further step; it
            // changes to the done image when the step advances.
            ConfirmButtonImage = Device.RuntimePlatform.Equals("iOS") ? "arrow_blue" : "done_blue";
            ConfirmButtonCommand = new TKCommand(() =>
            {
                // Step 0 advances to the time step; step 1 closes the popup and reports the
                // dismissal through OnDismiss.
                switch (PositionIndicator)
                {
                    case 0:
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            ConfirmButtonImage = "done_blue";
                        }
                        PositionIndicator += 1;
                        break;

                    case 1:
                        PopupNavigation.Instance.PopAsync();
                        OnDismiss?.Invoke(true, -2, null);
                        break;
                }
            });

            Content = _mainLayout;
        }

        /// <summary>
        /// Builds the first step: a header label, the mode selector and an expandable container
        /// that reveals the temperature picker.
        /// </summary>
        private void CreateModeTemperatureLayout()
        {
            // The template lambda reads the _temperaturePicker field when the template is used,
            // which is after the picker is created below.
            var temperaturePicker = new ExpandableView()
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                SecondaryViewTemplate = new DataTemplate(() => _temperaturePicker)
            };

            // Starts in Off mode, so the temperature picker starts collapsed until a loaded
            // interval or the user selects manual mode.
            _modeSelector = new ModeSelector()
            {
                IsWhiteStyle = true,
                SelectedMode = ThermoIceMode.Off,
                Type = ModeSelector.ModeSelectorType.HideAuto
            };

            _temperaturePicker = new TemperaturePicker()
            {
                TextColor = UIConstants.DarkTealColor,
                MaxValue = MaxValue,
                MinValue = MinValue
            };
            _temperaturePicker.SetBinding(TemperaturePicker.TemperatureValueProperty,
                                          new Binding("TemperatureValue", BindingMode.TwoWay,
                                                      source: this));

            // Any property change on the selector, not only the selected mode, writes the current
            // mode into the interval whenever one is set.
            _modeSelector.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName.Equals(ModeSelector.SelectedModeProperty.PropertyName))
                {
                    // The temperature picker is expanded only in manual mode and collapses for
                    // every other mode.
                    temperaturePicker.IsExpanded = _modeSelector.SelectedMode.Equals(ThermoIceMode.Manual);
                }

                if (ThermoregulationInterval != null)
                {
                    ThermoregulationInterval.ThermoIceMode = _modeSelector.SelectedMode;
                }
            };

            var label = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                Text = AppLocalizations.thermostat_settings_page_mode_selector_header,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding8)
            };

            _modeTemperatureStackLayout = new StackLayout()
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = UIConstants.Padding8,
                Padding = UIConstants.Padding16,
                Children =
                {
                    label,
                    _modeSelector,
                    temperaturePicker
                }
            };
        }

        /// <summary>
        /// Builds the second step: header and season subheader, a divider, an instruction label and
        /// the begin and end time pickers side by side.
        /// </summary>
        private void CreateTimeLayout()
        {
            _timeLayoutHeaderLabel = new Label()
            {
                Style = UIConstants.Bold14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, UIConstants.Padding16, 0 ,0)
            };

            _timeLayoutSubheaderLabel = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.Center,
                Text = AppLocalizations.generic_heat
            };

            Label selectIntervalLabel = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.Center,
                Text = AppLocalizations.thermostat_settings_page_interval_selector_select_interval,
                Margin = new Thickness(0, UIConstants.Padding16)
            };

            Label beginTimeLabel = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.Center,
                Text = AppLocalizations.thermostat_settings_page_begin_time
            };

            Label endTimeLabel = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.Center,
                Text = AppLocalizations.thermostat_settings_page_end_time
            };

            _beginTimePicker = new TimePicker();
            _endTimePicker = new TimePicker();
            // Two-way bindings keep BeginTimeValue and EndTimeValue in step with the pickers, and
            // OnPropertyChanged copies those values into the interval.
            _beginTimePicker.SetBinding(TimePicker.TimeProperty, new Binding("BeginTimeValue", BindingMode.TwoWay, source: this));
            _endTimePicker.SetBinding(TimePicker.TimeProperty, new Binding("EndTimeValue", BindingMode.TwoWay, source: this));

            var beginTimeStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    beginTimeLabel,
                    _beginTimePicker
                }
            };

            var endTimeStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    endTimeLabel,
                    _endTimePicker
                }
            };

            // Starts hidden and is shown only when PositionIndicator becomes 1.
            _beginEndDateView = new ContentView()
            {
                IsVisible = false,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Children =
                    {
                        _timeLayoutHeaderLabel,                        
                        _timeLayoutSubheaderLabel,
                        new BoxView
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            HeightRequest = 1,
                            BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5),
                            Margin = new Thickness(UIConstants.Padding8, UIConstants.Padding16, UIConstants.Padding8, 0)
                        },
                        selectIntervalLabel,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Spacing = UIConstants.Padding32,
                            Children =
                            {
                                beginTimeStackLayout,
                                endTimeStackLayout
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Only the winter season gives the heat text; summer and any other value give the cool
        /// text.
        /// </summary>
        private void UpdateSubHeaderLabelForSeason()
        {
            _timeLayoutSubheaderLabel.Text = ThermoregulationProfileSeason.Equals(ThermoregulationProfileSeason.ThermoregulationProfileWinter)
                ? AppLocalizations.generic_heat
                : AppLocalizations.generic_cool;
        }
    }
}
