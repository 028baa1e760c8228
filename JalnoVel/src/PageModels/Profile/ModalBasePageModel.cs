/*
 * Base page model for modal pages built around a carousel, with Close, Previous and Done commands
 * for subclasses to assign and a flag that enables Done. Position changes are pushed to an Rx
 * subject, which GetCarouselPositionSubject exposes read-only, and to the
 * OnCarouselPositionChanged hook. A finished scroll reaches OnCarouselScrolled one second later on
 * the main thread. Subclasses override the two empty hooks to react.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Resources;
using JalnoVel.Services;
using static JalnoVel.Services.RestService.RestServices;
using JalnoVel.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalnoVel.Pages;
using JalnoVel.PageModels.Profile;

namespace JalnoVel.PageModels.Profile
{
    public class ModalBasePageModel : CommonBasePageModel
    {
        #region --Attributes--
        private int _carouselPosition;
        private bool _donePageButtonIsEnabled;
        private ICommand _closePageButtonCommand;
        private ICommand _previousPageButtonCommand;
        private ICommand _donePageButtonCommand;
        private bool _carouselScrolled;

        /// <summary>
        /// The field is public, so other code can also push values into the subject;
        /// GetCarouselPositionSubject wraps it with AsObservable for code that should only listen.
        /// </summary>
        public Subject<int> CarouselPositionSubject;
        #endregion


        #region --Properties--
        public int CarouselPosition
        {
            get => _carouselPosition;
            set
            {
                // Notification fires when the value changes or whenever the stored value is 0. So
                // setting 0 twice notifies twice, while setting 2 twice notifies once. It runs
                // before the field is stored, so a handler that reads CarouselPosition still sees
                // the old value.
                if (_carouselPosition == 0 || _carouselPosition != value) {
                    CarouselPositionSubject.OnNext(value);
                    OnCarouselPositionChanged(value);
                }

                _carouselPosition = value;
                RaisePropertyChanged(nameof(CarouselPosition));
            }
        }

        public bool DonePageButtonIsEnabled
        {
            get => _donePageButtonIsEnabled;
            set
            {
                _donePageButtonIsEnabled = value;
                RaisePropertyChanged(nameof(DonePageButtonIsEnabled));
            }
        }

        public ICommand ClosePageButtonCommand
        {
            get => _closePageButtonCommand;
            set
            {
                _closePageButtonCommand = value;
                RaisePropertyChanged(nameof(ClosePageButtonCommand));
            }
        }

        public ICommand PreviousPageButtonCommand
        {
            get => _previousPageButtonCommand;
            set
            {
                _previousPageButtonCommand = value;
                RaisePropertyChanged(nameof(PreviousPageButtonCommand));
            }
        }

        public ICommand DonePageButtonCommand
        {
            get => _donePageButtonCommand;
            set
            {
                _donePageButtonCommand = value;
                RaisePropertyChanged(nameof(DonePageButtonCommand));
            }
        }

        public bool CarouselScrolled
        {
            get => _carouselScrolled;
            set
            {
                _carouselScrolled = value;

                if (value)
                {
                    // After a one-second delay the hook runs on the main thread with
                    // CarouselPosition as read at that moment, not as it was when the flag was
                    // set. Setting the flag to false schedules nothing.
                    Task.Delay(TimeSpan.FromMilliseconds(1000)).ContinueWith(_ =>
                        Device.BeginInvokeOnMainThread(() => OnCarouselScrolled(CarouselPosition)));
                }

                RaisePropertyChanged(nameof(CarouselScrolled));
            }
        }

        #endregion

        #region --Behaviours--

        public ModalBasePageModel(IContainer container) : base(container)
        {
            // The subject must exist before anything sets CarouselPosition, because that setter
            // calls OnNext on it.
            CarouselPositionSubject = new Subject<int>();
        }

        public IObservable<int> GetCarouselPositionSubject()
        {
            return CarouselPositionSubject.AsObservable();
        }

        protected virtual void OnCarouselPositionChanged(int position)
        {
        }

        protected virtual void OnCarouselScrolled(int position)
        {
        }

        #endregion
    }
}
