/*
 * Two popup pages that share a base class. One slides a sheet up from the bottom with an upper and
 * a lower group of option buttons, plus an optional header or custom view. The other scales a
 * message into the centre with cancel and confirm buttons. Each fills the inherited containers and
 * buttons in its setup method, then rebuilds its views from its bindable properties whenever one
 * of them changes. Each way of closing pops the page from the popup navigation stack and reports
 * the outcome through OnDismiss; the sheet also passes an index and the option text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CarouselView.FormsPlugin.Abstractions;
using JalnoVel.CustomViews;
using JalnoVel.Libraries;
using LabelHtml.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.Popups
{
    /// <summary>
    /// Bottom sheet of option buttons. Lower options are numbered from 0 and upper options continue
    /// after them. The cancel button reports -1, the confirm button -2, and the back key reports 0
    /// with false.
    /// </summary>
    public class Picker : BasePopup
    {
        //Bindable Properties
        private static readonly BindableProperty ContentProperty =
            BindableProperty.Create("Content", typeof(View), typeof(Picker), default(View));

        private static readonly BindableProperty HeaderLabelTextProperty =
            BindableProperty.Create("HeaderLabelText", typeof(string), typeof(Picker), default(string));

        private static readonly BindableProperty LowerOptionsProperty =
            BindableProperty.Create("LowerOptions", typeof(List<string>), typeof(Picker), default(List<string>));

        private static readonly BindableProperty UpperOptionsProperty =
            BindableProperty.Create("UpperOptions", typeof(List<string>), typeof(Picker), default(List<string>));
        
        private static readonly BindableProperty OnDismissProperty =
            BindableProperty.Create("OnDismiss", typeof(Action<bool, int, string>), typeof(Picker), default(Action<bool, int, string>));

        /// <summary>
        /// Setting this replaces the confirm button's default pop-and-report handler (see
        /// OnPropertyChanged).
        /// </summary>
        private static readonly BindableProperty ConfirmButtonCommandProperty =
            BindableProperty.Create("ConfirmButtonCommand", typeof(ICommand), typeof(Picker));

        /// <summary>
        /// One flag per lower option, matched by position; true paints that button in the failure
        /// colour.
        /// </summary>
        private static readonly BindableProperty RedLowerOptionsProperty =
            BindableProperty.Create("RedLowerOptions", typeof(bool[]), typeof(Picker));

        //Internal Views
        ContentView _contentView;

        //Layout specific variables
        HtmlLabel _headerLabel;
        /// <summary>
        /// Hold the generated buttons and separators; UpdateUi clears and refills them.
        /// </summary>
        StackLayout _lowerBtnsWrapperLayout;
        StackLayout _upperBtnsWrapperLayout;

        //Bindable Properties
        public View Content
        {
            get => (View) GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public string HeaderLabelText
        {
            get => (string) GetValue(HeaderLabelTextProperty);
            set => SetValue(HeaderLabelTextProperty, value);
        }

        public List<string> LowerOptions
        {
            get => (List<string>) GetValue(LowerOptionsProperty);
            set => SetValue(LowerOptionsProperty, value);
        }

        public List<string> UpperOptions
        {
            get => (List<string>) GetValue(UpperOptionsProperty);
            set => SetValue(UpperOptionsProperty, value);
        }

        /// <summary>
        /// Receives whether an option or confirm was taken, the index, and the option text (null
        /// for cancel, confirm and back).
        /// </summary>
        public Action<bool, int, object> OnDismiss
        {
            get => (Action<bool, int, object>) GetValue(OnDismissProperty);
            set => SetValue(OnDismissProperty, value);
        }

        public ICommand ConfirmButtonCommand
        {
            get => (ICommand) GetValue(ConfirmButtonCommandProperty);
            set => SetValue(ConfirmButtonCommandProperty, value);
        }

        public bool[] RedLowerOptions
        {
            get => (bool[]) GetValue(RedLowerOptionsProperty);
            set => SetValue(RedLowerOptionsProperty, value);
        }

        public Picker()
        {
            SetupUI();
        }

        /// <summary>
        /// Returning false keeps the sheet open when the dimmed background is tapped, so a choice
        /// must come from a button or the back key.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Reports a cancelled dismissal with index 0 and no value before popping.
            OnDismiss?.Invoke(false, 0, null);

            PopupNavigation.Instance.PopAsync();

            return false;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Each of these setters triggers a full rebuild, so they can be set in any order after
            // construction and the last rebuild reflects all of them.
            if (propertyName != null && (propertyName.Equals(LowerOptionsProperty.PropertyName) ||
                                         propertyName.Equals(UpperOptionsProperty.PropertyName) ||
                                         propertyName.Equals(RedLowerOptionsProperty.PropertyName) || 
                                         propertyName.Equals(ContentProperty.PropertyName) || 
                                         propertyName.Equals(HeaderLabelTextProperty.PropertyName)))
            {
                UpdateUi();
            }
            else if (propertyName != null && propertyName.Equals(ConfirmButtonCommandProperty.PropertyName))
            {
                // A bound command takes over the confirm button. It runs only when CanExecute
                // allows, and it no longer pops the page or calls OnDismiss.
                _rightButton.Command = new TKCommand(() =>
                {
                    if (ConfirmButtonCommand != null && ConfirmButtonCommand.CanExecute(null))
                        ConfirmButtonCommand.Execute(null);
                });
            }
        }

        /// <summary>
        /// The slide in from the bottom matches the End alignment set on the main layout below.
        /// </summary>
        void SetupUI()
        {
            //Setup Animation
            Animation = new MoveAnimation()
            {
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            //Some settings
            _contentView = new ContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // HeaderLabelText is still null here; UpdateUi sets the real text later.
            _headerLabel = new HtmlLabel()
            {
                Style = UIConstants.HtmlRegular14DarkTealTextStyle,
                Text = HeaderLabelText,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding8)
            };

            _upperBtnsWrapperLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            _lowerBtnsWrapperLayout = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            // Custom content or the header goes in the main container, and each option group gets
            // its own container.
            _contentBackground.Content = _contentView;
            _upperContentBackground.Content = _upperBtnsWrapperLayout;
            _lowerContentBackground.Content = _lowerBtnsWrapperLayout;

            // Default cancel and confirm handlers. The pop is not awaited, so OnDismiss runs while
            // the closing animation may still be playing.
            _leftButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync();

                OnDismiss?.Invoke(false, -1, null);
            });

            _rightButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync();

                OnDismiss?.Invoke(true, -2, null);
            });

            // End anchors the sheet to the bottom of the screen.
            _mainStackLayout.VerticalOptions = LayoutOptions.End;
            _mainStackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            _mainStackLayout.Padding =
                new Thickness(UIConstants.Padding5, UIConstants.Padding5, UIConstants.Padding5, UIConstants.Padding5);

            // At construction every bindable property is still null, so this call adds nothing
            // yet.
            UpdateUi();
        }

        protected void UpdateUi()
        {
            // A null list leaves the existing buttons in place rather than clearing them.
            if (LowerOptions != null)
            {
                if (_lowerBtnsWrapperLayout.Children.Count > 0)
                {
                    _lowerBtnsWrapperLayout.Children.Clear();
                }

                // Separators go only between buttons: for ["On","Off","Auto"] the children are On,
                // line, Off, line, Auto.
                for (var i = 0; i < LowerOptions.Count; i++)
                {
                    var option = LowerOptions[i];

                    _lowerBtnsWrapperLayout.Children.Add(CreateButtonWithValueAndIndex(option, i));

                    if (i != LowerOptions.Count - 1)
                    {
                        _lowerBtnsWrapperLayout.Children.Add(CreateButtonsSeparator());
                    }
                }
            }

            if (UpperOptions != null)
            {
                if (_upperBtnsWrapperLayout.Children.Count > 0)
                {
                    _upperBtnsWrapperLayout.Children.Clear();
                }

                for (var i = 0; i < UpperOptions.Count; i++)
                {
                    var option = UpperOptions[i];

                    // Upper buttons are numbered after the lower ones: with 3 lower options, the
                    // first upper option reports index 3 and the second reports 4.
                    _upperBtnsWrapperLayout.Children.Add(
                        CreateButtonWithValueAndIndex(option, (LowerOptions?.Count ?? 0) + i));

                    if (i != UpperOptions.Count - 1)
                    {
                        _upperBtnsWrapperLayout.Children.Add(CreateButtonsSeparator());
                    }
                }
            }

            if (RedLowerOptions != null)
            {
                // Separators are filtered out so flag i lines up with lower button i. For flags
                // [false,true] and options A,B,C, only B turns red and C keeps its colour; extra
                // flags are ignored.
                var lowerBtns = _lowerBtnsWrapperLayout.Children.GetList().FindAll(item => item is Button);

                for (var i = 0; i < RedLowerOptions.Length && i < lowerBtns.Count; i++)
                {
                    ((Button) lowerBtns[i]).TextColor = RedLowerOptions[i] ? UIConstants.FailureTextColor : UIConstants.DarkTealColor;
                }
            }

            // Custom content wins over the header text; if both are null, the previous content
            // stays.
            if (Content != null)
            {
                _contentView.Content = Content;
            }
            else if (HeaderLabelText != null)
            {
                _headerLabel.Text = HeaderLabelText;

                // A new white wrapper is built on each update, holding the same header label.
                var layout = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Spacing = UIConstants.Padding8,
                    Padding = UIConstants.Padding16,
                    Children = { _headerLabel }
                };

                _contentView.Content = layout;
            }
        }

        /// <summary>
        /// Each button captures its own index and value, so the callback identifies the choice even
        /// when two options share the same text. A null value shows as empty text but is passed to
        /// OnDismiss as null.
        /// </summary>
        private Button CreateButtonWithValueAndIndex(string value, int index)
        {
            var button = new CustomButton()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = UIConstants.Padding16,
                Text = value ?? "",
                IsSingleLine = true,
                Style = UIConstants.SemiBold18DarkTealTextStyle,
                TextColor = UIConstants.DarkTealColor,
                BackgroundColor = Color.Transparent,
                Command = new TKCommand(async () =>
                {
                    // Unlike the cancel and confirm handlers, this waits for the pop to finish
                    // before calling OnDismiss.
                    await PopupNavigation.Instance.PopAsync();

                    OnDismiss?.Invoke(true, index, value);
                })
            };

            return button;
        }

        /// <summary>
        /// One-unit-high line in the text colour, inset on both sides, placed between option
        /// buttons.
        /// </summary>
        private ExtendedContentView CreateButtonsSeparator()
        {
            var separator = new ExtendedContentView()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = UIConstants.DarkTealColor,
                Margin = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, 0)
            };

            return separator;
        }
    }

    /// <summary>
    /// Centred message dialog; OnDismiss gets true for confirm and false for cancel or the back
    /// key.
    /// </summary>
    public class Popup : BasePopup
    {
        //Bindable Properties
        private static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(Popup), default(string));

        /// <summary>
        /// Defaults to the same dark teal as the sheet's buttons, so it only needs setting for
        /// another colour.
        /// </summary>
        private static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(Popup), UIConstants.DarkTealColor);

        private static readonly BindableProperty OnDismissProperty =
            BindableProperty.Create("OnDismiss", typeof(Action<bool>), typeof(Popup), default(Action<bool>));
        
        HtmlLabel _label;

        //Bindable Properties
        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color) GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Action<bool> OnDismiss
        {
            get => (Action<bool>) GetValue(OnDismissProperty);
            set => SetValue(OnDismissProperty, value);
        }

        public Popup()
        {
            SetupUi();
        }

        /// <summary>
        /// Returning false keeps the dialog open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            OnDismiss?.Invoke(false);

            PopupNavigation.Instance.PopAsync();

            return false;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null && (propertyName.Equals(TextProperty.PropertyName) || propertyName.Equals(TextColorProperty.PropertyName)))
            {
                UpdateUi();
            }
        }

        /// <summary>
        /// Runs the base setup first, then replaces the animation with a centred scale and fills
        /// the inherited views.
        /// </summary>
        protected override void SetupUi()
        {
            //Setup from base
            base.SetupUi();

            //Setup Animation
            Animation = new ScaleAnimation
            {
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center
            };

            //Extra
            _label = new HtmlLabel()
            {
                Style = UIConstants.HtmlRegular14DarkTealTextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = UIConstants.Padding32
            };

            // The message label is the dialog's only content and sits in the lower container.
            _lowerContentBackground.Content = _label;

            // Neither handler awaits the pop, so OnDismiss runs while the dialog is still
            // animating out.
            _leftButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync();

                OnDismiss?.Invoke(false);
            });

            _rightButton.Command = new TKCommand(() =>
            {
                PopupNavigation.Instance.PopAsync();

                OnDismiss?.Invoke(true);
            });

            // Centre alignment matches the centred scale animation.
            _mainStackLayout.VerticalOptions = LayoutOptions.Center;
            _mainStackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            _mainStackLayout.Padding =
                new Thickness(UIConstants.Padding16, UIConstants.Padding16, UIConstants.Padding16, UIConstants.Padding16);

            // Applies any Text or TextColor set before the label existed, since UpdateUi skipped
            // those changes.
            UpdateUi();
        }

        protected void UpdateUi()
        {
            // Property changes can arrive before SetupUi has created the label; they are skipped
            // here and applied by the call at the end of SetupUi.
            if (_label == null) return;

            _label.Text = Text ?? "";
            _label.TextColor = TextColor;
        }
    }
}
