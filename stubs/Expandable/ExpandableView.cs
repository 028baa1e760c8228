// Stands in for Xamarin.Forms.ExpandableView (namespace Expandable): a StackLayout that shows the view made from
// SecondaryViewTemplate while IsExpanded. The view is made on first expansion and kept.
using Xamarin.Forms;

namespace Expandable
{
    public class ExpandableView : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ExpandableView)b).ShowSecondaryView((bool)n));

        View _secondaryView;

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public DataTemplate SecondaryViewTemplate { get; set; }
        public double SecondaryViewHeightRequest { get; set; } = -1;
        /// <summary>
        /// ExpandAnimationEasing is never read in this stub, so the secondary view appears and
        /// disappears at once; the real view animates its height with this easing.
        /// </summary>
        public Easing ExpandAnimationEasing { get; set; }

        void ShowSecondaryView(bool show)
        {
            if (show && _secondaryView == null && SecondaryViewTemplate != null)
            {
                _secondaryView = (View)SecondaryViewTemplate.CreateContent();
                if (SecondaryViewHeightRequest >= 0)
                    _secondaryView.HeightRequest = SecondaryViewHeightRequest;
            }
            if (_secondaryView == null)
                return;
            if (show && !Children.Contains(_secondaryView))
                Children.Add(_secondaryView);
            else if (!show)
                Children.Remove(_secondaryView);
        }
    }
}
