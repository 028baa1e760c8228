/*
 * Shows a row with a looping loading animation beside a label that starts with a localized
 * search-in-progress message. The constructor builds the layout once through SetupUI and keeps a
 * reference to the label. Later values of the bindable Text property are copied into that label by
 * OnPropertyChanged.
 */
using System;

namespace JalnoVel.CustomViews
{
    public class LoaderCellView: Evdelia.Renderers.ExtendedContentView
    {
        private Xamarin.Forms.Label _loaderLabel;
        /// <summary>
        /// The default is null and the binding is one-way, so the label keeps its localized default
        /// message until Text is actually given a value.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty TextProperty =
            Xamarin.Forms.BindableProperty.Create(nameof(Text), typeof(string), typeof(LoaderCellView), null, Xamarin.Forms.BindingMode.OneWay);

        public string Text {
            get {
                return (string)GetValue(TextProperty);
            }
            set {
                SetValue(TextProperty, value);
            }
        }

        public LoaderCellView()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // This override receives every property change of the view, including CornerRadius and
            // the others set in SetupUI before _loaderLabel exists, so the name check keeps those
            // from reaching the label.
            if (propertyName != null && propertyName.Equals(TextProperty.PropertyName))
            {
                _loaderLabel.Text = Text;
            }
        }

        private void SetupUI()
        {
            CornerRadius = JalnoVel.Pages.UIConstants.DefaultCornerRadius;
            BackgroundColor = JalnoVel.Pages.UIConstants.ModalListViewItemBackgroundColor;
            HeightRequest = JalnoVel.Pages.UIConstants.DefaultSegmenteControlHeight;

            // Loop and AutoPlay keep the animation running with no explicit start call, and the 50
            // by 50 request fixes its size within the row.
            var loader = new Lottie.Forms.AnimationView
            {
                Animation = JalnoVel.Pages.UIConstants.LoaderIndefiniteAnimation,
                Loop = true,
                AutoPlay = true,
                Margin = new Xamarin.Forms.Thickness(JalnoVel.Pages.UIConstants.Padding16, 0, 0, 0),
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                WidthRequest = 50
            };
            var loaderContainer = new Xamarin.Forms.Grid
            {
                Children = { loader }
            };

            _loaderLabel = new Xamarin.Forms.Label
            {
                Style = JalnoVel.Pages.UIConstants.Italic14TextStyle,
                Text = JalnoVel.Resources.AppLocalizations.generic_search_in_progress,
                HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center
            };

            // The animation comes first and the label after it, separated by the same Padding16
            // value used as the animation's left margin.
            var loaderStackLayout = new Xamarin.Forms.StackLayout()
            {
                Orientation = Xamarin.Forms.StackOrientation.Horizontal,
                Spacing = JalnoVel.Pages.UIConstants.Padding16,
                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                Children = { loaderContainer, _loaderLabel }
            };

            Content = loaderStackLayout;
        }
    }
}
