/*
 * A content view with a rounded, bordered background (drawn by the platform renderer from
 * CornerRadius, BorderColor, BorderWidth and BorderThickness) and an optional tap Command. The tap
 * recognizer is added the first time a Command is set, so plain containers take no taps.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Evdelia.Renderers
{
    public class ExtendedContentView : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ExtendedContentView), null);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ExtendedContentView), 0d);

        /// <summary>
        /// The border defaults to transparent, with width 0 and zero thickness, so a view draws
        /// none until these are set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedContentView), Color.Transparent);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ExtendedContentView), 0d);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(ExtendedContentView), default(Thickness));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// Non-null once a Command has been set, and never removed. Setting Command to null later
        /// leaves the recognizer in place, and taps then find no command to run.
        /// </summary>
        private TapGestureRecognizer _tapGestureRecognizer;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // The null check on the recognizer keeps it to one. Without it, each new Command would
            // add another recognizer, and a single tap would run the command once per recognizer.
            if (propertyName == CommandProperty.PropertyName && Command != null && _tapGestureRecognizer == null)
            {
                // The getter passed in reads Command at tap time, so a later replacement command
                // is run by the same recognizer.
                _tapGestureRecognizer = TapCommandRecognizer(() => Command);
                GestureRecognizers.Add(_tapGestureRecognizer);
            }
        }

        /// <summary>
        /// A tap recognizer that runs the command the getter returns at tap time.
        /// </summary>
        internal static TapGestureRecognizer TapCommandRecognizer(System.Func<ICommand> command)
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (sender, args) =>
            {
                // The command is fetched on each tap and run with a null parameter. A null command
                // or a false CanExecute makes the tap do nothing.
                var currentCommand = command();
                if (currentCommand != null && currentCommand.CanExecute(null))
                {
                    currentCommand.Execute(null);
                }
            };
            return tapGestureRecognizer;
        }
    }
}
