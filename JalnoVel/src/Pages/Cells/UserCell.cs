/*
 * Renders one user as a list row with an icon, name, role label, thermostat count and a tappable
 * dots menu, plus an optional multi-select mode. The constructor builds the view tree once through
 * SetupUI. Each time the binding context becomes a User, OnBindingContextChanged fills the
 * controls, using CurrentInstallation to pick the role and thermostat list and
 * CompleteLayoutIsVisibile to hide the extras. Changing IsSelectable resets the selection look
 * through OnPropertyChanged. Row taps flip a private selection flag and then pass the bound User
 * to CellTapCommand, while dots-menu taps pass it to MenuTapCommand.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    public class UserCell : ViewCell
    {
        /// <summary>
        /// Last bound User, which is the parameter given to both tap commands; it stays null until
        /// a User arrives as the binding context.
        /// </summary>
        private User User;
        /// <summary>
        /// Row content inside the AbsoluteLayout; its opacity is what shows dimmed or selected.
        /// </summary>
        private StackLayout _cellContent;
        private Image _userImage;
        private Label _nameLabel, _roleLabel;
        /// <summary>
        /// Tappable wrapper around the dots image, so the whole padded area receives menu taps; it
        /// is hidden for the current user and in the compact layout.
        /// </summary>
        private ContentView _dotsMenuImageLayout;
        private StackLayout _thermostatCounterLayout;
        private Label _thermostatCounterLabel;
        /// <summary>
        /// Narrow bar near the left edge that fades in while the row is selected.
        /// </summary>
        private BoxView _selectorItem;
        /// <summary>
        /// Selection flag, flipped by row taps only while IsSelectable is true and cleared whenever
        /// IsSelectable changes.
        /// </summary>
        private bool _isSelected;

        public static readonly BindableProperty IsSelectableProperty = BindableProperty.Create( propertyName: nameof( IsSelectable ), returnType: typeof( bool ), declaringType: typeof( UserCell ), defaultValue: false, defaultBindingMode: BindingMode.OneWay );

        public bool IsSelectable
        {
            get
            {
                return ( bool )GetValue( IsSelectableProperty );
            }

            set
            {
                SetValue( IsSelectableProperty, value );
            }
        }

        public static readonly BindableProperty CellTapCommandProperty = BindableProperty.Create( propertyName: nameof( CellTapCommand ), returnType: typeof( ICommand ), declaringType: typeof( UserCell ), defaultValue: null, defaultBindingMode: BindingMode.OneWay );

        public ICommand CellTapCommand
        {
            get => ( ICommand )GetValue( CellTapCommandProperty );
            set => SetValue( CellTapCommandProperty, value );
        }

        /// <summary>
        /// Read only when the binding context changes, so setting it after a User is bound does not
        /// refresh the row.
        /// </summary>
        public static readonly BindableProperty CompleteLayoutIsVisibleProperty = BindableProperty.Create( propertyName: nameof( CompleteLayoutIsVisibile ), returnType: typeof( bool ), declaringType: typeof( InstallationCell ), defaultValue: true, defaultBindingMode: BindingMode.OneWay );

        public bool CompleteLayoutIsVisibile
        {
            get => ( bool )GetValue( CompleteLayoutIsVisibleProperty );
            set => SetValue( CompleteLayoutIsVisibleProperty, value );
        }

        public static readonly BindableProperty MenuTapCommandProperty = BindableProperty.Create( propertyName: nameof( MenuTapCommand ), returnType: typeof( ICommand ), declaringType: typeof( UserCell ), defaultValue: null, defaultBindingMode: BindingMode.OneWay );

        public ICommand MenuTapCommand
        {
            get => ( ICommand )GetValue( MenuTapCommandProperty );
            set => SetValue( MenuTapCommandProperty, value );
        }

        /// <summary>
        /// Read only in OnBindingContextChanged, so it must be set before the User is bound; a
        /// later change is not picked up.
        /// </summary>
        public static readonly BindableProperty CurrentInstallationProperty = BindableProperty.Create( propertyName: nameof( CurrentInstallation ), returnType: typeof( Installation ), declaringType: typeof( UserCell ), defaultValue: null, defaultBindingMode: BindingMode.OneWay );

        public Installation CurrentInstallation
        {
            get => ( Installation )GetValue( CurrentInstallationProperty );
            set => SetValue( CurrentInstallationProperty, value );
        }

        /// <summary>
        /// Builds the controls once; the binding-context and property callbacks only update them
        /// afterwards.
        /// </summary>
        public UserCell()
        {
            this.SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context, including null, leaves the controls showing whatever they showed
            // before.
            if ( !( BindingContext is User _user ) ) return;

            User = _user;

            _nameLabel.Text = _user.FullName;

            // Without a CurrentInstallation the row falls back to Base, which also selects the
            // base icon and allows the thermostat counter.
            UserRole _role = UserRole.Base;

            if ( this.CurrentInstallation != null )
            {
                _role = _user.RoleForInstallation( CurrentInstallation );
            }

            _roleLabel.Text = EnumExtensions<UserRole>.GetDisplayValue( _role );
            _userImage.Source = _role.Equals( obj: UserRole.Administrator ) ? (ImageSource)"user_admin" : (ImageSource)"user_base";

            // Called with CurrentInstallation as it stands, which may be null here, unlike the
            // guarded role lookup above.
            var _thermostats = _user.ThermostatsForInstallation( CurrentInstallation );

            _thermostatCounterLabel.Text = $"{_thermostats.Count}";

            // Administrators never show the counter: a Base user with CompleteLayoutIsVisibile
            // true shows it, the same user with it false does not.
            _thermostatCounterLayout.IsVisible = ( _role != UserRole.Administrator ) && CompleteLayoutIsVisibile;

            // A null Name is compared as empty so Equals cannot throw; the menu is hidden when the
            // name equals the localized you text, so the current user's row offers no menu.
            _dotsMenuImageLayout.IsVisible = !( _user.Name ?? string.Empty ).Equals( AppLocalizations.you ) && CompleteLayoutIsVisibile;

            _userImage.IsVisible = CompleteLayoutIsVisibile;
        }

        protected override void OnPropertyChanged( [CallerMemberName] string propertyName = null )
        {
            base.OnPropertyChanged(propertyName);

            // A null name matches no property, so there is nothing to react to.
            if ( propertyName == null ) return;

            if ( propertyName.Equals( IsSelectableProperty.PropertyName ) )
            {
                // A length of 0 applies the opacity at once: selectable rows start dimmed at 0.5,
                // non-selectable rows return to full opacity.
                _cellContent.FadeTo( opacity: IsSelectable ? 0.5 : 1d, length: 0, easing: null );
                // Entering or leaving select mode always starts unselected with the bar hidden,
                // keeping the flag and the visuals in step.
                _isSelected = false;
                _selectorItem.FadeTo( opacity: 0, length: 0, easing: null );
            }
        }

        /// <summary>
        /// Builds a Grid whose first row stacks the content and the selector bar in an
        /// AbsoluteLayout and whose second row holds a one-unit divider.
        /// </summary>
        private void SetupUI()
        {
            _userImage = new Image
            {
                Source = ( ImageSource )"user_admin",
                HorizontalOptions = LayoutOptions.Start
            };

            _nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = UIConstants.Regular16TextStyle,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _roleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = UIConstants.Light12TextStyle
            };

            var _dotsMenuImage = new Image
            {
                Source = "dots_menu",
                Margin = new Thickness( horizontalSize: UIConstants.Padding16, verticalSize: 0 )
            };

            _thermostatCounterLabel = new Label
            {
                Style = UIConstants.Light12TextStyle
            };

            _thermostatCounterLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding8,
                Children =
                {
                    new Image
                    {
                        Source = "thermostat"
                    },
                    _thermostatCounterLabel
                }
            };

            var _stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding16,
                Children =
                {
                    _roleLabel,
                    _thermostatCounterLayout
                }
            };

            _dotsMenuImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.End,
                Content = _dotsMenuImage
            };

            // Runs MenuTapCommand with the bound User, skipped when the command is null or
            // CanExecute returns false.
            _dotsMenuImageLayout.GestureRecognizers.Add( new TapGestureRecognizer
            {
                Command = new Command( execute: () =>
                 {
                     if ( MenuTapCommand != null && MenuTapCommand.CanExecute( parameter: this.User ) )
                     {
                         MenuTapCommand.Execute( parameter: this.User );
                     }
                 } )
            } );

            this._selectorItem = new BoxView()
            {
                CornerRadius = new CornerRadius(topLeft: UIConstants.Padding5, topRight: 0, bottomLeft: UIConstants.Padding5, bottomRight: 0 ),
                BackgroundColor = Color.White,
                Margin = new Thickness( horizontalSize: 0, verticalSize: UIConstants.Padding4 ),
                WidthRequest = UIConstants.Padding6,
                Opacity = 0
            };

            // Absolute x and width with proportional height 1, so the bar spans the full height of
            // the AbsoluteLayout at a fixed inset from the left.
            AbsoluteLayout.SetLayoutBounds( bindable: this._selectorItem, bounds: new Rectangle( x: UIConstants.Padding5, y: 0, width: UIConstants.Padding5, height: 1) );
            AbsoluteLayout.SetLayoutFlags( bindable: this._selectorItem, flags: AbsoluteLayoutFlags.HeightProportional );

            this._cellContent = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness( left: UIConstants.Padding16, top: UIConstants.Padding8, // +1 pq a divisoria tem um elemento box view dentro de outro
                                         right: UIConstants.Padding16, bottom: UIConstants.Padding8 + 1 ),
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    this._userImage,
                    new StackLayout
                    {
                        Margin = new Thickness( horizontalSize: UIConstants.Padding16, verticalSize: 0 ),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                            this._nameLabel,
                            _stackLayout
                        }
                    },
                    this._dotsMenuImageLayout
                }
            };
            // Proportional bounds of 1 by 1 make the content fill the AbsoluteLayout; it is added
            // before the selector, so the bar draws on top of it.
            AbsoluteLayout.SetLayoutBounds( bindable: this._cellContent, bounds: new Rectangle( x: 0, y: 0, width: 1, height: 1) );
            AbsoluteLayout.SetLayoutFlags( bindable: this._cellContent, flags: AbsoluteLayoutFlags.All );

            // Divider: a one-unit line, white at 40 percent alpha, inset by Padding5 on both
            // sides.
            var _containerBase = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness( horizontalSize: UIConstants.Padding5, verticalSize: 0 ),
                Content = new BoxView
                {
                    BackgroundColor = Color.White.MultiplyAlpha( alpha: 0.4d ),
                    HeightRequest = 1
                }
            };

            // The Auto row takes the divider's height and the Star row gets the rest of
            // DefaultItemListCellHeight.
            var _wrapper = new Grid
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength( 1, GridUnitType.Star ) },
                    new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto ) }
                },
                Children =
                {
                    {
                        new AbsoluteLayout
                        {
                            Children =
                            {
                                this._cellContent,
                                this._selectorItem
                            }
                        },
                        0, 0
                    },
                    { _containerBase, 0, 1 }
                }
            };

            _wrapper.GestureRecognizers.Add( new TapGestureRecognizer
            {
                Command = new Command( execute: () =>
                {
                    // Outside select mode a tap only forwards to CellTapCommand.
                    if ( IsSelectable )
                    {
                        _isSelected = !_isSelected;

                        // Selected rows go to full opacity with the bar shown; deselected rows
                        // drop back to 0.5 with it hidden, both over 250 ms.
                        _cellContent.FadeTo( opacity: _isSelected ? 1d : 0.5, length: 250, easing: null );
                        _selectorItem.FadeTo( opacity: _isSelected ? 1 : 0, length: 250, easing: null );
                    }

                    // Runs after the selection toggle, on every tap whether or not the row is
                    // selectable.
                    if ( CellTapCommand != null && CellTapCommand.CanExecute( parameter: this.User ) )
                    {
                        CellTapCommand.Execute( parameter: this.User );
                    }
                } )
            } );

            View = _wrapper;
        }
    }
}
