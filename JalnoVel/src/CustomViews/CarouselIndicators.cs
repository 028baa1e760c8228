/*
 * A row of dots, one per item of ItemsSource, with the dot at Position drawn solid. Tapping a dot
 * sets Position. The dots are rebuilt when ItemsSource changes, including when an observable
 * collection adds or removes items.
 */
using System.Collections;
using System.Collections.Specialized;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class CarouselIndicators : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselIndicators), null);

        /// <summary>
        /// Two-way, so tapping a dot, which assigns Position, flows back to whatever Position is
        /// bound to.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselIndicators), 0, BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        private readonly StackLayout _dotsLayout;
        /// <summary>
        /// The collection whose CollectionChanged is subscribed. It is kept so the handler can be
        /// detached when ItemsSource is replaced; otherwise an old collection would keep rebuilding
        /// the dots.
        /// </summary>
        private INotifyCollectionChanged _observedCollection;
        private static readonly int DotSize = 8;

        public CarouselIndicators()
        {
            _dotsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = UIConstants.Padding8
            };
            Content = _dotsLayout;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                // Detach from the previous collection before attaching to the new one. A source
                // that is not an INotifyCollectionChanged leaves nothing subscribed, and its dots
                // are built only once.
                if (_observedCollection != null)
                    _observedCollection.CollectionChanged -= OnCollectionChanged;
                _observedCollection = ItemsSource as INotifyCollectionChanged;
                if (_observedCollection != null)
                    _observedCollection.CollectionChanged += OnCollectionChanged;

                CreateDots();
            }
            else if (propertyName == PositionProperty.PropertyName)
            {
                UpdateDots();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // CollectionChanged is raised on whichever thread changed the collection, so the
            // rebuild is posted to the main thread, where the layout's children are changed.
            Device.BeginInvokeOnMainThread(CreateDots);
        }

        private void CreateDots()
        {
            _dotsLayout.Children.Clear();
            // A null ItemsSource leaves the row empty after clearing.
            if (ItemsSource == null) return;

            var index = 0;
            foreach (var unused in ItemsSource)
            {
                // Only the number of items matters. Each dot's command captures its own copy of
                // the index, so the third dot sets Position to 2; capturing index itself would
                // give every dot the final count.
                var position = index++;
                // The corner radius is the full dot size, 8, on Android and half of it, 4,
                // elsewhere.
                _dotsLayout.Children.Add(new ExtendedContentView
                {
                    HeightRequest = DotSize,
                    WidthRequest = DotSize,
                    CornerRadius = Device.RuntimePlatform.Equals("Android") ? DotSize : DotSize / 2,
                    BorderColor = Color.White,
                    BorderWidth = 1,
                    Command = new TKCommand(() => Position = position)
                });
            }

            UpdateDots();
        }

        private void UpdateDots()
        {
            // A Position outside 0 to count minus one leaves every dot transparent, for example
            // Position 5 with three items.
            for (var i = 0; i < _dotsLayout.Children.Count; i++)
            {
                _dotsLayout.Children[i].BackgroundColor = i == Position ? Color.White : Color.Transparent;
            }
        }
    }
}
