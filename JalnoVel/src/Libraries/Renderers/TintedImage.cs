/*
 * An image with a TintColor for the platform to tint it with, and an optional tap Command. The tap
 * recognizer is added the first time a Command is set.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace JalnoVel.Libraries.Renderers
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Transparent);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TintedImage), null);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        private TapGestureRecognizer _tapGestureRecognizer;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == CommandProperty.PropertyName && Command != null && _tapGestureRecognizer == null)
            {
                _tapGestureRecognizer = Evdelia.Renderers.ExtendedContentView.TapCommandRecognizer(() => Command);
                GestureRecognizers.Add(_tapGestureRecognizer);
            }
        }
    }
}
