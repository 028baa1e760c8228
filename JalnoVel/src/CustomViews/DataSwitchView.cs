/*
 * A settings row: a title (Text) with an optional Subtext and a switch. IsSwitchOn follows the
 * switch both ways; when the user flips the switch, IsSwitchOn is updated first and SwitchCommand
 * runs after, so the command reads the new value from its bound property.
 */
using System.Windows.Input;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// Each property change below goes straight to one child control, and IsSwitchOn connects the
    /// switch with its binding in both directions.
    /// </summary>
    public class DataSwitchView : ExtendedContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(DataSwitchView), null);

        public static readonly BindableProperty SubtextProperty =
            BindableProperty.Create(nameof(Subtext), typeof(string), typeof(DataSwitchView), null);

        /// <summary>
        /// The binding is TwoWay, so a flip written to IsSwitchOn in the Toggled handler reaches
        /// the bound source without extra code.
        /// </summary>
        public static readonly BindableProperty IsSwitchOnProperty =
            BindableProperty.Create(nameof(IsSwitchOn), typeof(bool), typeof(DataSwitchView), false, BindingMode.TwoWay);

        public static readonly BindableProperty SwitchCommandProperty =
            BindableProperty.Create(nameof(SwitchCommand), typeof(ICommand), typeof(DataSwitchView), null);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Subtext
        {
            get => (string)GetValue(SubtextProperty);
            set => SetValue(SubtextProperty, value);
        }

        public bool IsSwitchOn
        {
            get => (bool)GetValue(IsSwitchOnProperty);
            set => SetValue(IsSwitchOnProperty, value);
        }

        public ICommand SwitchCommand
        {
            get => (ICommand)GetValue(SwitchCommandProperty);
            set => SetValue(SwitchCommandProperty, value);
        }

        private Label _textLabel;
        private Label _subtextLabel;
        private Switch _switch;

        public DataSwitchView()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName)
            {
                // Only the title label depends on Text, so nothing else is updated.
                _textLabel.Text = Text;
            }
            else if (propertyName == SubtextProperty.PropertyName)
            {
                _subtextLabel.Text = Subtext;
                // Hiding an empty subtext leaves the title alone and centred in the row.
                _subtextLabel.IsVisible = !string.IsNullOrEmpty(Subtext);
            }
            else if (propertyName == IsSwitchOnProperty.PropertyName)
            {
                // This carries an external change from the bound value to the control. The Toggled
                // handler then sees the two match and does nothing further.
                _switch.IsToggled = IsSwitchOn;
            }
        }

        private void SetupUI()
        {
            _textLabel = new Label { Style = UIConstants.SemiBold14TextStyle };
            _subtextLabel = new Label { Style = UIConstants.Regular12TextStyle, IsVisible = false };
            _switch = new Switch
            {
                OnColor = UIConstants.DarkTealColor,
                VerticalOptions = LayoutOptions.Center
            };
            // A change that came from IsSwitchOn finds the two equal and stops here.
            _switch.Toggled += (sender, args) =>
            {
                // This check stops the loop between the two directions. Without it, a programmatic
                // IsSwitchOn change would also run SwitchCommand.
                if (args.Value == IsSwitchOn) return;

                // Setting IsSwitchOn here reaches OnPropertyChanged, which sets IsToggled to the
                // value it already has, so no second Toggled event follows.
                IsSwitchOn = args.Value;
                // Both calls receive the new state as their parameter. If the command is null or
                // CanExecute is false, IsSwitchOn has still changed and only the command is
                // skipped.
                if (SwitchCommand != null && SwitchCommand.CanExecute(args.Value))
                {
                    SwitchCommand.Execute(args.Value);
                }
            };

            BackgroundColor = UIConstants.ModalListViewItemBackgroundColor;
            CornerRadius = UIConstants.DefaultCornerRadius;
            Padding = UIConstants.Padding16;
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = UIConstants.Padding2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Children = { _textLabel, _subtextLabel }
                    },
                    _switch
                }
            };
        }
    }
}
