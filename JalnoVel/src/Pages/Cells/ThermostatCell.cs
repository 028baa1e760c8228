/*
 * Shows one thermostat as a list row: its temperature converted from Celsius into the cell's unit,
 * a heat/cool icon, an animated heating or cooling arrow, its name, a mode icon, and a separator
 * line under the row. The view tree is built once in the constructor by SetupUI. Each time the
 * binding context becomes a Thermostat, earlier subscriptions are disposed, the separator and
 * content are refreshed, and the thermostat's connection subject is sampled every 500 ms to
 * refresh the content again. Changes to the bindable properties reach the UI through
 * OnPropertyChanged, and a tap toggles a local selection state before handing the thermostat to
 * CellTapCommand.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Lottie.Forms;
using Xamarin.Forms;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Models;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.Models.Enum;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.CustomViews;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Collections.Generic;

namespace JalnoVel.Pages.Cells
{
    /// <summary>
    /// The cell keeps the thermostat it shows in Thermostat and that thermostat's subscriptions in
    /// CompositeDisposable. Both are replaced together whenever a new Thermostat is bound.
    /// </summary>
    public class ThermostatCell : ViewCell
    {
        #region - Views -
        /// <summary>
        /// Bottom row of the cell; UpdateSeparatorVisibility hides it for the last thermostat in
        /// AllListThermostats.
        /// </summary>
        private ContentView _separatorLayout;
        #endregion

        #region - Public and private properties -
        /// <summary>
        /// Thermostat currently shown; null before the first binding and after the
        /// InstallationsPageOnBack message, which makes every update method return without doing
        /// anything.
        /// </summary>
        private Thermostat Thermostat { get; set; }
        /// <summary>
        /// Horizontal row holding the label, icons and name; its opacity shows the selectable and
        /// selected states.
        /// </summary>
        private StackLayout _cellContent { get; set; }
        private TemperatureLabelView _temperatureLabel { get; set; }
        private Label _nameLabel { get; set; }

        private Image _heatCoolModeImage { get; set; }
        private Image _heatCoolArrowImage { get; set; }

        private Image _modeImage { get; set; }
        /// <summary>
        /// Lottie view that plays the heating or cooling animation in a loop while one of them is
        /// active.
        /// </summary>
        private AnimationView _temperatureArrowView { get; set; }
        #endregion

        #region - Bindable Properties -
        /// <summary>
        /// When this changes, OnPropertyChanged fades the content to half opacity for true or full
        /// opacity for false, and while it is true taps toggle selection.
        /// </summary>
        public bool IsSelectable
        {
            get { return (bool)GetValue(IsSelectableProperty); }
            set { SetValue(IsSelectableProperty, value); }
        }
        public static readonly BindableProperty IsSelectableProperty =
            BindableProperty.Create("IsSelectable", typeof(bool), typeof(ThermostatCell), false, BindingMode.OneWay);

        /// <summary>
        /// Run on every tap with the current Thermostat as parameter, whether or not the cell is
        /// selectable, provided CanExecute returns true.
        /// </summary>
        public ICommand CellTapCommand
        {
            get { return (ICommand)GetValue(CellTapCommandProperty); }
            set { SetValue(CellTapCommandProperty, value); }
        }
        public static readonly BindableProperty CellTapCommandProperty =
            BindableProperty.Create("CellTapCommand", typeof(ICommand), typeof(ThermostatCell), null, BindingMode.OneWay);

        /// <summary>
        /// Unit the temperature is displayed in; stored readings are treated as Celsius and
        /// converted in UpdateTemperatureLabel.
        /// </summary>
        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get { return (TemperatureUnitMeasure)GetValue(TemperatureUnitMeasureProperty); }
            set { SetValue(TemperatureUnitMeasureProperty, value); }
        }
        public static readonly BindableProperty TemperatureUnitMeasureProperty =
            BindableProperty.Create("TemperatureUnitMeasure", typeof(TemperatureUnitMeasure), typeof(TemperatureUnitMeasure), TemperatureUnitMeasure.Celsius, BindingMode.OneWay);

        /// <summary>
        /// Full list the cell belongs to; it is used only to decide whether this thermostat is the
        /// last one.
        /// </summary>
        public List<Thermostat> AllListThermostats
        {
            get { return (List<Thermostat>)GetValue(AllListThermostatsProperty); }
            set { SetValue(AllListThermostatsProperty, value); }
        }
        public static readonly BindableProperty AllListThermostatsProperty =
            BindableProperty.Create("AllListThermostats", typeof(List<Thermostat>), typeof(List<Thermostat>), null, BindingMode.OneWay);

        #endregion

        #region - Constructor -
        /// <summary>
        /// Subscriptions belonging to the thermostat now bound, disposed before another thermostat
        /// is bound so a reused cell stops reacting to the previous one.
        /// </summary>
        List<IDisposable> CompositeDisposable = new List<IDisposable>();

        /// <summary>
        /// Local selection flag flipped by taps; it is not bindable and binding a new thermostat
        /// does not reset it.
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// Setting the unit before SetupUI runs reaches UpdateTemperatureLabel while the views are
        /// still null, but that method returns early because Thermostat is not yet set.
        /// </summary>
        public ThermostatCell(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            TemperatureUnitMeasure = temperatureUnitMeasure;

            Init();

            SetupUI();
        }

        public ThermostatCell()
        {
            Init();

            SetupUI();
        }
        #endregion

        /// <summary>
        /// Only a non-null Thermostat context rebinds the cell; a null or other context leaves the
        /// current thermostat and subscriptions as they are.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null)
            {
                if (BindingContext is Thermostat)
                {
                    CompositeDisposable.ForEach(disposable => disposable.Dispose());
                    CompositeDisposable.Clear();
                    Thermostat = (Thermostat)BindingContext;
                    // The separator is recomputed here because a recycled cell may now show a
                    // different position in the list.
                    UpdateSeparatorVisibility();
                    UpdateUiContent();

                    // Sample emits at most once per 500 ms, and only when a new value arrived in
                    // that window, so the first sampled refresh comes late; the direct call above
                    // covers the initial state. The emitted value is ignored because
                    // UpdateUiContent reads the thermostat itself.
                    CompositeDisposable.Add(Thermostat.IsConnectedBS.Sample(TimeSpan.FromMilliseconds(500)).Subscribe(connected =>
                    {
                        UpdateUiContent();
                    }));
                }
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null)
            {
                // Duration 0 applies the opacity at once; it uses the same 0.5 and 1 values that
                // the tap handler animates between.
                if (propertyName.Equals(IsSelectableProperty.PropertyName))
                {
                    _cellContent.FadeTo(IsSelectable ? 0.5 : 1, 0);

                }
                else if (propertyName.Equals(TemperatureUnitMeasureProperty.PropertyName))
                {
                    UpdateTemperatureLabel();

                }
                else if (propertyName.Equals(AllListThermostatsProperty.PropertyName))
                {
                    UpdateSeparatorVisibility();
                }
            }
        }

        /// <summary>
        /// Registers this cell for the InstallationsPageOnBack message from ThermostatPage; when it
        /// arrives, the subscriptions are disposed and the thermostat is dropped so later refresh
        /// calls do nothing.
        /// </summary>
        private void Init()
        {
            MessagingCenter.Subscribe<ThermostatPage>(this, UIConstants.InstallationsPageOnBack, (sender) =>
            {
                CompositeDisposable.ForEach(disposable => disposable.Dispose());
                Thermostat = null;
            });
        }

        private void SetupUI()
        {
            #region - Views -
            _temperatureLabel = new TemperatureLabelView
            {
                WidthRequest = 60,
                MinimumWidthRequest = 60,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IntStyle = UIConstants.Regular32TextStyle,
                DecimalStyle = UIConstants.Regular12TextStyle,
            };

            _heatCoolModeImage = new Image
            {
                WidthRequest = 20,
            };

            _nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = UIConstants.Regular16TextStyle,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _modeImage = new Image
            {
                HorizontalOptions = LayoutOptions.Start
            };

            _temperatureArrowView = new AnimationView
            {
                Loop = true,
                AutoPlay = true,
                HeightRequest = 18,
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // Narrow white bar along the left edge, shown only while the cell is selected; the tap
            // handler captures this local.
            BoxView selectorItem = new BoxView
            {
                CornerRadius = new CornerRadius(UIConstants.Padding5, 0, UIConstants.Padding5, 0),
                BackgroundColor = Color.White,
                Margin = new Thickness(0, UIConstants.Padding4),
                WidthRequest = UIConstants.Padding6,
                IsVisible = false
            };

            // X and width are absolute Padding5 values, and the height flag makes the height 1
            // mean the full container height.
            AbsoluteLayout.SetLayoutBounds(selectorItem, new Rectangle(UIConstants.Padding5, 0, UIConstants.Padding5, 1));
            AbsoluteLayout.SetLayoutFlags(selectorItem, AbsoluteLayoutFlags.HeightProportional);

            // The bottom padding is one unit larger than the top.
            _cellContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding16, UIConstants.Padding8, UIConstants.Padding16, UIConstants.Padding8 + 1),
                Children =
                {
                    _temperatureLabel,
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Spacing = UIConstants.Padding8,
                        WidthRequest = 43,
                        Children =
                        {
                            _heatCoolModeImage,
                            _temperatureArrowView
                        }
                    },
                    new StackLayout
                    {
                        Margin = new Thickness(UIConstants.Padding8, 0),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            _nameLabel,
                            _modeImage
                        }
                    }
                }
            };

            // All-proportional bounds of 0,0,1,1 make the content fill the whole absolute layout
            // behind the selector bar.
            AbsoluteLayout.SetLayoutBounds(_cellContent, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_cellContent, AbsoluteLayoutFlags.All);

            _separatorLayout = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Content = new BoxView
                {
                    BackgroundColor = Color.White.MultiplyAlpha(0.4),
                    HeightRequest = 1,
                }
            };
            #endregion

            #region - Layout Setup (Content containing Container) -
            // The content takes the star row and the separator the auto row, so hiding the
            // separator collapses its row to zero height.
            var wrapLayout = new Grid
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                }
            };

            var containerView = new AbsoluteLayout
            {
                Children =
                {
                    _cellContent,
                    selectorItem
                }
            };

            wrapLayout.Children.Add(containerView, 0, 0);
            wrapLayout.Children.Add(_separatorLayout, 0, 1);

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += delegate
            {
                if (IsSelectable)
                {
                    // Example: on a selectable cell the first tap sets _isSelected to true, fades
                    // to full opacity over 250 ms and shows the bar; a second tap fades back to
                    // 0.5 and hides it.
                    _isSelected = !_isSelected;
                    _cellContent.FadeTo(_isSelected ? 1 : 0.5, 250);
                    selectorItem.IsVisible = _isSelected;
                }

                // Thermostat may be null here if the back message has arrived, so the command
                // receives whatever is currently bound.
                if (CellTapCommand != null && CellTapCommand.CanExecute(Thermostat))
                {
                    CellTapCommand.Execute(Thermostat);
                }
            };
            wrapLayout.GestureRecognizers.Add(tapRecognizer);
            #endregion

            View = wrapLayout;
        }

        private void UpdateTemperatureLabel()
        {
            if (Thermostat != null)
            {
                // A missing temperature is shown as 0: the reading goes through ToDecimal with
                // format "0.0" and is then converted from Celsius to the cell's unit.
                _temperatureLabel.TemperatureValue = UnitConversionHelper.Convert((Thermostat.Temperature ?? 0).ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, TemperatureUnitMeasure);
            }
        }

        private void UpdateSeparatorVisibility()
        {
            // Without both the list and a bound thermostat, the separator stays visible.
            bool isVisible = true;
            if (AllListThermostats != null && Thermostat != null)
            {
                int index = AllListThermostats.IndexOf(Thermostat);
                // Example with three thermostats: index 0 or 1 gives true, index 2 gives false
                // because it is the last, and -1 (not found by IndexOf) also gives false.
                isVisible = index >= 0 && index < AllListThermostats.Count - 1;
            }

            _separatorLayout.IsVisible = isVisible;
        }

        private void UpdateUiContent()
        {
            // Updates are posted to the main thread because this also runs from the Sample
            // subscription, which can fire off the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Thermostat != null)
                {
                    if (Thermostat.IsConnected)
                    {
                        UpdateTemperatureLabel();

                        // A mode not listed here leaves the previous mode image in place.
                        switch (Thermostat?.Mode)
                        {
                            case ThermoIceMode.Off:
                                _modeImage.Source = "mode_off";
                                break;
                            case ThermoIceMode.Auto:
                                _modeImage.Source = "mode_auto";
                                break;
                            case ThermoIceMode.Manual:
                                _modeImage.Source = "mode_manual";
                                break;
                            case ThermoIceMode.Precomfort:
                                _modeImage.Source = "mode_precomfort";
                                break;
                            case ThermoIceMode.Comfort:
                                _modeImage.Source = "mode_comfort";
                                break;
                            case ThermoIceMode.Economy:
                                _modeImage.Source = "mode_economy";
                                break;
                        }

                        // The icon is hidden first and shown again only when CurrentHeatCool has a
                        // value; a value other than Cool or Heat keeps the previous source.
                        _heatCoolModeImage.IsVisible = false;
                        if (Thermostat.CurrentHeatCool != null)
                        {
                            _heatCoolModeImage.IsVisible = true;
                            switch (Thermostat.CurrentHeatCool)
                            {
                                case CoolHeatMode.Cool:
                                    _heatCoolModeImage.Source = UIConstants.CoolModeIcon;
                                    break;
                                case CoolHeatMode.Heat:
                                    _heatCoolModeImage.Source = UIConstants.HeatModeIcon;
                                    break;
                            }
                        }

                        // The arrow is cleared before the checks; heating is tested after cooling,
                        // so when both flags are true the heating animation is the one shown.
                        _temperatureArrowView.IsVisible = false;
                        _temperatureArrowView.Animation = null;

                        if (Thermostat.CoolOnOff == true)
                        {
                            _temperatureArrowView.IsVisible = true;
                            _temperatureArrowView.Animation = UIConstants.CoolingAnimation;
                        }
                        if (Thermostat.HeatOnOff == true)
                        {
                            _temperatureArrowView.IsVisible = true;
                            _temperatureArrowView.Animation = UIConstants.HeatingAnimation;
                        }
                    }
                    else
                    {
                        // When disconnected, decimal.MinValue is passed to the label, both
                        // indicators are hidden and the mode icon switches to the no-connection
                        // image.
                        _temperatureLabel.TemperatureValue = decimal.MinValue;
                        _temperatureArrowView.IsVisible = false;
                        _heatCoolModeImage.IsVisible = false;
                        _modeImage.Source = "no_connection";
                    }

                    // The name is written for both connected and disconnected thermostats.
                    if (_nameLabel == null || _temperatureLabel == null)
                        return;

                    _nameLabel.Text = Thermostat.Name;
                }
            });
        }
    }
}
