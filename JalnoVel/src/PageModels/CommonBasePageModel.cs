/*
 * Adds bindable state and a back-press signal shared by page models built on this class. The
 * navigation-bar flag, header-loader flag and help command raise a change notification on every
 * set, even when the value is unchanged. The constructor creates the back-press subject before any
 * subclass constructor runs, so subclasses can subscribe to it there. Init then shows the
 * navigation bar and builds the help command, which opens a picker popup.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows.Input;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using static JalnoVel.Services.RestService.RestServices;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Picker = JalnoVel.Pages.Popups.Picker;

namespace JalnoVel.PageModels
{
    public class CommonBasePageModel : BasePageModel
    {
        private bool _navigationBarIsVisibile;
        private bool _headerBarLoaderIsRunning;
        private ICommand _helpButtonCommand;
        /// <summary>
        /// Subscribers receive a Unit value for each back press pushed through
        /// GetOnBackPressedSubject. Subclasses decide what that press does.
        /// </summary>
        public Subject<Unit> OnBackPressedSubject; 

        public bool NavigationBarIsVisibile
        {
            get => _navigationBarIsVisibile;
            set
            {
                _navigationBarIsVisibile = value;
                RaisePropertyChanged(nameof(NavigationBarIsVisibile));
            }
        }

        public bool HeaderBarLoaderIsRunning
        {
            get => _headerBarLoaderIsRunning;
            set
            {
                _headerBarLoaderIsRunning = value;
                RaisePropertyChanged(nameof(HeaderBarLoaderIsRunning));
            }
        }
        
        public ICommand HelpButtonCommand
        {
            get => _helpButtonCommand;
            set
            {
                _helpButtonCommand = value;
                RaisePropertyChanged(nameof(HelpButtonCommand));
            }
        }

        public CommonBasePageModel(IContainer container) : base(container)
        {
            OnBackPressedSubject = new Subject<Unit>();
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Called after base.Init, so the navigation bar is shown by default each time a page
            // model is initialised.
            NavigationBarIsVisibile = true;
            
            HelpButtonCommand = new TKCommand(async () =>
            {
                
                // The popup's lower options are two fixed literal strings rather than localized
                // resources, and its cancel text is red.
                Picker p = new Picker()
                {
                    CancelButtonImage = Resources.AppLocalizations.generic_cancel,
                    CancelButtonTextColor = Color.Red,
                    LowerOptions = new List<string>{
                        "First option",
                        "Second option"
                    }
                };
                // Pushed onto the Rg.Plugins.Popup stack above the current page.
                await PopupNavigation.Instance.PushAsync(p);
                
            });
        }
        
        public IObserver<Unit> GetOnBackPressedSubject()
        {
            // Wrapping the subject with AsObserver hands callers only OnNext/OnError/OnCompleted,
            // so they can push back presses but cannot subscribe through this reference.
            return OnBackPressedSubject.AsObserver();
        }
    }
}
