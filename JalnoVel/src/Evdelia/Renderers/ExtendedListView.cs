/*
 * A list view that the platform renderer draws with rounded corners and whose scrolling can be
 * switched off (ScrollingEnabled), so it can sit inside a scroll view at its full height.
 */
using Xamarin.Forms;

namespace Evdelia.Renderers
{
    public class ExtendedListView : ListView
    {
        public static readonly BindableProperty ScrollingEnabledProperty =
            BindableProperty.Create(nameof(ScrollingEnabled), typeof(bool), typeof(ExtendedListView), true);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ExtendedListView), 0d);

        public bool ScrollingEnabled
        {
            get => (bool)GetValue(ScrollingEnabledProperty);
            set => SetValue(ScrollingEnabledProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public ExtendedListView() : base()
        {
        }

        public ExtendedListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
