/*
 * Renders one installation as a list row: its name, an administrator badge, thermostat and user
 * counts, and a tappable action icon. Each time the binding context changes, SetupUI rebuilds the
 * whole view tree and OnBindingContextChanged fills it from the bound Installation. A tap on the
 * row sends the installation to CellTapCommand. A tap on the icon sends an
 * InstallationActionParameter to ActionTapCommand. The thin line under the row is hidden for the
 * last entry of AllInstallations, and it is checked again whenever that property changes.
 */
using JalnoVel.Models;
using Evdelia.Renderers;
using Xamarin.Forms;
using System;
using System.Windows.Input;
using System.Collections.Generic;

namespace JalnoVel.Pages.Cells
{
    public class InstallationCell : ViewCell
    {
        BoxView _verticalSeparator;
        Label _nameLabel;
        Label _thermostatCounterLabel;
        Label _userCounterLabel;
        Image _superUserImage;
        Image _installationImage;

        /// <summary>
        /// Stays null until the first SetupUI call, and UpdateSeparatorVisibility relies on that
        /// null check when AllInstallations is bound before any binding context arrives.
        /// </summary>
        ContentView _separatorLayout;
        /// <summary>
        /// Both tap lambdas read this property when the tap happens, not when they are created, so
        /// they always act on the most recently bound installation.
        /// </summary>
        Installation Installation { get; set; }

        /// <summary>
        /// Holds the full list this row belongs to; it is only used to find this row's position so
        /// that the last row can drop its separator.
        /// </summary>
        public static readonly BindableProperty AllInstallationsProperty = BindableProperty.Create(nameof(AllInstallations), typeof(List<Installation>), typeof(List<Installation>), defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty CellTapCommandProperty = BindableProperty.Create(nameof(CellTapCommand), typeof(ICommand), typeof(InstallationCell), defaultBindingMode: BindingMode.OneWay);

        //Action command
        public static readonly BindableProperty ActionTapCommandProperty = BindableProperty.Create(nameof(ActionTapCommand), typeof(ICommand), typeof(InstallationCell), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Defaults to true, and it is only applied to the separator and icon inside
        /// OnBindingContextChanged, so a later change shows up on the next binding-context change.
        /// </summary>
        public static readonly BindableProperty ActionCommandIsVisibleProperty = BindableProperty.Create(nameof(ActionCommandIsVisible), typeof(bool), typeof(InstallationCell), defaultValue: true, defaultBindingMode: BindingMode.OneWay);
        Image _actionImage { get; set; }
        ContentView _actionImageLayout { get; set; }
        /// <summary>
        /// Recorded here so the icon's tap handler can tell the receiver which of the two actions
        /// the icon currently shows.
        /// </summary>
        ActionType _actionType { get; set; }
        public enum ActionType
        {
            Settings,
            Delete
        };

        /// <summary>
        /// Command parameter for ActionTapCommand, combining the chosen action with the
        /// installation it applies to.
        /// </summary>
        public class InstallationActionParameter
        {
            public ActionType ActionType;
            public Installation Installation;
        }

        public List<Installation> AllInstallations
        {
            get => (List<Installation>)GetValue(AllInstallationsProperty);
            set => SetValue(AllInstallationsProperty, value);
        }

        //Cell tap command
        public ICommand CellTapCommand
        {
            get => (ICommand)GetValue(CellTapCommandProperty);
            set => SetValue(CellTapCommandProperty, value);
        }

        public ICommand ActionTapCommand
        {
            get => (ICommand)GetValue(ActionTapCommandProperty);
            set => SetValue(ActionTapCommandProperty, value);
        }

        public bool ActionCommandIsVisible
        {
            get => (bool)GetValue(ActionCommandIsVisibleProperty);
            set => SetValue(ActionCommandIsVisibleProperty, value);
        }

        /// <summary>
        /// The UI is rebuilt before the check, so a context that is not an Installation still gets
        /// a fresh, empty row.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetupUI();
            if (BindingContext is Installation)
            {
                Installation = (Installation)BindingContext;
                _nameLabel.Text = Installation.Name;
                _superUserImage.IsVisible = Installation.CurrentUserIsAdministrator;

                // Administrators get the settings action; anyone else gets delete. The icon source
                // is picked from the same flag, so the image and the action always agree.
                _actionType = Installation.CurrentUserIsAdministrator ? ActionType.Settings : ActionType.Delete;
                _actionImage.Source = Installation.CurrentUserIsAdministrator ? "settings" : "delete";
                // If Thermostats is null, the label text becomes null and the label shows nothing.
                _thermostatCounterLabel.Text = Installation.Thermostats?.Count.ToString();
                // If Users is null, the label shows 1 rather than 0.
                _userCounterLabel.Text = (Installation.Users?.Count ?? 1).ToString();

                _verticalSeparator.IsVisible = ActionCommandIsVisible;
                _actionImageLayout.IsVisible = ActionCommandIsVisible;


                // Runs last, after SetupUI has created a new _separatorLayout, so the visibility
                // is set on the view that is actually displayed.
                UpdateSeparatorVisibility();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != null)
            {
                // Only a change to AllInstallations needs a separator re-check here; the other
                // bindable properties are read when they are used.
                if (propertyName.Equals(AllInstallationsProperty.PropertyName))
                {
                    UpdateSeparatorVisibility();
                }
            }
        }

        /// <summary>
        /// Replaces View with a brand-new tree every time it is called, so any state set on the
        /// previous controls is lost and must be applied again by the caller.
        /// </summary>
        void SetupUI()
        {
            _nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = UIConstants.Regular16TextStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1
            };

            _actionImage = new Image
            {
                Source = "settings",
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(UIConstants.Padding16, 0)
            };

            _actionImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.End,
                Content = _actionImage
            };
            // Invokes ActionTapCommand only if it is set and CanExecute accepts the parameter;
            // otherwise the tap does nothing.
            _actionImageLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    InstallationActionParameter parameter = new InstallationActionParameter()
                    {
                        ActionType = _actionType,
                        Installation = Installation
                    };
                    if (ActionTapCommand != null && ActionTapCommand.CanExecute(parameter))
                    {
                        ActionTapCommand.Execute(parameter);
                    }
                })
            });

            _superUserImage = new Image
            {
                Source = "superuser_icon"
            };
            _installationImage = new Image
            {
                Source = "installation_icon"
            };

            _verticalSeparator = new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = Color.White.MultiplyAlpha(0.5),
                Margin = new Thickness(0, UIConstants.Padding4)
            };

            _thermostatCounterLabel = new Label
            {
                Style = UIConstants.Light14TextStyle
            };
            _userCounterLabel = new Label
            {
                Style = UIConstants.Light14TextStyle
            };

            // A horizontal row: installation icon, a vertical block (name plus badge over the two
            // counters), the separator bar, and the action icon pinned to the end.
            StackLayout mainStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                Padding = new Thickness(UIConstants.Padding16, UIConstants.Padding8, 0, UIConstants.Padding8),
                Children =
                {
                    _installationImage,
                    new StackLayout
                    {
                        Margin = new Thickness(UIConstants.Padding16, 0),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    _nameLabel,
                                    _superUserImage
                                }
                            },
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        Orientation = StackOrientation.Horizontal,
                                        Padding = new Thickness(UIConstants.Padding8, 0),
                                        Children =
                                        {
                                            new Image
                                            {
                                                Source = "thermostat"
                                            },
                                            _thermostatCounterLabel
                                        }
                                    },
                                    new StackLayout
                                    {
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        Orientation = StackOrientation.Horizontal,
                                        Padding = new Thickness(UIConstants.Padding8, 0),
                                        Children =
                                        {
                                            new Image
                                            {
                                                Source = "user"
                                            },
                                            _userCounterLabel
                                        }
                                    }
                                }
                            }
                        }
                    },
                    _verticalSeparator,
                    _actionImageLayout
                }
            };

            // A 1-unit semi-transparent line, inset by Padding5 on each side, shown below the
            // row's content.
            _separatorLayout = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Content = new BoxView
                {
                    BackgroundColor = Color.White.MultiplyAlpha(0.4),
                    HeightRequest = 1
                }
            };

            // The star row takes all height left over after the auto-sized separator row, inside a
            // fixed DefaultItemListCellHeight.
            Grid viewLayout = new Grid
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)}
                },
                Children = {
                    { mainStackLayout, 0, 0 },
                    { _separatorLayout, 0, 1 }
                }
            };
            // Sends the Installation itself, not the parameter object, so row taps and icon taps
            // reach their commands with different argument types.
            viewLayout.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (CellTapCommand != null && CellTapCommand.CanExecute(Installation))
                    {
                        CellTapCommand.Execute(Installation);
                    }
                })
            });

            View = viewLayout;
        }

        /// <summary>
        /// The separator is visible when the row or the list is unknown. Otherwise it is visible
        /// only for rows that are found and are not last. For a list of 3, indexes 0 and 1 show it
        /// and index 2 hides it, and a row not in the list (IndexOf returns -1) also hides it.
        /// </summary>
        void UpdateSeparatorVisibility()
        {
            if (_separatorLayout != null)
            {
                bool isVisible = true;
                if (Installation != null && AllInstallations != null)
                {
                    var index = AllInstallations.IndexOf(Installation);

                    isVisible = index >= 0 && index < AllInstallations.Count - 1;
                }
                _separatorLayout.IsVisible = isVisible;
            }

        }


    }
}
