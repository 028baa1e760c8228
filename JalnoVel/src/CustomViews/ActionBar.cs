/*
 * Builds a rounded, fixed-height bar that shows a list of views in a row with thin vertical
 * separators between them, an activity indicator and an optional image near the right edge.
 * Bindable properties carry the state, and OnPropertyChanged turns each change into an update of
 * the inner views. Any change to Children, to the default collection's contents or to the modal
 * style rebuilds the row through UpdateChildren. SetupUI must create the inner views before any
 * property change reaches OnPropertyChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// Represents an ActionBar whose children are laid out horizontally in a StackLayout, separated by thin lines,
    /// inside an AbsoluteLayout that also holds a loader and an optional image on the right.
    /// </summary>
    public class ActionBar : ExtendedContentView
    {
        private StackLayout _buttonsLayout;
        private ActivityIndicator _loader;
        private Image _rightImage;
        private Color _separatorColor;
    

        public static BindableProperty ChildrenProperty = BindableProperty.Create(
            propertyName: nameof(Children),
            returnType: typeof(IList<View>),
            defaultValueCreator: bindable =>
            {
                // The creator runs once per ActionBar, so each instance gets its own collection,
                // and adding to or removing from it rebuilds the row at once.
                var list = new ObservableCollection<View>();
                // Only this default collection carries the handler. A list assigned through the
                // Children setter is rebuilt once, on assignment, in OnPropertyChanged.
                list.CollectionChanged += (s, e) =>
                {
                    var bar = (ActionBar) bindable;
                    // Passing the current _separatorColor keeps the modal or normal colours when
                    // items are added later.
                    bar.UpdateChildren(bar.Children, bar._separatorColor);
                };
                return list;
            },
            declaringType: typeof(ActionBar),
            defaultBindingMode: BindingMode.OneWay
        );

        public IList<View> Children
        {
            get => (IList<View>) GetValue(ChildrenProperty);
            set
            {
                SetValue(ChildrenProperty, value);
            }
        }
        
        public static BindableProperty LoaderIsRunningProperty = BindableProperty.Create(
            propertyName: nameof(LoaderIsRunning),
            returnType: typeof(bool),
            defaultValue: false,
            declaringType: typeof(ActionBar),
            defaultBindingMode: BindingMode.OneWay
        );
        
        public bool LoaderIsRunning
        {
            get => (bool) GetValue(LoaderIsRunningProperty);
            set
            {
                //Changes the _loader value
                SetValue(LoaderIsRunningProperty, value);
            }
        }
        
        /// <summary>
        /// The registered name is RightImage, not RightImageSource, and OnPropertyChanged compares
        /// against that name.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create(
            propertyName: nameof(RightImage),
            returnType: typeof(ImageSource),
            declaringType: typeof(ActionBar),
            defaultBindingMode: BindingMode.OneWay
        );
        
        public ImageSource RightImage
        {
            get => (ImageSource)GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }
        
        public static BindableProperty IsModalStyleProperty = BindableProperty.Create(
            propertyName: nameof(IsModalStyle),
            returnType: typeof(bool),
            defaultValue: false,
            declaringType: typeof(ActionBar),
            defaultBindingMode: BindingMode.OneWay
        );
        
        public bool IsModalStyle
        {
            get => (bool) GetValue(IsModalStyleProperty);
            set
            {
                SetValue(IsModalStyleProperty, value);
            }
        }

        public ActionBar()
        {
            // Set before SetupUI because SetupUI builds the first row with this colour. It matches
            // the non-modal colour that OnPropertyChanged uses.
            this._separatorColor = Color.White.MultiplyAlpha(0.5);
            this.SetupUI();
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != null && propertyName.Equals(ChildrenProperty.PropertyName))
            {
                this.UpdateChildren(this.Children, _separatorColor);
            }
            if (propertyName != null && propertyName.Equals(LoaderIsRunningProperty.PropertyName))
            {
                // The bindable value is only stored; this line is what actually starts or stops
                // the indicator.
                this._loader.IsRunning = this.LoaderIsRunning;
            }

            if (propertyName != null && propertyName.Equals(IsModalStyleProperty.PropertyName))
            {
                if (this.IsModalStyle)
                {
                    this.BackgroundColor = Color.White;
                    // A white background needs dark separators and a teal background needs light
                    // ones. The rebuild below recreates the separators so existing ones take the
                    // new colour.
                    this._separatorColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5);
                }
                else
                {
                    this.BackgroundColor = UIConstants.DarkTealColor;
                    this._separatorColor = Color.White.MultiplyAlpha(0.5);
                }
                this.UpdateChildren(this.Children, _separatorColor);
            }

            if (propertyName != null && propertyName.Equals(RightImageSourceProperty.PropertyName))
            {
                if (RightImage != null)
                {
                    _rightImage.IsVisible = true;
                    _rightImage.Source = RightImage;
                    // Padding of 40 on both sides keeps the buttons from running under the image,
                    // which sits at 95% of the width.
                    _buttonsLayout.Padding = new Thickness(40, 0);
                }
                else
                {
                    _rightImage.IsVisible = false;
                    _buttonsLayout.Padding = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Sets up this layout: creates and adds childs
        /// </summary>
        private void SetupUI()
        {
            this.CornerRadius = UIConstants.DefaultCornerRadius;
            this.BackgroundColor = UIConstants.DarkTealColor;
            this.HeightRequest = UIConstants.ActionBarHeight;

            /*Buttons layout*/
            this._buttonsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(this._buttonsLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(this._buttonsLayout, AbsoluteLayoutFlags.All);
            // _buttonsLayout already exists here. Reading Children invokes the default creator, so
            // the row starts empty.
            this.UpdateChildren(this.Children, _separatorColor);

            this._loader = new ActivityIndicator()
            {
                Color = Color.White,
                InputTransparent = true
            };
            // The position is proportional: 90% across and centred vertically. The width is a
            // fixed 40 units and the height is half the bar's height.
            AbsoluteLayout.SetLayoutBounds(this._loader, new Rectangle(0.9, 0.5, 40, 0.5));
            // These flags make the width in the bounds above an absolute size, while the position
            // and height stay proportional.
            AbsoluteLayout.SetLayoutFlags(this._loader, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.HeightProportional);
            
            this._rightImage = new Image()
            {
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutBounds(this._rightImage, new Rectangle(0.95, 0.5, 
                AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(this._rightImage, AbsoluteLayoutFlags.PositionProportional);

            /*Absolute layout*/
            var layout = new AbsoluteLayout();
                layout.Children.Add(this._buttonsLayout);
                // Children added later are drawn on top. InputTransparent on the loader lets taps
                // fall through it to the buttons underneath.
                layout.Children.Add(this._loader);
                layout.Children.Add(this._rightImage);

            this.Content = layout;
        }

        private void UpdateChildren(IList<View> children, Color separatorColor)
        {
            // Clearing first means a null or empty list leaves an empty row.
            this._buttonsLayout.Children.Clear();
            if (children != null && children.Count > 0)
            {
                // Separators go into a copy, never into the bound collection. Inserting into the
                // default collection would fire CollectionChanged, and that handler calls this
                // method again.
                children = new List<View>(children);
                //First the separators for every child
                for (var i = children.Count-1; i > 0; i--)
                {
                    // Walking backwards inserts a separator before every item except the first, so
                    // earlier indices stay valid. For [A,B,C], i=2 gives [A,B,|,C] and i=1 gives
                    // [A,|,B,|,C], which is n−1 separators for n items. Each separator is 1 unit
                    // wide and 80% of the bar's height.
                    children.Insert(i, new BoxView
                    {
                        Color = separatorColor,
                        WidthRequest = 1,
                        HeightRequest = UIConstants.ActionBarHeight * 0.8,
                        VerticalOptions = LayoutOptions.Center
                    });
                }
            
                foreach (var child in children)
                {  
                    _buttonsLayout.Children.Add(child);
                }
            }
        }
    }
}
