/*
 * A row for one place prediction of the location search: a map marker and the prediction's
 * description over a thin separator. A tap passes the prediction to CellTapCommand.
 */
using System.Windows.Input;
using GoogleApi.Entities.Places.Common;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    /// <summary>
    /// A list cell whose whole view is built once in the constructor. Afterwards only the
    /// description text and the wrapper's background change, so the cell can be reused for any
    /// prediction.
    /// </summary>
    public class PlaceCell : ViewCell
    {
        /// <summary>
        /// Defaults to null. With no command bound, a tap does nothing, because the tap handler
        /// checks for null first.
        /// </summary>
        public static readonly BindableProperty CellTapCommandProperty =
            BindableProperty.Create(nameof(CellTapCommand), typeof(ICommand), typeof(PlaceCell), null);

        /// <summary>
        /// The value is copied onto the wrapper grid, and only when this property raises a change.
        /// The grid is what actually paints the row.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(PlaceCell), Color.Transparent);

        public ICommand CellTapCommand
        {
            get => (ICommand)GetValue(CellTapCommandProperty);
            set => SetValue(CellTapCommandProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        private Label _descriptionLabel;
        private Grid _wrapper;

        public PlaceCell()
        {
            SetupUI();
        }

        /// <summary>
        /// Any context that is not a Prediction, including null, sets the label text to null, so a
        /// reused cell never keeps an old description.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _descriptionLabel.Text = (BindingContext as Prediction)?.Description;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only BackgroundColor is forwarded. Every other property change goes to the base
            // class alone.
            if (propertyName == BackgroundColorProperty.PropertyName)
            {
                _wrapper.BackgroundColor = BackgroundColor;
            }
        }

        /// <summary>
        /// Builds a two-row grid: the icon and text row sized to its content, with a fixed one-unit
        /// separator row beneath it.
        /// </summary>
        private void SetupUI()
        {
            _descriptionLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding16,
                Padding = new Thickness(UIConstants.Padding16, UIConstants.Padding12),
                Children =
                {
                    new Image
                    {
                        Source = "map_target",
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    },
                    _descriptionLabel
                }
            };

            // SetupUI runs inside the constructor, so the BackgroundColor read here is still the
            // default, Transparent. Later values arrive through OnPropertyChanged.
            _wrapper = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = BackgroundColor,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 }
                },
                Children =
                {
                    { content, 0, 0 },
                    { new BoxView { BackgroundColor = Color.White.MultiplyAlpha(0.4d) }, 0, 1 }
                }
            };

            // The recognizer sits on the whole wrapper, so a tap anywhere on the row counts. The
            // prediction is passed both to CanExecute and to Execute. When CanExecute returns
            // false, nothing runs.
            _wrapper.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    if (CellTapCommand != null && CellTapCommand.CanExecute(BindingContext))
                    {
                        CellTapCommand.Execute(BindingContext);
                    }
                })
            });

            View = _wrapper;
        }
    }
}
