/*
 * Builds a tappable row from three parts placed side by side: an optional left icon, a text area
 * and a right icon. The text area overlays a plain label and an HTML label, and only one of them
 * is shown at a time. The bindable properties are copied into these child views by
 * OnPropertyChanged. That method reads fields that SetupUI assigns, which is why the constructor
 * runs SetupUI first. A tap anywhere on the row runs ButtonTapCommand, and changing IsVisible
 * fades the content in or out.
 */
using System;
using System.Windows.Input;
using JalnoVel.Pages;
using LabelHtml.Forms.Plugin.Abstractions;
using SkiaSharp.Views.Forms;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class ButtonView : ExtendedContentView
    {
        /// <summary>
        /// When this is null, or when CanExecute returns false, a tap does nothing.
        /// </summary>
        public static readonly BindableProperty ButtonTapCommandProperty = BindableProperty.Create(nameof(ButtonTapCommand), typeof(ICommand), typeof(ButtonView), propertyChanged: null);
        public ICommand ButtonTapCommand
        {
            get { return (ICommand)GetValue(ButtonTapCommandProperty); }
            set { SetValue(ButtonTapCommandProperty, value); }
        }

        /// <summary>
        /// Assigning the default value raises no property change, so the plain label stays hidden
        /// until Text is set. If neither Text nor HtmlText is ever set, no label shows at all.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ButtonView), "");
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public static readonly BindableProperty HtmlTextProperty = BindableProperty.Create(nameof(HtmlText), typeof(string), typeof(ButtonView), propertyChanged: null);
        public string HtmlText
        {
            get { return (string)GetValue(HtmlTextProperty); }
            set { SetValue(HtmlTextProperty, value); }
        }

        public static readonly BindableProperty LeftImageSourceProperty = BindableProperty.Create(nameof(LeftImageSource), typeof(string), typeof(ButtonView), propertyChanged: null);
        public string LeftImageSource
        {
            get { return (string)GetValue(LeftImageSourceProperty); }
            set { SetValue(LeftImageSourceProperty, value); }
        }

        /// <summary>
        /// The default "add" never reaches OnPropertyChanged, so SetupUI reads it directly when it
        /// builds the right image.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty = BindableProperty.Create(nameof(RightImageSource), typeof(string), typeof(ButtonView), "add");
        public string RightImageSource
        {
            get { return (string)GetValue(RightImageSourceProperty); }
            set { SetValue(RightImageSourceProperty, value); }
        }

        Label _buttonLabel;
        LabelHtml.Forms.Plugin.Abstractions.HtmlLabel _buttonHtmlLabel;
        Image _buttonRightImage, _buttonLeftImage;
        ContentView _buttonRightImageLayout, _buttonLeftImageLayout;


        public ButtonView()
        {
            SetupUI();
        }

        /// <summary>
        /// Each branch checks one property name. Text and HtmlText hide each other, so whichever
        /// was set last is the one shown. For example, setting Text and then HtmlText leaves only
        /// the HTML label visible.
        /// </summary>
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != null && propertyName.Equals(TextProperty.PropertyName))
            {
                _buttonLabel.Text = Text;
                _buttonLabel.IsVisible = true;
                _buttonHtmlLabel.IsVisible = false;
            }
            if (propertyName != null && propertyName.Equals(HtmlTextProperty.PropertyName))
            {
                _buttonHtmlLabel.Text = HtmlText;
                _buttonHtmlLabel.IsVisible = true;
                _buttonLabel.IsVisible = false;
            }
            if (propertyName != null && propertyName.Equals(RightImageSourceProperty.PropertyName))
            {
                // The string goes through ImageSource's own string conversion, so the value is
                // treated as an image name or path, such as "add".
                _buttonRightImage.Source = (ImageSource)RightImageSource;
            }
            if (propertyName != null && propertyName.Equals(LeftImageSourceProperty.PropertyName))
            {
                // The left icon stays hidden until LeftImageSource is first set. Nothing here
                // hides it again afterwards.
                _buttonLeftImageLayout.IsVisible = true;
                _buttonLeftImage.Source = (ImageSource)LeftImageSource;
            }
            if (propertyName != null && propertyName.Equals(IsVisibleProperty.PropertyName))
            {
                // This animates the opacity of Content, not of the view itself. It uses FadeTo's
                // default duration.
                Content.FadeTo(IsVisible ? 1 : 0);
            }
        }

        private void SetupUI()
        {
            _buttonLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(UIConstants.Padding16, 0, UIConstants.Padding16, 0),
                IsVisible = false,
            };
            // Proportional bounds of (0, 0, 1, 1) with the All flag make each label fill the whole
            // text area. This is why the plain label and the HTML label sit in the same spot.
            AbsoluteLayout.SetLayoutBounds(_buttonLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_buttonLabel, AbsoluteLayoutFlags.All);

            _buttonHtmlLabel = new HtmlLabel
            {
                Style = UIConstants.Regular15TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(UIConstants.Padding16, 0, UIConstants.Padding16, 0),
                IsVisible = false,
            };
            AbsoluteLayout.SetLayoutBounds(_buttonHtmlLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_buttonHtmlLabel, AbsoluteLayoutFlags.All);

            _buttonRightImage = new Image
            {
                HeightRequest = UIConstants.DefaultImageSize,
                Margin = new Thickness(UIConstants.Padding16, 0),
                Source = (ImageSource)RightImageSource
            };
            _buttonRightImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.End,
                Content = _buttonRightImage
            };
            // Unlike the right image, this one has a fixed width as well as a fixed height.
            _buttonLeftImage = new Image
            {
                HeightRequest = UIConstants.DefaultImageSize,
                WidthRequest = UIConstants.DefaultImageSize,
                Margin = new Thickness(UIConstants.Padding16, 0, 0, 0)
            };
            _buttonLeftImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.Start,
                Content = _buttonLeftImage,
                IsVisible = false
            };

            // The AbsoluteLayout lets the two labels overlap. FillAndExpand gives the text area
            // all the width left between the two icons.
            AbsoluteLayout labelLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            labelLayout.Children.Add(_buttonLabel);
            labelLayout.Children.Add(_buttonHtmlLabel);

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0, UIConstants.Padding8),
                Children =
                {
                    _buttonLeftImageLayout,
                    labelLayout,
                    _buttonRightImageLayout
                }
            };
            var tapGestureRecognizer = new TapGestureRecognizer();
            // CanExecute is checked again on every tap. The command is always run with a null
            // parameter.
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                if (ButtonTapCommand != null && ButtonTapCommand.CanExecute(null))
                {
                    ButtonTapCommand.Execute(null);
                }
            };
            // The recognizer is attached to the whole row, so a tap on either icon also runs the
            // command.
            layout.GestureRecognizers.Add(tapGestureRecognizer);


            HeightRequest = UIConstants.DefaultItemListCellHeight;
            CornerRadius = UIConstants.DefaultCornerRadius;
            // Content is assigned only after the whole tree is built. From then on
            // OnPropertyChanged can fade it through Content.
            Content = layout;
        }
    }
}
