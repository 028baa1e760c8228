// Stands in for CarouselView.FormsPlugin: a carousel that shows its current item's view (the others stay, hidden).
// The item's view comes from ItemTemplate (bound to the item), from a DataTemplate item, or is the item itself when it is a View;
// views are kept per item, so moving back shows the same view again. Position is two-way.
// As the plugin's pager, it makes the current item's view when it lays its pages out, after the main-thread work at hand
// (so a page can still add bindings to the template after setting ItemsSource); a move to another position reports its
// progress in Scrolled, below 100 when it starts and 100 once the new page is in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal }

    public class ScrolledEventArgs : EventArgs
    {
        // How far the move to the new page has gone, in percent.
        public double NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(o as IEnumerable, n as IEnumerable));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(null, null));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnPositionChanged());
        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselViewControl), true);

        readonly Dictionary<object, View> _views = new Dictionary<object, View>();
        readonly Grid _pages = new Grid();

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public int InterPageSpacing { get; set; }
        public CarouselViewOrientation Orientation { get; set; }
        public bool AnimateTransition { get; set; } = true;

        public event EventHandler<ScrolledEventArgs> Scrolled;

        void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            _views.Clear();
            _pages.Children.Clear();
            Device.BeginInvokeOnMainThread(ShowCurrent);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Device.BeginInvokeOnMainThread(ShowCurrent);

        void OnPositionChanged()
        {
            Scrolled?.Invoke(this, new ScrolledEventArgs { NewValue = 0 });
            Device.BeginInvokeOnMainThread(() =>
            {
                ShowCurrent();
                Scrolled?.Invoke(this, new ScrolledEventArgs { NewValue = 100 });
            });
        }

        void ShowCurrent()
        {
            var items = ItemsSource?.Cast<object>().ToList();
            Content = _pages;
            View view = null;
            if (items != null && Position >= 0 && Position < items.Count && items[Position] != null && !_views.TryGetValue(items[Position], out view))
            {
                _views[items[Position]] = view = CreateView(items[Position]);
                if (view != null)
                    _pages.Children.Add(view);
            }
            // the views stay children (as the pager keeps its pages), so they keep the inherited binding context
            foreach (var page in _pages.Children)
                page.IsVisible = page == view;
        }

        View CreateView(object item)
        {
            if (item is View itemView)
                return itemView;
            if (ItemTemplate == null)
                return (item as DataTemplate)?.CreateContent() as View;
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            return view;
        }
    }
}

namespace CarouselView.FormsPlugin.Droid
{
    public static class CarouselViewRenderer
    {
        public static void Init() { }
    }
}
