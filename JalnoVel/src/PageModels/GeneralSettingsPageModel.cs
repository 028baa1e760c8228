/*
 * Backs the general settings page: language, temperature unit, taptic feedback, push notifications
 * and app version. Init seeds each selection from CacheService. The constructor wires commands
 * that run after a bound selection changes and write it back to the cache. For push notifications
 * and language, the command first calls the server behind a progress HUD. If the server call
 * throws one of the two handled exception types, the error is shown and the selection reverts. The
 * close button and a back press both pop the page.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using static JalnoVel.Services.RestService.RestServices;
using Xamarin.Forms;

namespace JalnoVel.PageModels
{
    public class GeneralSettingsPageModel : CommonBasePageModel
    {
	    /// <summary>
	    /// Holds the last language known to be in effect: the cached one from Init, or the one
	    /// saved after a successful change. The language command restores LanguageSelectedItem from
	    /// it when the server call fails.
	    /// </summary>
	    private Language _prevLanguageSelectedItem;
	    private Language _languageSelectedItem;
	    public Language LanguageSelectedItem
	    {
		    get => _languageSelectedItem;
		    set
		    {
			    _languageSelectedItem = value;
			    RaisePropertyChanged(nameof(LanguageSelectedItem));
		    }
	    }
	    
	    private TemperatureUnitMeasure _temperatureUnitMeasureSelectedItem;
	    public TemperatureUnitMeasure UnitMeasureSelectedItem
	    {
		    get => _temperatureUnitMeasureSelectedItem;
		    set
		    {
			    _temperatureUnitMeasureSelectedItem = value;
			    RaisePropertyChanged(nameof(UnitMeasureSelectedItem));
		    }
	    }

	    private TapticFeedbackStatus _tapticFeedbackEnabled;
	    public TapticFeedbackStatus TapticFeedbackEnabled
	    {
		    get => _tapticFeedbackEnabled;
		    set
		    {
			    _tapticFeedbackEnabled = value;
			    RaisePropertyChanged(nameof(TapticFeedbackEnabled));
		    }
	    }
	    
	    private PushNotificationStatus _pushNotificationStatusSelectedItem;
	    public PushNotificationStatus PushNotificationStatusSelectedItem
	    {
		    get => _pushNotificationStatusSelectedItem;
		    set
		    {
			    _pushNotificationStatusSelectedItem = value;
			    RaisePropertyChanged(nameof(PushNotificationStatusSelectedItem));
		    }
	    }

	    private string _appVersion;

	    public string AppVersion
	    {
		    get => _appVersion;
		    set
		    {
			    _appVersion = value;
			    RaisePropertyChanged(nameof(AppVersion));
		    }
	    }

	    private ICommand _unitMeasureSelectedItemCommand;
	    public ICommand UnitMeasureSelectedItemCommand
	    {
		    get => _unitMeasureSelectedItemCommand;
		    set
		    {
			    _unitMeasureSelectedItemCommand = value;
			    RaisePropertyChanged(nameof(UnitMeasureSelectedItemCommand));
		    }
	    }
	    
	    private ICommand _tapticFeedbackEnabledCommand;
	    public ICommand TapticFeedbackEnabledCommand
	    {
		    get => _tapticFeedbackEnabledCommand;
		    set
		    {
			    _tapticFeedbackEnabledCommand = value;
			    RaisePropertyChanged(nameof(TapticFeedbackEnabledCommand));
		    }
	    }
        
        private ICommand _pushNotificationStatusSelectedItemCommand;
	    public ICommand PushNotificationStatusSelectedItemCommand
	    {
		    get => _pushNotificationStatusSelectedItemCommand;
		    set
		    {
			    _pushNotificationStatusSelectedItemCommand = value;
			    RaisePropertyChanged(nameof(PushNotificationStatusSelectedItemCommand));
		    }
	    }
	    
	    private ICommand _languageSelectedItemCommand;
	    public ICommand LanguageSelectedItemCommand
	    {
		    get => _languageSelectedItemCommand;
		    set
		    {
			    _languageSelectedItemCommand = value;
			    RaisePropertyChanged(nameof(LanguageSelectedItemCommand));
		    }
	    }
	    
	    private ICommand _closePageButtonCommand;
	    public ICommand ClosePageButtonCommand
	    {
		    get => _closePageButtonCommand;
		    set
		    {
			    _closePageButtonCommand = value;
			    RaisePropertyChanged(nameof(ClosePageButtonCommand));
		    }
	    }

	    public GeneralSettingsPageModel(IContainer container) : base(container)
	    {
		    // Switches on the already-updated selection: ACTIVE registers the cached device token
		    // for the current user, INACTIVE deletes it. On either handled exception, the cache
		    // flag and the selection are flipped back. For example, a failed enable leaves
		    // NotificationsActive false and the selection INACTIVE.
		    PushNotificationStatusSelectedItemCommand = new TKCommand(async () =>
		    {
			    switch (PushNotificationStatusSelectedItem)
			    {
				    case PushNotificationStatus.ACTIVE:
					    try
					    {
						    await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
						    
						    await RestServices.SaveNotificationTokenForCurrentDevice(CacheService.PushNotificationToken, DataService.User);
						    
						    // Only reached if the server call did not throw, so the cache flag is
						    // never set to active on a failed registration.
						    CacheService.NotificationsActive = true;
						    
						    await Hud.Instance.Dismiss();
					    }
					    catch (RestServices.RestServicesException ex)
					    {
						    await HandleApiError(ex);

						    CacheService.NotificationsActive = false;
						    PushNotificationStatusSelectedItem = PushNotificationStatus.INACTIVE;
					    }
					    catch (RestServices.MultipleCallsException ex)
					    {
						    await HandleMultipleCallsApiError(ex);
						    
						    CacheService.NotificationsActive = false;
						    PushNotificationStatusSelectedItem = PushNotificationStatus.INACTIVE;
					    }
					    break;
				    case PushNotificationStatus.INACTIVE:
					    try
					    {
						    await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
						    
						    await RestServices.DeleteNotificationTokenForCurrentDevice();
						    
						    // Likewise updated only after the token deletion succeeded.
						    CacheService.NotificationsActive = false;
						    await Hud.Instance.Dismiss();
					    }
					    catch (RestServices.RestServicesException ex)
					    {
						    await HandleApiError(ex);
						    
						    CacheService.NotificationsActive = true;
						    PushNotificationStatusSelectedItem = PushNotificationStatus.ACTIVE;
					    }
					    catch (RestServices.MultipleCallsException ex)
					    {
						    await HandleMultipleCallsApiError(ex);
						    
						    CacheService.NotificationsActive = true;
						    PushNotificationStatusSelectedItem = PushNotificationStatus.ACTIVE;
					    }
					    break;
			    }
		    });
		    
		    UnitMeasureSelectedItemCommand = new TKCommand(() =>
		    {
			    // The unit choice is kept locally only. There is no server call and no rollback
			    // path.
			    CacheService.CurrentTemperatureUnitMeasure = UnitMeasureSelectedItem;
		    });

		    TapticFeedbackEnabledCommand = new TKCommand(() =>
		    {
			    // Converts the two-state enum back to the bool kept in the cache. Any value other
			    // than ACTIVE is stored as false.
			    CacheService.TapticFeedbackEnabled = TapticFeedbackEnabled == TapticFeedbackStatus.ACTIVE;
		    });
        // Seeded in the constructor rather than in Init, unlike the other selections, so it
        // reflects the cache at construction time.
        TapticFeedbackEnabled = !CacheService.TapticFeedbackEnabled ? 
			    TapticFeedbackStatus.INACTIVE : TapticFeedbackStatus.ACTIVE;

		    LanguageSelectedItemCommand = new TKCommand(async () =>
		    {
			    await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
			    
			    try
			    {
				    // The server is updated first, then the app language locally. The rollback
				    // baseline moves only after both succeed, and the page is then popped.
				    await RestServices.SetCurrentLanguageSetting(EnumExtensions<Language>.GetEnumValueString(LanguageSelectedItem));
				    await SetAppLanguage(LanguageSelectedItem);

				    _prevLanguageSelectedItem = LanguageSelectedItem;
				    
				    await Hud.Instance.Dismiss();

				    await CoreMethods.PopPageModel(true, true);
			    }
			    catch (RestServices.RestServicesException ex)
			    {
				    // Reverting before the error is shown puts the picker back on the previous
				    // language while the error is displayed.
				    LanguageSelectedItem = _prevLanguageSelectedItem;
				    
				    await HandleApiError(ex);
			    }
			    catch (RestServices.MultipleCallsException ex)
			    {
				    LanguageSelectedItem = _prevLanguageSelectedItem;
				    
				    await HandleMultipleCallsApiError(ex);
			    }
		    });

		    ClosePageButtonCommand = new TKCommand(async () =>
		    {
			    await CoreMethods.PopPageModel(true, true);
		    });

		    // Relies on the base constructor having created the subject. Every back press pops the
		    // page, the same as the close button.
		    OnBackPressedSubject.Subscribe(async (value) =>
		    {
			    await CoreMethods.PopPageModel(true, true);
		    });
	    }

	    public override void Init(object initData)
	    {
		    base.Init(initData);

		    UnitMeasureSelectedItem = CacheService.CurrentTemperatureUnitMeasure;

		    // Both fields start from the same cached value, so a first failed change reverts to
		    // the language the app is actually using.
		    _prevLanguageSelectedItem = CacheService.Language;
		    LanguageSelectedItem = CacheService.Language;
		    
	     // The cached bool is mapped to the enum the picker binds to: true gives ACTIVE, false
	     // gives INACTIVE.
	     PushNotificationStatusSelectedItem = CacheService.NotificationsActive ? 
			    PushNotificationStatus.ACTIVE : PushNotificationStatus.INACTIVE;
	     
	     // The version string comes from the platform IAppInfo implementation resolved through
	     // DependencyService and is inserted into a localized format template.
	     AppVersion = string.Format(AppLocalizations.general_settings_page_app_version, DependencyService.Get<IAppInfo>().AppVersion());
	    }
    }
}
