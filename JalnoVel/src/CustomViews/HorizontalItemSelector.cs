/*
 * Builds a fixed-height rounded bar with a left arrow, a centred label carousel and a right arrow,
 * letting the user step through ItemSource. The arrows call ShowItem, which wraps the index and
 * sets SelectedItem. The property-change handler then looks up that item's index and writes it
 * into ItemLabelCarouselPosition, which the carousel's Position is bound to. Replacing ItemSource
 * selects its first item and turns carousel animation off until the first position has been
 * applied and a delay has passed. Swiping is disabled, so the arrows are the only way to move.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using JalnoVel.Libraries;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class HorizontalItemSelector : ContentView
    {
        /// <summary>
        /// Changing this resets the selection to the first item of the new list; see
        /// OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty =
            BindableProperty.Create(nameof(ItemSource), typeof(IEnumerable), typeof(HorizontalItemSelector), null, BindingMode.TwoWay);

        /// <summary>
        /// Two-way, so a page bound to this receives the item chosen with the arrows. Setting it
        /// from outside also moves the carousel, provided the item is found in ItemSource.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalItemSelector), null, BindingMode.TwoWay);

        /// <summary>
        /// Private bridge between SelectedItem and the carousel's Position binding; it holds the
        /// index of the shown item.
        /// </summary>
        private static readonly BindableProperty ItemLabelCarouselPositionProperty =
            BindableProperty.Create(nameof(ItemLabelCarouselPosition), typeof(int), typeof(HorizontalItemSelector), 0, BindingMode.TwoWay);

        /// <summary>
        /// Created once in SetupUI; OnPropertyChanged toggles its AnimateTransition and the arrow
        /// commands read its Position.
        /// </summary>
        private CarouselViewControl _itemLabelCarousel;

        public IEnumerable ItemSource
        {
            get => (IEnumerable) GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int ItemLabelCarouselPosition
        {
            get => (int) GetValue(ItemLabelCarouselPositionProperty);
            set => SetValue(ItemLabelCarouselPositionProperty, value);
        }

        public HorizontalItemSelector()
        {
            SetupUI();
        }

        /// <summary>
        /// async void because it overrides a void method, so the delay awaited below runs after the
        /// position update and callers never wait for it.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new list always takes its first item as the selection; when ItemSource is null or
            // its first item is null, SelectedItem keeps its old value.
            if (propertyName != null && propertyName.Equals(ItemSourceProperty.PropertyName))
            {
                // L'animazione nel CarouselView va disabilitata in attesa che l'ISource sia stato caricato
                _itemLabelCarousel.AnimateTransition = false;

                if (ItemSource != null && ItemSource.GetItem(0) != null && !Equals(SelectedItem, ItemSource.GetItem(0)))
                {
                    SelectedItem = ItemSource.GetItem(0);
                }
                else
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(UIConstants.LongAnimationTime));
                    _itemLabelCarousel.AnimateTransition = true;
                }
            }

            if (propertyName != null && propertyName.Equals(SelectedItemProperty.PropertyName))
            {
                // Every change of SelectedItem ends here, whether it comes from ShowItem, from the
                // ItemSource branch above or from a binding; the item is mapped back to its index
                // in ItemSource.
                int newPosition = ItemSource?.GetList().IndexOf(SelectedItem) ?? -1;

                // An item not found in ItemSource leaves the carousel where it was, and animation
                // stays as it is.
                if (newPosition >= 0)
                {
                    ItemLabelCarouselPosition = newPosition;

                    // Il ritardo serve per evitare che il CarouselView esegua l'animazione iniziale
                    await Task.Delay(TimeSpan.FromMilliseconds(UIConstants.LongAnimationTime));
                    _itemLabelCarousel.AnimateTransition = true;
                }
            }
        }

        private void SetupUI()
        {
            // The left arrow uses the same image as the right one, turned half a turn;
            // InputTransparent lets taps reach the surrounding ExtendedContentView, whose Command
            // handles them.
            TintedImage prevImage = new TintedImage
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TintColor = UIConstants.DarkTealColor,
                Source = "arrow",
                Rotation = 180,
                InputTransparent = true
            };

            ExtendedContentView prevContentView = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.HorizontalItemSelectorHeight,
                Command = new TKCommand(() =>
                {
                    // Stepping back from position 0 passes -1, which ShowItem turns into the last
                    // index.
                    ShowItem(_itemLabelCarousel.Position - 1);
                }),
                Content = prevImage
            };

            TintedImage nextImage = new TintedImage
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TintColor = UIConstants.DarkTealColor,
                Source = "arrow",
                InputTransparent = true
            };

            ExtendedContentView nextContentView = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.HorizontalItemSelectorHeight,
                Command = new TKCommand(() =>
                {
                    // Stepping forward from the last position passes the item count, which
                    // ShowItem turns into 0.
                    ShowItem(_itemLabelCarousel.Position + 1);
                }),
                Content = nextImage
            };

            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                Label label = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = UIConstants.SemiBold18DarkTealTextStyle,
                    TextColor = Color.White,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // Each item is shown by its Name property, so items in ItemSource need one; text
                // is cut to one line with a trailing ellipsis.
                label.SetBinding(Label.TextProperty, new Binding("Name"));
                return label;
            });

            _itemLabelCarousel = new CarouselViewControl
            {
                IsSwipeEnabled = false,
                ItemTemplate = dataTemplate
            };

            // Both bindings use this control as source, so the carousel follows ItemSource and
            // ItemLabelCarouselPosition without any BindingContext being set.
            _itemLabelCarousel.SetBinding(CarouselViewControl.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
            _itemLabelCarousel.SetBinding(CarouselViewControl.PositionProperty, new Binding(nameof(ItemLabelCarouselPosition), source: this));

            ContentView itemLabelContentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = UIConstants.DarkTealColor,
                Content = _itemLabelCarousel
            };

            Grid controlGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            // The arrow columns are as wide as the control is tall, giving square tap areas; the
            // label column takes the remaining width.
            controlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = UIConstants.HorizontalItemSelectorHeight });
            controlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            controlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = UIConstants.HorizontalItemSelectorHeight });
            controlGrid.Children.Add(prevContentView, 0, 0);
            controlGrid.Children.Add(itemLabelContentView, 1, 0);
            controlGrid.Children.Add(nextContentView, 2, 0);

            // Proportional bounds of 0, 0, 1, 1 make the grid, and later the border overlay, fill
            // the whole AbsoluteLayout.
            AbsoluteLayout.SetLayoutBounds(controlGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(controlGrid, AbsoluteLayoutFlags.All);

            // Drawn over the grid as a border only; InputTransparent keeps it from taking the
            // arrow taps. On iOS the radius is half the height, which rounds the ends into
            // semicircles; other platforms get four times the height.
            ExtendedContentView backgroundContentView = new ExtendedContentView
            {
                CornerRadius = Device.RuntimePlatform.Equals("iOS") ? UIConstants.HorizontalItemSelectorHeight / 2 : UIConstants.HorizontalItemSelectorHeight * 4,
                BorderColor = UIConstants.DarkTealColor,
                BorderWidth = 1,
                BackgroundColor = Color.Transparent,
                InputTransparent = true
            };

            AbsoluteLayout.SetLayoutBounds(backgroundContentView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(backgroundContentView, AbsoluteLayoutFlags.All);

            AbsoluteLayout absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.HorizontalItemSelectorHeight
            };

            absoluteLayout.Children.Add(controlGrid);
            absoluteLayout.Children.Add(backgroundContentView);

            Content = absoluteLayout;
        }

        /// <summary>
        /// Maps an out-of-range step onto the other end of the list and selects that item: with 3
        /// items, -1 becomes 2 and 3 becomes 0. The selection then flows through OnPropertyChanged
        /// to the carousel.
        /// </summary>
        private void ShowItem(int showItemIndex)
        {
            int index;

            if (showItemIndex < 0)
            {
                index = ItemSource.GetCount() - 1;
            }
            else if (showItemIndex == ItemSource.GetCount())
            {
                index = 0;
            }
            else
            {
                index = showItemIndex;
            }

            SelectedItem = ItemSource.GetItem(index);
        }
    }
}
