/*
 * Renders a row of tappable options inside a bordered, rounded view, with each option shown as a
 * label or a tinted image. Setting Children, ChildrenAreImage, IsDarkStyle or IsSwitchStyle
 * rebuilds the whole row through UpdateChildren. Setting SelectedIndexSegment also rebuilds the
 * row, except on Android, where only the existing cells are recoloured. A tap stores the option's
 * index and then passes that index to SelectedCommand. _primaryColor and _accentColor are shared
 * by every path, so the last style property set decides which colours are used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.Pages;
using JalnoVel.Libraries;
using JalnoVel.Libraries.Renderers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class SegmentedControl : ExtendedContentView
    {
        /// <summary>
        /// Each string is either a label's text or an image source, depending on ChildrenAreImage.
        /// It must not be null, because UpdateChildren reads Count directly.
        /// </summary>
        public IList<String> Children
        {
            get { return (IList<string>)GetValue(ChildrenProperty); }
            set
            {
                SetValue(ChildrenProperty, value);
            }
        }

        /// <summary>
        /// This is a position in Children, not in the grid. With three options the grid holds
        /// dividers too, so UpdateChildrenAfterSelection doubles this value.
        /// </summary>
        public int SelectedIndexSegment
        {
            get { return (int)GetValue(SelectedIndexSegmentProperty); }
            set { SetValue(SelectedIndexSegmentProperty, value); }
        }

        public bool IsDarkStyle
        {
            get { return (bool)GetValue(IsDarkStyleProperty); }
            set { SetValue(IsDarkStyleProperty, value); }
        }

        public bool IsSwitchStyle
        {
            get { return (bool)GetValue(IsSwitchStyleProperty); }
            set { SetValue(IsSwitchStyleProperty, value); }
        }

        public bool ChildrenAreImage
        {
            get { return (bool)GetValue(ChildrenAreImageProperty); }
            set { SetValue(ChildrenAreImageProperty, value); }
        }

        /// <summary>
        /// Runs after a tap, with the newly chosen index as its parameter, and only if CanExecute
        /// returns true for that index.
        /// </summary>
        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        private Grid _buttonsLayout;
        /// <summary>
        /// The accent colour fills the selected cell and the border, and at half alpha it tints
        /// unselected content. The primary colour fills the control and the unselected cells, and
        /// it tints the selected content.
        /// </summary>
        private Color _accentColor = Color.White;
        private Color _primaryColor = UIConstants.DarkTealColor;
        /// <summary>
        /// These styles drop to the 14-point variants once a three-option list is built, and
        /// return to the 16-point variants for any other count.
        /// </summary>
        private Style _selectedFontStyle = UIConstants.SemiBold16TextStyle;
        private Style _unselectedFontStyle = UIConstants.Regular16TextStyle;

        public SegmentedControl()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null)
        {
	        if (propertyName.Equals(ChildrenProperty.PropertyName))
	        {
		        UpdateChildren(Children);
	        }

	        if (propertyName.Equals(ChildrenAreImageProperty.PropertyName))
	        {
		        UpdateChildren(Children);
	        }

	        if (propertyName.Equals(SelectedIndexSegmentProperty.PropertyName))
	        {
		        // On Android the cells already built are recoloured in place; on other platforms
		        // the row is rebuilt from Children.
		        if (Device.RuntimePlatform.Equals("Android"))
		        {
			        UpdateChildrenAfterSelection();
		        }
		        else
		        {
			        UpdateChildren(Children);
		        }
	        }

	        if (propertyName.Equals(IsDarkStyleProperty.PropertyName))
	        {
		        // Dark style swaps the pair, giving white cells with a teal selected cell. This
		        // overwrites the transparent primary colour that switch style sets, so whichever
		        // of the two is set last decides the colours.
		        _primaryColor = IsDarkStyle ? Color.White : UIConstants.DarkTealColor;
		        _accentColor = IsDarkStyle ? UIConstants.DarkTealColor : Color.White;
		        UpdateChildren(Children);
	        }

	        // Turning switch style off changes nothing; the size, radius and colours it set stay
	        // as they are.
	        if (propertyName.Equals(IsSwitchStyleProperty.PropertyName) && IsSwitchStyle)
	        {
		        HeightRequest = UIConstants.DefaultSwitchHeight;
		        WidthRequest = UIConstants.DefaultSwitchWidth;
		        CornerRadius = Device.RuntimePlatform.Equals("iOS")
			        ? UIConstants.DefaultSwitchHeight / 2
			        : UIConstants.DefaultSwitchHeight * 4;
		        // A transparent primary colour lets the view's own background show through. The
		        // colour selection below then falls back to dark teal for the selected content, so
		        // that content is not drawn invisible.
		        _primaryColor = Color.Transparent;
		        UpdateChildren(Children);
	        }
        }
    }

/// <summary>
/// The grid must exist before UpdateChildren runs, because UpdateChildren clears and fills
/// _buttonsLayout. This first call uses the default Children list.
/// </summary>
private void SetupUI()
        {
            HeightRequest = UIConstants.DefaultSegmenteControlHeight;
            CornerRadius = UIConstants.DefaultCornerRadius;
            BorderWidth = 2;
            IsClippedToBounds = true;

            _buttonsLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };

            UpdateChildren(Children);

            Content = _buttonsLayout;
        }

        private void UpdateChildrenAfterSelection()
        {
            var selectedIndex = SelectedIndexSegment;

            // Three options produce six grid children, because each option is followed by a
            // divider. Options therefore sit at even positions: for example, index 1 maps to grid
            // child 2.
            if (_buttonsLayout.Children.Count == 6)
            {
                selectedIndex = SelectedIndexSegment * 2;
            }
            
            foreach (var view in _buttonsLayout.Children)
            {
                if (view is ExtendedContentView container)
                {
                    // The selected cell gets the accent background and every other cell, dividers
                    // included, gets the primary one.
                    container.BackgroundColor = selectedIndex == _buttonsLayout.Children.IndexOf(view) ? _accentColor : _primaryColor;
                    
                    // The cast has to match the kind of content that UpdateChildren built, so
                    // ChildrenAreImage must not have changed since the last rebuild.
                    if (ChildrenAreImage)
                    {
                        ((TintedImage)container.Content).TintColor = selectedIndex == _buttonsLayout.Children.IndexOf(view) ? _primaryColor.Equals(Color.Transparent) ? UIConstants.DarkTealColor : _primaryColor : _accentColor.MultiplyAlpha(0.5);
                    }
                    else
                    {
                        ((Label)container.Content).Style = selectedIndex == _buttonsLayout.Children.IndexOf(view) ? _selectedFontStyle : _unselectedFontStyle;
                        ((Label)container.Content).TextColor = selectedIndex == _buttonsLayout.Children.IndexOf(view) ? _primaryColor.Equals(Color.Transparent) ? UIConstants.DarkTealColor : _primaryColor : _accentColor.MultiplyAlpha(0.5);
                    }
                }
            }
        }
        
        /// <summary>
        /// Throws away every cell and column and rebuilds them, so the views created on earlier
        /// passes are never reused.
        /// </summary>
        private void UpdateChildren(IList<String> children)
        {
            BorderColor = _accentColor;
            BackgroundColor = _primaryColor;

            _buttonsLayout.Children.Clear();
            _buttonsLayout.ColumnDefinitions.Clear();

            // Three options get the smaller fonts plus divider columns. Any other count gets only
            // star-width option columns.
            if (children.Count == 3)
            {
                _selectedFontStyle = UIConstants.SemiBold14TextStyle;
                _unselectedFontStyle = UIConstants.Regular14TextStyle;
            }
            else
            {
                _selectedFontStyle = UIConstants.SemiBold16TextStyle;
                _unselectedFontStyle = UIConstants.Regular16TextStyle;
            }
            
            // Positions are counted while walking the list, so each copy of a duplicate string
            // keeps its own index.
            var nextIndex = 0;
            foreach (var stringOption in children)
            {
                var optionIndex = nextIndex++;
                _buttonsLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                View childView;
                if (ChildrenAreImage)
                {
                    childView = new TintedImage
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        Source = stringOption,
                        TintColor = SelectedIndexSegment == optionIndex ? _primaryColor.Equals(Color.Transparent) ? UIConstants.DarkTealColor : _primaryColor : _accentColor.MultiplyAlpha(0.5),
                        InputTransparent = true
                    };
                }
                else
                {
                    childView = new Label
                    {
                        Style = SelectedIndexSegment == optionIndex ? _selectedFontStyle : _unselectedFontStyle,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = stringOption,
                        Margin = new Thickness(UIConstants.Padding4, 0),
                        TextColor = SelectedIndexSegment == optionIndex ? _primaryColor.Equals(Color.Transparent) ? UIConstants.DarkTealColor : _primaryColor : _accentColor.MultiplyAlpha(0.5),
                        MaxLines = 2
                    };
                }

                // The container's background marks the selection. The image is InputTransparent so
                // that taps reach this container's command.
                var container = new ExtendedContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    BackgroundColor = SelectedIndexSegment == optionIndex ? _accentColor : _primaryColor,
                    Content = childView,
                    Command = new TKCommand(() =>
                    {
                        // This assignment raises OnPropertyChanged, which refreshes the row before
                        // the command runs. If the same index is tapped again, the value does not
                        // change, but the command still runs.
                        SelectedIndexSegment = optionIndex;

                        if (SelectedCommand != null && SelectedCommand.CanExecute(SelectedIndexSegment))
                        {
                            SelectedCommand.Execute(SelectedIndexSegment);
                        }
                    }),
                };
                
                // ColumnDefinitions.Count - 1 is the star column added just above for this option.
                _buttonsLayout.Children.Add(container, _buttonsLayout.ColumnDefinitions.Count - 1, 0);

                if (children.Count == 3)
                {
                    // A fixed column as wide as BorderWidth (2) is appended after each of the
                    // three options. This gives six columns: option, divider, option, divider,
                    // option, divider.
                    _buttonsLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(BorderWidth) });

                    // Dividers are always white and are not recoloured by dark or switch style.
                    var vertDivider = new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        WidthRequest = BorderWidth,
                        BackgroundColor = Color.White
                    };
                    
                    _buttonsLayout.Children.Add(vertDivider, _buttonsLayout.ColumnDefinitions.Count - 1, 0);
                }
            }
        }

        public static BindableProperty ChildrenProperty =
            BindableProperty.Create("Children",
                typeof(IList<string>),
                typeof(ActionBar), new List<string>(),
                BindingMode.TwoWay);
        
        /// <summary>
        /// Starts at 0, so the first option is highlighted until a binding or a tap changes it.
        /// </summary>
        public static readonly BindableProperty SelectedIndexSegmentProperty =
            BindableProperty.Create("SelectedIndexSegment",
                typeof(int),
                typeof(SegmentedControl),
                0,
                BindingMode.TwoWay);
        
        private static readonly BindableProperty IsDarkStyleProperty =
            BindableProperty.Create("IsDarkStyle",
                typeof(bool),
                typeof(SegmentedControl),
                false,
                BindingMode.TwoWay);
        
        private static readonly BindableProperty IsSwitchStyleProperty =
            BindableProperty.Create("IsSwitchStyle",
                typeof(bool),
                typeof(SegmentedControl),
                false,
                BindingMode.TwoWay);
        
        private static readonly BindableProperty ChildrenAreImageProperty =
            BindableProperty.Create("ChildrenAreImage",
                typeof(bool),
                typeof(SegmentedControl),
                false,
                BindingMode.TwoWay);
        
        public static readonly BindableProperty SelectedCommandProperty =
            BindableProperty.Create("SelectedCommand",
                typeof(ICommand),
                typeof(SegmentedControl),
                null,
                BindingMode.TwoWay);
    }
}
