/*
 * The shell that Picker and Popup build on: a stack of three rounded containers (upper, main and
 * lower; each shown once it has content) above a bar with a cancel button on the left and a confirm
 * button on the right. A button shows only when its image or text is set. Subclasses fill the
 * protected containers and give the buttons their commands. The confirm button runs only while
 * ConfirmButtonIsEnabled. PopupClosedTask completes when the popup leaves the popup stack: true if
 * it was closed through the confirm button, false for cancel, the back key or any other way.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.Popups
{
    /// <summary>
    /// A popup base that builds its whole layout in the constructor. OnPropertyChanged keeps the
    /// two buttons in step with the seven button properties. Any command later assigned to
    /// _leftButton or _rightButton is replaced by a wrapper that records which button ran.
    /// </summary>
    public class BasePopup : PopupPage
    {
        #region Bindable Properties

        public static readonly BindableProperty CancelButtonImageProperty =
            BindableProperty.Create(nameof(CancelButtonImage), typeof(string), typeof(BasePopup), null);

        public static readonly BindableProperty ConfirmButtonImageProperty =
            BindableProperty.Create(nameof(ConfirmButtonImage), typeof(string), typeof(BasePopup), null);

        public static readonly BindableProperty CancelButtonTextProperty =
            BindableProperty.Create(nameof(CancelButtonText), typeof(string), typeof(BasePopup), null);

        public static readonly BindableProperty ConfirmButtonTextProperty =
            BindableProperty.Create(nameof(ConfirmButtonText), typeof(string), typeof(BasePopup), null);

        public static readonly BindableProperty CancelButtonTextColorProperty =
            BindableProperty.Create(nameof(CancelButtonTextColor), typeof(Color), typeof(BasePopup), UIConstants.DarkTealColor);

        public static readonly BindableProperty ConfirmButtonTextColorProperty =
            BindableProperty.Create(nameof(ConfirmButtonTextColor), typeof(Color), typeof(BasePopup), UIConstants.DarkTealColor);

        /// <summary>
        /// Defaults to true, so the confirm button works until a subclass or binding turns it off.
        /// </summary>
        public static readonly BindableProperty ConfirmButtonIsEnabledProperty =
            BindableProperty.Create(nameof(ConfirmButtonIsEnabled), typeof(bool), typeof(BasePopup), true);

        public string CancelButtonImage
        {
            get => (string)GetValue(CancelButtonImageProperty);
            set => SetValue(CancelButtonImageProperty, value);
        }

        public string ConfirmButtonImage
        {
            get => (string)GetValue(ConfirmButtonImageProperty);
            set => SetValue(ConfirmButtonImageProperty, value);
        }

        public string CancelButtonText
        {
            get => (string)GetValue(CancelButtonTextProperty);
            set => SetValue(CancelButtonTextProperty, value);
        }

        public string ConfirmButtonText
        {
            get => (string)GetValue(ConfirmButtonTextProperty);
            set => SetValue(ConfirmButtonTextProperty, value);
        }

        public Color CancelButtonTextColor
        {
            get => (Color)GetValue(CancelButtonTextColorProperty);
            set => SetValue(CancelButtonTextColorProperty, value);
        }

        public Color ConfirmButtonTextColor
        {
            get => (Color)GetValue(ConfirmButtonTextColorProperty);
            set => SetValue(ConfirmButtonTextColorProperty, value);
        }

        public bool ConfirmButtonIsEnabled
        {
            get => (bool)GetValue(ConfirmButtonIsEnabledProperty);
            set => SetValue(ConfirmButtonIsEnabledProperty, value);
        }

        #endregion

        #region Layout

        /// <summary>
        /// Protected so subclasses can fill the three containers. Each container turns visible only
        /// once its Content is non-null, and hides again when Content is set back to null.
        /// </summary>
        protected StackLayout _mainStackLayout;
        protected ExtendedContentView _upperContentBackground;
        protected ExtendedContentView _contentBackground;
        protected ExtendedContentView _lowerContentBackground;
        /// <summary>
        /// _leftButton is the cancel button and _rightButton the confirm button. Subclasses give
        /// each a Command after construction, and the PropertyChanged hook wraps it.
        /// </summary>
        protected Button _leftButton;
        protected Button _rightButton;

        /// <summary>
        /// These backgrounds are hidden whenever their button has neither an image nor text, which
        /// removes the button from view.
        /// </summary>
        private ExtendedContentView _leftButtonBackground;
        private ExtendedContentView _rightButtonBackground;

        #endregion

        /// <summary>
        /// RunContinuationsAsynchronously makes code awaiting PopupClosedTask resume apart from the
        /// TrySetResult call inside OnDisappearing. The source completes only once, so if the popup
        /// disappears again, the later results are ignored.
        /// </summary>
        private readonly TaskCompletionSource<bool> _popupClosedTaskCompletionSource =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Set by the confirm button just before its command runs, and read when the popup is
        /// removed from the stack.
        /// </summary>
        private bool _confirmed;

        public Task<bool> PopupClosedTask => _popupClosedTaskCompletionSource.Task;

        public BasePopup()
        {
            _upperContentBackground = CreateContentBackground();
            _contentBackground = CreateContentBackground();
            _lowerContentBackground = CreateContentBackground();

            // The buttons must exist before their backgrounds, because each background takes its
            // button as content.
            _leftButton = CreateButton(false);
            _rightButton = CreateButton(true);
            _leftButtonBackground = CreateButtonBackground(_leftButton);
            _rightButtonBackground = CreateButtonBackground(_rightButton);

            // Two equal star columns: each button gets half the width minus the spacing. A hidden
            // button leaves its half empty, so the other button stays on its own side.
            var buttonsLayout = new Grid
            {
                ColumnSpacing = UIConstants.Padding5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            buttonsLayout.Children.Add(_leftButtonBackground, 0, 0);
            buttonsLayout.Children.Add(_rightButtonBackground, 1, 0);

            // Top-to-bottom order: the upper, main and lower containers, then the button bar.
            _mainStackLayout = new StackLayout
            {
                Spacing = UIConstants.Padding5,
                Children =
                {
                    _upperContentBackground,
                    _contentBackground,
                    _lowerContentBackground,
                    buttonsLayout
                }
            };

            Content = _mainStackLayout;
            // Bindable defaults raise no property change, so without this call both button
            // backgrounds would stay visible with empty buttons.
            UpdateButtons();
        }

        /// <summary>
        /// Shared setup for popups that call it: the background tap does not close the popup.
        /// </summary>
        protected virtual void SetupUi()
        {
            CloseWhenBackgroundIsClicked = false;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A change to any one of the seven button properties re-runs the full update of both
            // buttons.
            if (propertyName == CancelButtonImageProperty.PropertyName ||
                propertyName == ConfirmButtonImageProperty.PropertyName ||
                propertyName == CancelButtonTextProperty.PropertyName ||
                propertyName == ConfirmButtonTextProperty.PropertyName ||
                propertyName == CancelButtonTextColorProperty.PropertyName ||
                propertyName == ConfirmButtonTextColorProperty.PropertyName ||
                propertyName == ConfirmButtonIsEnabledProperty.PropertyName)
            {
                UpdateButtons();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // _confirmed holds the choice of the last wrapped button that ran: true after confirm,
            // false after cancel. It stays false if no button ran at all.
            _popupClosedTaskCompletionSource.TrySetResult(_confirmed);
        }

        private void UpdateButtons()
        {
            // Returns while the buttons are not yet created; the constructor's call is the first
            // full update.
            if (_leftButton == null) return;

            UpdateButton(_leftButton, _leftButtonBackground, CancelButtonImage, CancelButtonText, CancelButtonTextColor);
            UpdateButton(_rightButton, _rightButtonBackground, ConfirmButtonImage, ConfirmButtonText, ConfirmButtonTextColor);

            (_rightButton.Command as PopupButtonCommand)?.RaiseCanExecuteChanged();
            // Raising CanExecuteChanged on the wrapper makes the Button re-query CanExecute, so
            // its enabled state follows ConfirmButtonIsEnabled. The reduced opacity shows the
            // disabled look. When no command is set, only the opacity changes.
            _rightButton.Opacity = ConfirmButtonIsEnabled ? 1 : 0.5;
        }

        /// <summary>
        /// A null or empty image clears ImageSource. The background is visible if either the image
        /// or the text is non-empty. For example, text "OK" with no image shows a text-only button.
        /// </summary>
        private static void UpdateButton(Button button, View background, string image, string text, Color textColor)
        {
            button.ImageSource = string.IsNullOrEmpty(image) ? null : ImageSource.FromFile(image);
            button.Text = text;
            button.TextColor = textColor;
            background.IsVisible = !string.IsNullOrEmpty(image) || !string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// Starts hidden. The handler ties visibility to Content, so a subclass only has to assign
        /// or clear Content.
        /// </summary>
        private static ExtendedContentView CreateContentBackground()
        {
            var contentBackground = new ExtendedContentView
            {
                BackgroundColor = Color.White,
                CornerRadius = UIConstants.DefaultCornerRadius,
                IsClippedToBounds = true,
                IsVisible = false
            };
            contentBackground.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == ContentView.ContentProperty.PropertyName)
                {
                    contentBackground.IsVisible = contentBackground.Content != null;
                }
            };
            return contentBackground;
        }

        /// <summary>
        /// Gives each button a white rounded background at the default entry height; the button
        /// fills it.
        /// </summary>
        private static ExtendedContentView CreateButtonBackground(Button button)
        {
            return new ExtendedContentView
            {
                BackgroundColor = Color.White,
                CornerRadius = UIConstants.DefaultCornerRadius,
                HeightRequest = UIConstants.DefaultEntryHeight,
                Content = button
            };
        }

        /// <summary>
        /// Every command a subclass gives the button is wrapped, so the popup knows which button
        /// closed it and the confirm button follows ConfirmButtonIsEnabled.
        /// </summary>
        private Button CreateButton(bool isConfirmButton)
        {
            var button = new Button
            {
                BackgroundColor = Color.Transparent,
                FontFamily = UIConstants.FontSemiBold,
                FontSize = UIConstants.FontSize16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // When a subclass assigns a command, it is replaced with a wrapper. That assignment
            // raises PropertyChanged again, and the PopupButtonCommand check stops it from
            // wrapping twice. A null command is left as is.
            button.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != Button.CommandProperty.PropertyName) return;
                if (button.Command == null || button.Command is PopupButtonCommand) return;

                button.Command = new PopupButtonCommand(this, button.Command, isConfirmButton);
            };
            return button;
        }

        /// <summary>
        /// Passes CanExecute and Execute through to the subclass's command, adding the confirm gate
        /// and recording which button ran.
        /// </summary>
        private class PopupButtonCommand : ICommand
        {
            private readonly BasePopup _popup;
            private readonly ICommand _command;
            private readonly bool _isConfirmButton;

            public event EventHandler CanExecuteChanged;

            public PopupButtonCommand(BasePopup popup, ICommand command, bool isConfirmButton)
            {
                _popup = popup;
                _command = command;
                _isConfirmButton = isConfirmButton;
                // The inner command's CanExecuteChanged is re-raised as the wrapper's own, because
                // the Button listens only to the wrapper.
                _command.CanExecuteChanged += (sender, args) => RaiseCanExecuteChanged();
            }

            public bool CanExecute(object parameter)
            {
                // For example, the confirm button with ConfirmButtonIsEnabled false gives false
                // whatever the inner command says. The cancel button ignores the flag and asks
                // only the inner command.
                return (!_isConfirmButton || _popup.ConfirmButtonIsEnabled) && _command.CanExecute(parameter);
            }

            public void Execute(object parameter)
            {
                // Checked again here because Execute can be called without a prior CanExecute
                // check.
                if (_isConfirmButton && !_popup.ConfirmButtonIsEnabled) return;

                // Set before the inner command runs, since that command may close the popup, and
                // OnDisappearing reads _confirmed to complete PopupClosedTask.
                _popup._confirmed = _isConfirmButton;
                _command.Execute(parameter);
            }

            public void RaiseCanExecuteChanged()
            {
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
