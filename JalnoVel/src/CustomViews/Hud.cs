/*
 * Shows a modal loading popup through Rg.Plugins.Popup, reached through the lazily created shared
 * Instance. ShowProgress rebuilds the content as a looping spinner with an optional message and
 * pushes the page. When forceClose is true it first removes the Hud already on the stack; when it is
 * false and a Hud is shown, it pushes nothing. ShowDefiniteProgress builds a progress animation
 * with a looping spinner at its centre and a percentage label when no progress animation is shown
 * (first call, or after ShowProgress replaced it), and later calls only update the progress and the text. Dismiss pops Hud pages from the top of the popup stack
 * until another page or an empty stack is reached.
 */
using System.Linq;
using Lottie.Forms;
using JalnoVel.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalnoVel.CustomViews
{
    public class Hud : PopupPage
    {
        /// <summary>
        /// Holds the single page; every call works on it, so the content built by one Show call
        /// replaces what an earlier call built.
        /// </summary>
        private static Hud _instance;

        /// <summary>
        /// The looping spinner; both Show methods create a new one each time they build content.
        /// </summary>
        private AnimationView _animationView;
        /// <summary>
        /// Created only by ShowDefiniteProgress; its Progress is set on every call to that method.
        /// </summary>
        private AnimationView _animationProgressView;

        private Label _messageLbl;

        /// <summary>
        /// Created on first read and never cleared here, so ShowProgress and ShowDefiniteProgress
        /// both push this same page.
        /// </summary>
        public static Hud Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new Hud();
                return _instance;
            }
        }

        /// <summary>
        /// An empty message skips the label. Content is rebuilt on every call, even when the popup
        /// is already visible.
        /// </summary>
        public async Task ShowProgress(string message = "", bool forceClose = true)
        {
            // Tapping outside the box does not close the popup, so it stays until it is popped.
            CloseWhenBackgroundIsClicked = false;
            _animationProgressView = null;

            // create an animation 
            _animationView = new AnimationView
            {
                Loop = true,
                AutoPlay = true,
                HeightRequest = 70,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Animation = UIConstants.LoaderIndefiniteAnimation
            };

            ContentView animationContentView = new ContentView
            {
                Padding = UIConstants.Padding8,
                Content = _animationView
            };

            StackLayout content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            content.Children.Add(animationContentView);

            // and a message
            if (!string.IsNullOrEmpty(message))
            {
                _messageLbl = new Label
                {
                    Style = UIConstants.Regular14TextStyle,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(UIConstants.Padding16, 0, UIConstants.Padding16, UIConstants.Padding16),
                    Text = message
                };

                content.Children.Add(_messageLbl);
            }

            ExtendedContentView contentBackground = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = UIConstants.DarkTealColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                IsClippedToBounds = true,
                Content = content
            };

            Content = contentBackground;

            // The whole stack is scanned for any Hud page, not only the top one, and the result
            // decides between replacing the popup and ignoring the call.
            if (PopupNavigation.Instance != null)
            {
                bool hudAlreadyVisible = false;

                PopupNavigation.Instance.PopupStack.ForEach(item =>
                {
                    if (item.GetType() == typeof(Hud))
                    {
                        hudAlreadyVisible = true;
                    }
                });

                if (forceClose)
                {
                    if (hudAlreadyVisible)
                    {
                        // L'attesa deve proseguire finchè il popup non viene chiuso
                        await PopupNavigation.Instance.RemovePageAsync(this);
                    }

                    // A failed push is only written to the console, so ShowProgress still
                    // completes without showing anything.
                    try
                    {
                        await PopupNavigation.Instance.PushAsync(this);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Impossibile visualizzare il popup");
                    }
                }
                else
                {
                    // Mostra il popup solo se non viene già visualizzato (nell'eventualità di un processo già in esecuzione), altrimenti si ignora la chiamata
                    if (!hudAlreadyVisible)
                    {
                        try
                        {
                            await PopupNavigation.Instance.PushAsync(this);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Impossibile visualizzare il popup");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// progress is a fraction of 1, and the default -1 means no percentage label. Being async
        /// void, callers cannot await it, and the push itself is queued on the main thread.
        /// </summary>
        public async void ShowDefiniteProgress(float progress = -1)
        {
            // No progress view (first call, or ShowProgress has replaced the layout) builds the
            // layout and pushes the page; later calls take the update branch.
            if (_animationProgressView == null)
            {
                CloseWhenBackgroundIsClicked = false;

                // create an animation
                _animationProgressView = new AnimationView
                {
                    HeightRequest = 160,
                    WidthRequest = 160,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Animation = UIConstants.LoaderDefiniteAnimation
                };

                // The progress animation sits at the top left of the layout at its own 160 size,
                // and the spinner is centred over it through the 0.5, 0.5 proportional position.
                AbsoluteLayout.SetLayoutBounds(_animationProgressView, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(_animationProgressView, AbsoluteLayoutFlags.PositionProportional);

                _animationView = new AnimationView
                {
                    Loop = true,
                    AutoPlay = true,
                    HeightRequest = 70,
                    WidthRequest = 70,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Animation = UIConstants.LoaderIndefiniteAnimation
                };

                AbsoluteLayout.SetLayoutBounds(_animationView, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(_animationView, AbsoluteLayoutFlags.PositionProportional);

                AbsoluteLayout animationLayout = new AbsoluteLayout();
                animationLayout.Children.Add(_animationProgressView);
                animationLayout.Children.Add(_animationView);

                // and a message
                _messageLbl = new Label
                {
                    Style = UIConstants.Regular14TextStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, UIConstants.Padding8),
                    Text = (progress * 100).ToString("N0")
                };

                AbsoluteLayout content = new AbsoluteLayout();
                content.Children.Add(animationLayout);

                // The label text is set before this check, but the label is added only for a real
                // value: 0.42 shows 42 at 90% of the height, while -1 would read -100 and is left
                // out.
                if (!progress.Equals(-1))
                {
                    AbsoluteLayout.SetLayoutBounds(_messageLbl, new Rectangle(0.5, 0.9, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_messageLbl, AbsoluteLayoutFlags.PositionProportional);
                    content.Children.Add(_messageLbl);
                }

                ExtendedContentView contentBackground = new ExtendedContentView
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = UIConstants.DarkTealColor,
                    CornerRadius = UIConstants.DefaultCornerRadius,
                    IsClippedToBounds = true,
                    Content = content
                };

                Content = contentBackground;

                // Pushing is queued on the main thread, so the method goes on before the popup
                // appears; a Hud already on the stack is removed first.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (PopupNavigation.Instance != null)
                    {
                        bool hudAlreadyVisible = false;
                        PopupNavigation.Instance.PopupStack.ForEach(item =>
                        {
                            if (item.GetType() == typeof(Hud))
                            {
                                hudAlreadyVisible = true;
                            }
                        });

                        if (hudAlreadyVisible)
                        {
                            await PopupNavigation.Instance.RemovePageAsync(this);
                        }

                        await PopupNavigation.Instance.PushAsync(this);
                    }
                });

                // Play starts the definite animation and Progress then sets how far it has run;
                // these lines run right after the push is queued, not after it finishes.
                _animationProgressView.Play();
                _animationProgressView.Progress = progress;
            }
            else
            {
                // Update path for later calls: moves the animation and rewrites the percentage, so
                // 0.75 becomes 75.
                _animationProgressView.Progress = progress;
                _messageLbl.Text = (progress * 100).ToString("N0");
            }
        }

        /// <summary>
        /// Returns as soon as the top of the stack is not a Hud or the stack is empty, so a popup
        /// opened above the Hud stops the loop and leaves the Hud in place.
        /// </summary>
        public async Task Dismiss()
        {
            while (PopupNavigation.Instance.PopupStack.Count > 0 && PopupNavigation.Instance.PopupStack.Last() is Hud)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
