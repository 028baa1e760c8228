/*
 * Gives views a factory for styled, bound text entries and ready-made validation behaviours.
 * CreateValidableEntry wraps an ExtendedEntry in a ValidableEntry and binds its text two-way to a
 * view-model property. It also attaches a length limit, optional comma replacement and any
 * behaviours the caller passes. Each Get...Behaviour helper returns a new ValidationBehavior that
 * checks the Text property, optionally joined to a validation group, ready to pass in through the
 * behaviours list.
 */
using JalnoVel.CustomViews;
using JalnoVel.Libraries.FormValidation;
using JalnoVel.Libraries.FormValidation.Implementations;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace JalnoVel.Pages
{
    public class CommonBaseView : ContentView
    {
        /// <summary>
        /// Enforces MaxLength on an entry by trimming the text after it has been typed.
        /// </summary>
        public class EntryLengthValidatorBehavior : Behavior<ExtendedEntry>
        {
            public int MaxLength { get; set; }

            protected override void OnAttachedTo(ExtendedEntry bindable)
            {
                base.OnAttachedTo(bindable);

                // Subscribing on attach and unsubscribing on detach keeps the handler tied to the
                // time this behaviour is attached.
                bindable.TextChanged += OnEntryTextChanged;
            }

            protected override void OnDetachingFrom(ExtendedEntry bindable)
            {
                base.OnDetachingFrom(bindable);

                bindable.TextChanged -= OnEntryTextChanged;
            }

            void OnEntryTextChanged(object sender, TextChangedEventArgs e)
            {
                var entry = (Entry)sender;

                // Only the last character is dropped each time. Setting Text raises TextChanged
                // again, so the handler repeats until the text fits: pasting 13 characters into a
                // 10-character limit trims three times.
                if (entry.Text != null && entry.Text.Length > this.MaxLength)
                {
                    String source = entry.Text;
                    source = source.Remove(source.Length - 1);

                    entry.Text = source;
                }
            }
        }

        /// <summary>
        /// The default maxLenght of Int32.MaxValue means no limit, and no Android length behaviour
        /// is added in that case.
        /// </summary>
        protected ValidableEntry CreateValidableEntry(string bindablePropertyString, string placeholderString = "", Keyboard keyboard = null,
                                                List<Behavior> behaviors = null, bool textPredictionEnabled = true, bool replaceCommasWithDots = false, int maxLenght = Int32.MaxValue)
        {
            var validableEntry = new ValidableEntry
            {
                ExtendedEntry = new ExtendedEntry
                {
                    Style = UIConstants.SemiBold16DarkTealTextStyle,
                    CornerRadius = UIConstants.DefaultCornerRadius,
                    BackgroundColor = Color.White,
                    Placeholder = placeholderString,
                    PlaceholderFontSize = UIConstants.FontSize14,
                    PlaceholderFontFamily = UIConstants.FontRegular,
                    HeightRequest = UIConstants.DefaultEntryHeight,
                    Keyboard = keyboard,
                    IsTextPredictionEnabled = textPredictionEnabled,
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Start,
                    MaxLength = maxLenght
                },
        };

            //On Android a Behavior is needed in order to limit the string length input
            if (Device.RuntimePlatform.Equals("Android") && maxLenght != Int32.MaxValue)
            {
                var lengthValidator = new EntryLengthValidatorBehavior()
                {
                    MaxLength = maxLenght
                };

                validableEntry.ExtendedEntry.Behaviors.Add(lengthValidator);
            }


            if (replaceCommasWithDots)
            {
                // Text is rewritten only when the current culture uses a comma as its decimal
                // separator, so under de-DE typing 3,5 becomes 3.5. The rewrite raises TextChanged
                // again, but that pass finds no commas.
                validableEntry.ExtendedEntry.TextChanged += (sender, args) =>
                {
                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                        validableEntry.ExtendedEntry.Text = validableEntry.ExtendedEntry.Text?.Replace(",", ".");
                };
            }

            // Caller behaviours go on the ValidableEntry wrapper, not on the inner ExtendedEntry.
            // A null list adds nothing.
            behaviors?.ForEach(validableEntry.Behaviors.Add);


            // The view-model property name is the given prefix plus EntryText, so "Email" binds to
            // EmailEntryText.
            validableEntry.ExtendedEntry.SetBinding(Entry.TextProperty, new Binding(bindablePropertyString + "EntryText", BindingMode.TwoWay));

            return validableEntry;
        }

        protected ValidationBehavior GetIpAddressBehaviour(ValidationGroupBehavior validationGroupBehavior = null)
        {
            // Each call creates a new behaviour, so every entry gets its own instance. Group stays
            // null when no group is passed.
            return new ValidationBehavior
            {
                PropertyName = nameof(Entry.Text),
                Group = validationGroupBehavior,
                Validators =
                {
                    new FormatValidator
                        {
                            Format = UIConstants.IpAddressRegEx
                        }
                }
            };
        }

        /// <summary>
        /// Same shape as the other helpers, but with a NotEmptyValidator in place of a format
        /// pattern.
        /// </summary>
        protected ValidationBehavior GetNotEmptyBehaviour(ValidationGroupBehavior validationGroupBehavior = null)
        {
            return new ValidationBehavior
            {
                PropertyName = nameof(Entry.Text),
                Group = validationGroupBehavior,
                Validators =
                {
                    new NotEmptyValidator()
                }
            };
        }

        protected ValidationBehavior GetEmailBehaviour(ValidationGroupBehavior validationGroupBehavior = null)
        {
            return new ValidationBehavior
            {
                PropertyName = nameof(Entry.Text),
                Group = validationGroupBehavior,
                Validators =
                {
                    new FormatValidator
                    {
                        Format = UIConstants.EmailRegEx
                    }
                }
            };
        }

        protected ValidationBehavior GetPhoneNumberBehaviour(ValidationGroupBehavior validationGroupBehavior = null)
        {
            return new ValidationBehavior
            {
                PropertyName = nameof(Entry.Text),
                Group = validationGroupBehavior,
                Validators =
                {
                    new FormatValidator
                    {
                        Format = UIConstants.PhoneNumberRegEx
                    }
                }
            };
        }
    }
}
