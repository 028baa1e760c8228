namespace JalnoVel.Resources {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppLocalizations {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppLocalizations() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JalnoVel.Resources.AppLocalizations", typeof(AppLocalizations).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string access_point_page_dhcp {
            get {
                return ResourceManager.GetString("access_point_page_dhcp", resourceCulture);
            }
        }
        
        internal static string access_point_page_dns_1 {
            get {
                return ResourceManager.GetString("access_point_page_dns_1", resourceCulture);
            }
        }
        
        internal static string access_point_page_dns_2 {
            get {
                return ResourceManager.GetString("access_point_page_dns_2", resourceCulture);
            }
        }
        
        internal static string access_point_page_gateway {
            get {
                return ResourceManager.GetString("access_point_page_gateway", resourceCulture);
            }
        }
        
        internal static string access_point_page_ip_address {
            get {
                return ResourceManager.GetString("access_point_page_ip_address", resourceCulture);
            }
        }
        
        internal static string access_point_page_manual {
            get {
                return ResourceManager.GetString("access_point_page_manual", resourceCulture);
            }
        }
        
        internal static string access_point_page_open_ios_wifi_networks_button {
            get {
                return ResourceManager.GetString("access_point_page_open_ios_wifi_networks_button", resourceCulture);
            }
        }
        
        internal static string access_point_page_open_ios_wifi_networks_header {
            get {
                return ResourceManager.GetString("access_point_page_open_ios_wifi_networks_header", resourceCulture);
            }
        }
        
        internal static string access_point_page_password {
            get {
                return ResourceManager.GetString("access_point_page_password", resourceCulture);
            }
        }
        
        internal static string access_point_page_selection_thermostat_thermoice_wifi {
            get {
                return ResourceManager.GetString("access_point_page_selection_thermostat_thermoice_wifi", resourceCulture);
            }
        }
        
        internal static string access_point_page_selection_thermostat_wifi {
            get {
                return ResourceManager.GetString("access_point_page_selection_thermostat_wifi", resourceCulture);
            }
        }
        
        internal static string access_point_page_ssid {
            get {
                return ResourceManager.GetString("access_point_page_ssid", resourceCulture);
            }
        }
        
        internal static string access_point_page_subnet_mask {
            get {
                return ResourceManager.GetString("access_point_page_subnet_mask", resourceCulture);
            }
        }
        
        internal static string access_point_page_title {
            get {
                return ResourceManager.GetString("access_point_page_title", resourceCulture);
            }
        }
        
        internal static string access_point_page_wifi_network_configuration {
            get {
                return ResourceManager.GetString("access_point_page_wifi_network_configuration", resourceCulture);
            }
        }
        
        internal static string analytics_page_daily {
            get {
                return ResourceManager.GetString("analytics_page_daily", resourceCulture);
            }
        }
        
        internal static string analytics_page_humidity {
            get {
                return ResourceManager.GetString("analytics_page_humidity", resourceCulture);
            }
        }
        
        internal static string analytics_page_ignitions {
            get {
                return ResourceManager.GetString("analytics_page_ignitions", resourceCulture);
            }
        }
        
        internal static string analytics_page_monthly {
            get {
                return ResourceManager.GetString("analytics_page_monthly", resourceCulture);
            }
        }
        
        internal static string analytics_page_temperature {
            get {
                return ResourceManager.GetString("analytics_page_temperature", resourceCulture);
            }
        }
        
        internal static string analytics_page_weekly {
            get {
                return ResourceManager.GetString("analytics_page_weekly", resourceCulture);
            }
        }
        
        internal static string analytics_page_yearly {
            get {
                return ResourceManager.GetString("analytics_page_yearly", resourceCulture);
            }
        }
        
        internal static string api_error_default_message {
            get {
                return ResourceManager.GetString("api_error_default_message", resourceCulture);
            }
        }
        
        internal static string api_error_network_forbidden {
            get {
                return ResourceManager.GetString("api_error_network_forbidden", resourceCulture);
            }
        }
        
        internal static string api_error_network_timeout {
            get {
                return ResourceManager.GetString("api_error_network_timeout", resourceCulture);
            }
        }
        
        internal static string api_error_network_unreachable {
            get {
                return ResourceManager.GetString("api_error_network_unreachable", resourceCulture);
            }
        }
        
        internal static string api_server_error_failed_all_operations {
            get {
                return ResourceManager.GetString("api_server_error_failed_all_operations", resourceCulture);
            }
        }
        
        internal static string api_server_error_failed_operations {
            get {
                return ResourceManager.GetString("api_server_error_failed_operations", resourceCulture);
            }
        }
        
        internal static string api_server_error_generic {
            get {
                return ResourceManager.GetString("api_server_error_generic", resourceCulture);
            }
        }
        
        internal static string auxtemperaturesensorfunction_ambient_gw10800 {
            get {
                return ResourceManager.GetString("auxtemperaturesensorfunction_ambient_gw10800", resourceCulture);
            }
        }
        
        internal static string auxtemperaturesensorfunction_ambient_gw1x900 {
            get {
                return ResourceManager.GetString("auxtemperaturesensorfunction_ambient_gw1x900", resourceCulture);
            }
        }
        
        internal static string auxtemperaturesensorfunction_disabled {
            get {
                return ResourceManager.GetString("auxtemperaturesensorfunction_disabled", resourceCulture);
            }
        }
        
        internal static string auxtemperaturesensorfunction_floor_gw10800 {
            get {
                return ResourceManager.GetString("auxtemperaturesensorfunction_floor_gw10800", resourceCulture);
            }
        }
        
        internal static string configuration_esp_touch_not_wifi_connected {
            get {
                return ResourceManager.GetString("configuration_esp_touch_not_wifi_connected", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_esp_touch {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_esp_touch", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_esp_touch_popup_message {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_esp_touch_popup_message", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_parameters_not_applied {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_parameters_not_applied", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_add_manual_ssid {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_add_manual_ssid", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_connection_error {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_connection_error", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_connection_error_1 {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_connection_error_1", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_popup_message {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_popup_message", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_success {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_success", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wifi_writing_error {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wifi_writing_error", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wps {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wps", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_config_wps_popup_message {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_config_wps_popup_message", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_no_thermoice_wifi_found {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_no_thermoice_wifi_found", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_no_wifi_found {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_no_wifi_found", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_request_permission_popup_message {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_request_permission_popup_message", resourceCulture);
            }
        }
        
        internal static string configuration_thermostat_page_subtitle {
            get {
                return ResourceManager.GetString("configuration_thermostat_page_subtitle", resourceCulture);
            }
        }
        
        internal static string controlalgoritm_onoff {
            get {
                return ResourceManager.GetString("controlalgoritm_onoff", resourceCulture);
            }
        }
        
        internal static string controlalgoritm_pi {
            get {
                return ResourceManager.GetString("controlalgoritm_pi", resourceCulture);
            }
        }
        
        internal static string coolheatmode_cool {
            get {
                return ResourceManager.GetString("coolheatmode_cool", resourceCulture);
            }
        }
        
        internal static string coolheatmode_heat {
            get {
                return ResourceManager.GetString("coolheatmode_heat", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_installation_detail_label_1 {
            get {
                return ResourceManager.GetString("discovery_page_add_installation_detail_label_1", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_installation_detail_label_2 {
            get {
                return ResourceManager.GetString("discovery_page_add_installation_detail_label_2", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_installation_entry_label {
            get {
                return ResourceManager.GetString("discovery_page_add_installation_entry_label", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_installation_location_search_placeholder {
            get {
                return ResourceManager.GetString("discovery_page_add_installation_location_search_placeholder", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_installation_no_places_result {
            get {
                return ResourceManager.GetString("discovery_page_add_installation_no_places_result", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_new_installation_same_name {
            get {
                return ResourceManager.GetString("discovery_page_add_new_installation_same_name", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_thermostat_entry_label {
            get {
                return ResourceManager.GetString("discovery_page_add_thermostat_entry_label", resourceCulture);
            }
        }
        
        internal static string discovery_page_add_thermostat_title {
            get {
                return ResourceManager.GetString("discovery_page_add_thermostat_title", resourceCulture);
            }
        }
        
        internal static string discovery_page_create_installation_title {
            get {
                return ResourceManager.GetString("discovery_page_create_installation_title", resourceCulture);
            }
        }
        
        internal static string discovery_page_installation_and_thermostat_create_message {
            get {
                return ResourceManager.GetString("discovery_page_installation_and_thermostat_create_message", resourceCulture);
            }
        }
        
        internal static string discovery_page_installation_selection_label {
            get {
                return ResourceManager.GetString("discovery_page_installation_selection_label", resourceCulture);
            }
        }
        
        internal static string discovery_page_installation_selection_new_installation {
            get {
                return ResourceManager.GetString("discovery_page_installation_selection_new_installation", resourceCulture);
            }
        }
        
        internal static string discovery_page_request_location_permission_popup_message {
            get {
                return ResourceManager.GetString("discovery_page_request_location_permission_popup_message", resourceCulture);
            }
        }
        
        internal static string discovery_page_search_thermostats_configure_new_thermostat {
            get {
                return ResourceManager.GetString("discovery_page_search_thermostats_configure_new_thermostat", resourceCulture);
            }
        }
        
        internal static string discovery_page_search_thermostats_search_field {
            get {
                return ResourceManager.GetString("discovery_page_search_thermostats_search_field", resourceCulture);
            }
        }
        
        internal static string discovery_page_search_thermostats_title {
            get {
                return ResourceManager.GetString("discovery_page_search_thermostats_title", resourceCulture);
            }
        }
        
        internal static string discovery_page_select_users_title {
            get {
                return ResourceManager.GetString("discovery_page_select_users_title", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostat_already_used_name_error_message {
            get {
                return ResourceManager.GetString("discovery_page_thermostat_already_used_name_error_message", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostat_create_message {
            get {
                return ResourceManager.GetString("discovery_page_thermostat_create_message", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostat_item_no_installation {
            get {
                return ResourceManager.GetString("discovery_page_thermostat_item_no_installation", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostats_in_installations {
            get {
                return ResourceManager.GetString("discovery_page_thermostats_in_installations", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostats_not_allowed_many {
            get {
                return ResourceManager.GetString("discovery_page_thermostats_not_allowed_many", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostats_not_allowed_multiple {
            get {
                return ResourceManager.GetString("discovery_page_thermostats_not_allowed_multiple", resourceCulture);
            }
        }
        
        internal static string discovery_page_thermostats_not_allowed_single {
            get {
                return ResourceManager.GetString("discovery_page_thermostats_not_allowed_single", resourceCulture);
            }
        }
        
        internal static string discovery_page_users_selection_admin_multiple {
            get {
                return ResourceManager.GetString("discovery_page_users_selection_admin_multiple", resourceCulture);
            }
        }
        
        internal static string discovery_page_users_selection_admin_single {
            get {
                return ResourceManager.GetString("discovery_page_users_selection_admin_single", resourceCulture);
            }
        }
        
        internal static string discovery_page_users_selection_label {
            get {
                return ResourceManager.GetString("discovery_page_users_selection_label", resourceCulture);
            }
        }
        
        internal static string edit_password_title {
            get {
                return ResourceManager.GetString("edit_password_title", resourceCulture);
            }
        }
        
        internal static string edit_user_data_title {
            get {
                return ResourceManager.GetString("edit_user_data_title", resourceCulture);
            }
        }
        
        internal static string error {
            get {
                return ResourceManager.GetString("error", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_configuration_in_progress {
            get {
                return ResourceManager.GetString("esp_touch_page_configuration_in_progress", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_insert_password {
            get {
                return ResourceManager.GetString("esp_touch_page_insert_password", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_popup_failure_message {
            get {
                return ResourceManager.GetString("esp_touch_page_popup_failure_message", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_popup_success_message {
            get {
                return ResourceManager.GetString("esp_touch_page_popup_success_message", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_selection_wifi {
            get {
                return ResourceManager.GetString("esp_touch_page_selection_wifi", resourceCulture);
            }
        }
        
        internal static string esp_touch_page_title {
            get {
                return ResourceManager.GetString("esp_touch_page_title", resourceCulture);
            }
        }
        
        internal static string friday {
            get {
                return ResourceManager.GetString("friday", resourceCulture);
            }
        }
        
        internal static string gender_female {
            get {
                return ResourceManager.GetString("gender_female", resourceCulture);
            }
        }
        
        internal static string gender_male {
            get {
                return ResourceManager.GetString("gender_male", resourceCulture);
            }
        }
        
        internal static string general_settings_page_app_version {
            get {
                return ResourceManager.GetString("general_settings_page_app_version", resourceCulture);
            }
        }
        
        internal static string general_settings_page_language {
            get {
                return ResourceManager.GetString("general_settings_page_language", resourceCulture);
            }
        }
        
        internal static string general_settings_page_push_notifications {
            get {
                return ResourceManager.GetString("general_settings_page_push_notifications", resourceCulture);
            }
        }
        
        internal static string general_settings_page_taptic_feedback {
            get {
                return ResourceManager.GetString("general_settings_page_taptic_feedback", resourceCulture);
            }
        }
        
        internal static string general_settings_page_title {
            get {
                return ResourceManager.GetString("general_settings_page_title", resourceCulture);
            }
        }
        
        internal static string general_settings_page_uom {
            get {
                return ResourceManager.GetString("general_settings_page_uom", resourceCulture);
            }
        }
        
        internal static string generic_cancel {
            get {
                return ResourceManager.GetString("generic_cancel", resourceCulture);
            }
        }
        
        internal static string generic_close_app_message {
            get {
                return ResourceManager.GetString("generic_close_app_message", resourceCulture);
            }
        }
        
        internal static string generic_cool {
            get {
                return ResourceManager.GetString("generic_cool", resourceCulture);
            }
        }
        
        internal static string generic_delete {
            get {
                return ResourceManager.GetString("generic_delete", resourceCulture);
            }
        }
        
        internal static string generic_execute {
            get {
                return ResourceManager.GetString("generic_execute", resourceCulture);
            }
        }
        
        internal static string generic_heat {
            get {
                return ResourceManager.GetString("generic_heat", resourceCulture);
            }
        }
        
        internal static string generic_hidden {
            get {
                return ResourceManager.GetString("generic_hidden", resourceCulture);
            }
        }
        
        internal static string generic_hide {
            get {
                return ResourceManager.GetString("generic_hide", resourceCulture);
            }
        }
        
        internal static string generic_logout {
            get {
                return ResourceManager.GetString("generic_logout", resourceCulture);
            }
        }
        
        internal static string generic_meters {
            get {
                return ResourceManager.GetString("generic_meters", resourceCulture);
            }
        }
        
        internal static string generic_next {
            get {
                return ResourceManager.GetString("generic_next", resourceCulture);
            }
        }
        
        internal static string generic_not_available {
            get {
                return ResourceManager.GetString("generic_not_available", resourceCulture);
            }
        }
        
        internal static string generic_off {
            get {
                return ResourceManager.GetString("generic_off", resourceCulture);
            }
        }
        
        internal static string generic_on {
            get {
                return ResourceManager.GetString("generic_on", resourceCulture);
            }
        }
        
        internal static string generic_operating_mode_auto {
            get {
                return ResourceManager.GetString("generic_operating_mode_auto", resourceCulture);
            }
        }
        
        internal static string generic_operation_in_progress {
            get {
                return ResourceManager.GetString("generic_operation_in_progress", resourceCulture);
            }
        }
        
        internal static string generic_retry {
            get {
                return ResourceManager.GetString("generic_retry", resourceCulture);
            }
        }
        
        internal static string generic_search_address {
            get {
                return ResourceManager.GetString("generic_search_address", resourceCulture);
            }
        }
        
        internal static string generic_search_in_progress {
            get {
                return ResourceManager.GetString("generic_search_in_progress", resourceCulture);
            }
        }
        
        internal static string generic_wait {
            get {
                return ResourceManager.GetString("generic_wait", resourceCulture);
            }
        }
        
        internal static string geofence_notification_popup_message {
            get {
                return ResourceManager.GetString("geofence_notification_popup_message", resourceCulture);
            }
        }
        
        internal static string geofence_notification_popup_message_enter_action {
            get {
                return ResourceManager.GetString("geofence_notification_popup_message_enter_action", resourceCulture);
            }
        }
        
        internal static string geofence_notification_popup_message_exit_action {
            get {
                return ResourceManager.GetString("geofence_notification_popup_message_exit_action", resourceCulture);
            }
        }
        
        internal static string geofence_notification_text {
            get {
                return ResourceManager.GetString("geofence_notification_text", resourceCulture);
            }
        }
        
        internal static string geofence_notification_ticker {
            get {
                return ResourceManager.GetString("geofence_notification_ticker", resourceCulture);
            }
        }
        
        internal static string geofence_notification_title {
            get {
                return ResourceManager.GetString("geofence_notification_title", resourceCulture);
            }
        }
        
        internal static string geofencingenabling_administrationonly {
            get {
                return ResourceManager.GetString("geofencingenabling_administrationonly", resourceCulture);
            }
        }
        
        internal static string geofencingenabling_allusers {
            get {
                return ResourceManager.GetString("geofencingenabling_allusers", resourceCulture);
            }
        }
        
        internal static string geofencingenabling_disabled {
            get {
                return ResourceManager.GetString("geofencingenabling_disabled", resourceCulture);
            }
        }
        
        internal static string geofencinghomeaction_noaction {
            get {
                return ResourceManager.GetString("geofencinghomeaction_noaction", resourceCulture);
            }
        }
        
        internal static string geofencinghomeaction_setmode {
            get {
                return ResourceManager.GetString("geofencinghomeaction_setmode", resourceCulture);
            }
        }
        
        internal static string geofencinghomeaction_setpreviousmode {
            get {
                return ResourceManager.GetString("geofencinghomeaction_setpreviousmode", resourceCulture);
            }
        }
        
        internal static string geofencingpushnotificationenabling_allow {
            get {
                return ResourceManager.GetString("geofencingpushnotificationenabling_allow", resourceCulture);
            }
        }
        
        internal static string geofencingpushnotificationenabling_deny {
            get {
                return ResourceManager.GetString("geofencingpushnotificationenabling_deny", resourceCulture);
            }
        }
        
        internal static string home_page_add_thermostat {
            get {
                return ResourceManager.GetString("home_page_add_thermostat", resourceCulture);
            }
        }
        
        internal static string home_page_delete_installation_popup_message {
            get {
                return ResourceManager.GetString("home_page_delete_installation_popup_message", resourceCulture);
            }
        }
        
        internal static string home_page_empty_list_bottom {
            get {
                return ResourceManager.GetString("home_page_empty_list_bottom", resourceCulture);
            }
        }
        
        internal static string home_page_empty_list_top {
            get {
                return ResourceManager.GetString("home_page_empty_list_top", resourceCulture);
            }
        }
        
        internal static string home_page_installations_list {
            get {
                return ResourceManager.GetString("home_page_installations_list", resourceCulture);
            }
        }
        
        internal static string home_page_installations_list_select {
            get {
                return ResourceManager.GetString("home_page_installations_list_select", resourceCulture);
            }
        }
        
        internal static string home_page_thermostat_count_label {
            get {
                return ResourceManager.GetString("home_page_thermostat_count_label", resourceCulture);
            }
        }
        
        internal static string home_page_thermostat_not_found_label {
            get {
                return ResourceManager.GetString("home_page_thermostat_not_found_label", resourceCulture);
            }
        }
        
        internal static string home_page_thermostats_list {
            get {
                return ResourceManager.GetString("home_page_thermostats_list", resourceCulture);
            }
        }
        
        internal static string home_page_welcome {
            get {
                return ResourceManager.GetString("home_page_welcome", resourceCulture);
            }
        }
        
        internal static string humidityregulationmode_dehumidification {
            get {
                return ResourceManager.GetString("humidityregulationmode_dehumidification", resourceCulture);
            }
        }
        
        internal static string humidityregulationmode_disabled {
            get {
                return ResourceManager.GetString("humidityregulationmode_disabled", resourceCulture);
            }
        }
        
        internal static string humidityregulationmode_humidification {
            get {
                return ResourceManager.GetString("humidityregulationmode_humidification", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_add_user_admin {
            get {
                return ResourceManager.GetString("installation_settings_page_add_user_admin", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_add_user_confirm_popup_message {
            get {
                return ResourceManager.GetString("installation_settings_page_add_user_confirm_popup_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_add_user_header {
            get {
                return ResourceManager.GetString("installation_settings_page_add_user_header", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_add_user_select_thermostats {
            get {
                return ResourceManager.GetString("installation_settings_page_add_user_select_thermostats", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_add_user_title {
            get {
                return ResourceManager.GetString("installation_settings_page_add_user_title", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_edit_intallation_confirm_popup_message {
            get {
                return ResourceManager.GetString("installation_settings_page_edit_intallation_confirm_popup_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_geofencing_description {
            get {
                return ResourceManager.GetString("installation_settings_page_geofencing_description", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_geofencing_radius_description {
            get {
                return ResourceManager.GetString("installation_settings_page_geofencing_radius_description", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_geofencing_search {
            get {
                return ResourceManager.GetString("installation_settings_page_geofencing_search", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_geofencing_title {
            get {
                return ResourceManager.GetString("installation_settings_page_geofencing_title", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_remove_installation_message {
            get {
                return ResourceManager.GetString("installation_settings_page_remove_installation_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_remove_installation_no_superuser_but_users_warning_message {
            get {
                return ResourceManager.GetString("installation_settings_page_remove_installation_no_superuser_but_users_warning_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_remove_installation_progress_message {
            get {
                return ResourceManager.GetString("installation_settings_page_remove_installation_progress_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_add_user {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_add_user", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_edit_name {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_edit_name", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_edit_name_label {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_edit_name_label", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_delete_user {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_delete_user", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_delete_user_message {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_delete_user_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_grant_admin {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_grant_admin", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_grant_admin_message {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_grant_admin_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_revoke_admin {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_revoke_admin", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_revoke_admin_message {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_revoke_admin_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_menu_thermostat_list {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_menu_thermostat_list", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_remove_installation {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_remove_installation", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_settings_user_list {
            get {
                return ResourceManager.GetString("installation_settings_page_settings_user_list", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_header {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_header", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_join_popup_message {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_join_popup_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_remove_all {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_remove_all", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_remove_all_popup_message {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_remove_all_popup_message", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_select_all {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_select_all", resourceCulture);
            }
        }
        
        internal static string installation_settings_page_thermostat_list_title {
            get {
                return ResourceManager.GetString("installation_settings_page_thermostat_list_title", resourceCulture);
            }
        }
        
        internal static string language_english {
            get {
                return ResourceManager.GetString("language_english", resourceCulture);
            }
        }
        
        internal static string language_french {
            get {
                return ResourceManager.GetString("language_french", resourceCulture);
            }
        }
        
        internal static string language_german {
            get {
                return ResourceManager.GetString("language_german", resourceCulture);
            }
        }
        
        internal static string language_italian {
            get {
                return ResourceManager.GetString("language_italian", resourceCulture);
            }
        }
        
        internal static string language_portoguese {
            get {
                return ResourceManager.GetString("language_portoguese", resourceCulture);
            }
        }
        
        internal static string language_romanian {
            get {
                return ResourceManager.GetString("language_romanian", resourceCulture);
            }
        }
        
        internal static string language_spanish {
            get {
                return ResourceManager.GetString("language_spanish", resourceCulture);
            }
        }
        
        internal static string loading {
            get {
                return ResourceManager.GetString("loading", resourceCulture);
            }
        }
        
        internal static string location_popup_error_message {
            get {
                return ResourceManager.GetString("location_popup_error_message", resourceCulture);
            }
        }
        
        internal static string locksettingsvalue_baseparametersunlocked {
            get {
                return ResourceManager.GetString("locksettingsvalue_baseparametersunlocked", resourceCulture);
            }
        }
        
        internal static string locksettingsvalue_locked {
            get {
                return ResourceManager.GetString("locksettingsvalue_locked", resourceCulture);
            }
        }
        
        internal static string locksettingsvalue_unlocked {
            get {
                return ResourceManager.GetString("locksettingsvalue_unlocked", resourceCulture);
            }
        }
        
        internal static string main_menu_general_settings {
            get {
                return ResourceManager.GetString("main_menu_general_settings", resourceCulture);
            }
        }
        
        internal static string main_menu_installation_settings {
            get {
                return ResourceManager.GetString("main_menu_installation_settings", resourceCulture);
            }
        }
        
        internal static string main_menu_installations_list {
            get {
                return ResourceManager.GetString("main_menu_installations_list", resourceCulture);
            }
        }
        
        internal static string main_menu_new_thermostat {
            get {
                return ResourceManager.GetString("main_menu_new_thermostat", resourceCulture);
            }
        }
        
        internal static string main_menu_thermoregulation_profiles {
            get {
                return ResourceManager.GetString("main_menu_thermoregulation_profiles", resourceCulture);
            }
        }
        
        internal static string main_menu_usage_statistics {
            get {
                return ResourceManager.GetString("main_menu_usage_statistics", resourceCulture);
            }
        }
        
        internal static string main_menu_user_profile {
            get {
                return ResourceManager.GetString("main_menu_user_profile", resourceCulture);
            }
        }
        
        internal static string mock_guest_room_thermostat {
            get {
                return ResourceManager.GetString("mock_guest_room_thermostat", resourceCulture);
            }
        }
        
        internal static string mock_hall_installation {
            get {
                return ResourceManager.GetString("mock_hall_installation", resourceCulture);
            }
        }
        
        internal static string mock_kitchen_thermostat {
            get {
                return ResourceManager.GetString("mock_kitchen_thermostat", resourceCulture);
            }
        }
        
        internal static string mock_living_room_thermostat {
            get {
                return ResourceManager.GetString("mock_living_room_thermostat", resourceCulture);
            }
        }
        
        internal static string monday {
            get {
                return ResourceManager.GetString("monday", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_cool {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_cool", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_cool_message {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_cool_message", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_delete {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_delete", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_heat {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_heat", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_heat_message {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_heat_message", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_menu_send_command {
            get {
                return ResourceManager.GetString("multiple_command_page_menu_send_command", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_mode_selector_header {
            get {
                return ResourceManager.GetString("multiple_command_page_mode_selector_header", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_permission {
            get {
                return ResourceManager.GetString("multiple_command_page_permission", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_select_thermostats {
            get {
                return ResourceManager.GetString("multiple_command_page_select_thermostats", resourceCulture);
            }
        }
        
        internal static string multiple_command_page_send_multiple_command {
            get {
                return ResourceManager.GetString("multiple_command_page_send_multiple_command", resourceCulture);
            }
        }
        
        internal static string no {
            get {
                return ResourceManager.GetString("no", resourceCulture);
            }
        }
        
        internal static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        internal static string popup_generic_error {
            get {
                return ResourceManager.GetString("popup_generic_error", resourceCulture);
            }
        }
        
        internal static string push_notification_status_active {
            get {
                return ResourceManager.GetString("push_notification_status_active", resourceCulture);
            }
        }
        
        internal static string push_notification_status_inactive {
            get {
                return ResourceManager.GetString("push_notification_status_inactive", resourceCulture);
            }
        }
        
        internal static string saturday {
            get {
                return ResourceManager.GetString("saturday", resourceCulture);
            }
        }
        
        internal static string setting_antifreeze {
            get {
                return ResourceManager.GetString("setting_antifreeze", resourceCulture);
            }
        }
        
        internal static string setting_comfort {
            get {
                return ResourceManager.GetString("setting_comfort", resourceCulture);
            }
        }
        
        internal static string setting_cool_high_temperature_protection {
            get {
                return ResourceManager.GetString("setting_cool_high_temperature_protection", resourceCulture);
            }
        }
        
        internal static string setting_economy {
            get {
                return ResourceManager.GetString("setting_economy", resourceCulture);
            }
        }
        
        internal static string setting_precomfort {
            get {
                return ResourceManager.GetString("setting_precomfort", resourceCulture);
            }
        }
        
        internal static string settings_page_installation_settings_title {
            get {
                return ResourceManager.GetString("settings_page_installation_settings_title", resourceCulture);
            }
        }
        
        internal static string settings_page_title {
            get {
                return ResourceManager.GetString("settings_page_title", resourceCulture);
            }
        }
        
        internal static string sunday {
            get {
                return ResourceManager.GetString("sunday", resourceCulture);
            }
        }
        
        internal static string taptic_feedback_status_active {
            get {
                return ResourceManager.GetString("taptic_feedback_status_active", resourceCulture);
            }
        }
        
        internal static string taptic_feedback_status_inactive {
            get {
                return ResourceManager.GetString("taptic_feedback_status_inactive", resourceCulture);
            }
        }
        
        internal static string temperature_popup_picker_header_range_title {
            get {
                return ResourceManager.GetString("temperature_popup_picker_header_range_title", resourceCulture);
            }
        }
        
        internal static string thermoicemode_auto {
            get {
                return ResourceManager.GetString("thermoicemode_auto", resourceCulture);
            }
        }
        
        internal static string thermoicemode_comfort {
            get {
                return ResourceManager.GetString("thermoicemode_comfort", resourceCulture);
            }
        }
        
        internal static string thermoicemode_economy {
            get {
                return ResourceManager.GetString("thermoicemode_economy", resourceCulture);
            }
        }
        
        internal static string thermoicemode_manual {
            get {
                return ResourceManager.GetString("thermoicemode_manual", resourceCulture);
            }
        }
        
        internal static string thermoicemode_none {
            get {
                return ResourceManager.GetString("thermoicemode_none", resourceCulture);
            }
        }
        
        internal static string thermoicemode_off {
            get {
                return ResourceManager.GetString("thermoicemode_off", resourceCulture);
            }
        }
        
        internal static string thermoicemode_precomfort {
            get {
                return ResourceManager.GetString("thermoicemode_precomfort", resourceCulture);
            }
        }
        
        internal static string thermoregulation_profile_summer {
            get {
                return ResourceManager.GetString("thermoregulation_profile_summer", resourceCulture);
            }
        }
        
        internal static string thermoregulation_profile_winter {
            get {
                return ResourceManager.GetString("thermoregulation_profile_winter", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_coolonly {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_coolonly", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_coolonly_description {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_coolonly_description", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatcoolfourways {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatcoolfourways", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatcoolfourways_description {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatcoolfourways_description", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatcooltwoways {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatcooltwoways", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatcooltwoways_description {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatcooltwoways_description", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatonly {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatonly", resourceCulture);
            }
        }
        
        internal static string thermoregulationalgorithm_heatonly_description {
            get {
                return ResourceManager.GetString("thermoregulationalgorithm_heatonly_description", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_control_algorithm_bandwidth {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_control_algorithm_bandwidth", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_control_algorithm_cycle_time {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_control_algorithm_cycle_time", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_control_algorithm_hysteresis {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_control_algorithm_hysteresis", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_control_algorithm_integration_time {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_control_algorithm_integration_time", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_control_algorithm_title {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_control_algorithm_title", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_audio {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_audio", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_audio_buzzer_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_audio_buzzer_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_audio_buzzer_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_audio_buzzer_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_backlight {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_backlight", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_display {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_display", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_measure_unit {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_measure_unit", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_proximity_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_proximity_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_proximity_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_proximity_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_standby {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_standby", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_standby_alternate_display_circular {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_standby_alternate_display_circular", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_standby_alternate_display_last {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_standby_alternate_display_last", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_standby_energy_saving_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_standby_energy_saving_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_display_audio_standby_energy_saving_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_display_audio_standby_energy_saving_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_action_enter_picker_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_action_enter_picker_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_action_exit_picker_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_action_exit_picker_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_activation {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_activation", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_button {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_button", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_description {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_description", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_devices_list_current_device {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_devices_list_current_device", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_devices_list_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_devices_list_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_disabled_message {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_disabled_message", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_enabling_device_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_enabling_device_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_enabling_device_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_enabling_device_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_enter_home_action {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_enter_home_action", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_exit_home_action {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_exit_home_action", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_push_notification {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_push_notification", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_geofencing_title {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_geofencing_title", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_hotel_mode {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_hotel_mode", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_hotel_mode_disabled {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_hotel_mode_disabled", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_hotel_mode_enabled {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_hotel_mode_enabled", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_hotel_mode_setpoint_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_hotel_mode_setpoint_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_hotel_mode_setpoint_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_hotel_mode_setpoint_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_humidity_humidity_adjust_value {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_humidity_humidity_adjust_value", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_humidity_humidity_sensor {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_humidity_humidity_sensor", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_humidity_humidity_threshold {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_humidity_humidity_threshold", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_humidity_humidity_threshold_hysteresis {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_humidity_humidity_threshold_hysteresis", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_humidity_other {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_humidity_other", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_display_firmware_version {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_display_firmware_version", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_firmware_version {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_firmware_version", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_install_update {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_install_update", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_install_update_aborted {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_install_update_aborted", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_install_update_completed {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_install_update_completed", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_last_contact_time {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_last_contact_time", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_mac_address {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_mac_address", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_no_update {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_no_update", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_public_ip {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_public_ip", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_title {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_title", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_wifi_firmware_version {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_wifi_firmware_version", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_info_thermostat_wlan_ip {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_info_thermostat_wlan_ip", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_adjust_value_header {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_adjust_value_header", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_adjust_value_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_adjust_value_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_algorithm_control {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_algorithm_control", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_aux {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_aux", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_aux_floor_picker {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_aux_floor_picker", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_aux_floor_sensor {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_aux_floor_sensor", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_aux_temperature_sensor {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_aux_temperature_sensor", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_aux_temperature_sensor_picker {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_aux_temperature_sensor_picker", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_operatin_mode {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_operatin_mode", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_operatin_mode_start_date_cool {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_operatin_mode_start_date_cool", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_operatin_mode_start_date_heat {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_operatin_mode_start_date_heat", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_operatin_mode_subheader {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_operatin_mode_subheader", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_preactivation {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_preactivation", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_preactivation_gradient {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_preactivation_gradient", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_temperature_preactivation_ignition {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_temperature_preactivation_ignition", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_algorithm {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_algorithm", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_controls {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_controls", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_display_audio {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_display_audio", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_confirm_popup_message {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_confirm_popup_message", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_label {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_label", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_lock_settings {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_lock_settings", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_other {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_other", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_temperature_control {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_temperature_control", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_umidity_control {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_umidity_control", resourceCulture);
            }
        }
        
        internal static string thermostat_advanced_settings_page_thermoregulation_umidity_control_disabled_alert {
            get {
                return ResourceManager.GetString("thermostat_advanced_settings_page_thermoregulation_umidity_control_disabled_alert", resourceCulture);
            }
        }
        
        internal static string thermostat_display_error_send_command {
            get {
                return ResourceManager.GetString("thermostat_display_error_send_command", resourceCulture);
            }
        }
        
        internal static string thermostat_display_no_thermoregulation_profile {
            get {
                return ResourceManager.GetString("thermostat_display_no_thermoregulation_profile", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_auto_hvac_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_auto_hvac_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_auto_temperature_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_auto_temperature_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_cool_off_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_cool_off_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_cooling {
            get {
                return ResourceManager.GetString("thermostat_display_view_cooling", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_description_manual {
            get {
                return ResourceManager.GetString("thermostat_display_view_description_manual", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_disconnected {
            get {
                return ResourceManager.GetString("thermostat_display_view_disconnected", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_heat_off_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_heat_off_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_heating {
            get {
                return ResourceManager.GetString("thermostat_display_view_heating", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_manual_setpoint_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_manual_setpoint_description", resourceCulture);
            }
        }
        
        internal static string thermostat_display_view_slave_description {
            get {
                return ResourceManager.GetString("thermostat_display_view_slave_description", resourceCulture);
            }
        }
        
        internal static string thermostat_name_max_length {
            get {
                return ResourceManager.GetString("thermostat_name_max_length", resourceCulture);
            }
        }
        
        internal static string thermostat_page_change_to__heat_message {
            get {
                return ResourceManager.GetString("thermostat_page_change_to__heat_message", resourceCulture);
            }
        }
        
        internal static string thermostat_page_change_to_cool_message {
            get {
                return ResourceManager.GetString("thermostat_page_change_to_cool_message", resourceCulture);
            }
        }
        
        internal static string thermostat_page_geofence_not_enabled {
            get {
                return ResourceManager.GetString("thermostat_page_geofence_not_enabled", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_add_interval {
            get {
                return ResourceManager.GetString("thermostat_settings_page_add_interval", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_advanced_settings {
            get {
                return ResourceManager.GetString("thermostat_settings_page_advanced_settings", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_begin_time {
            get {
                return ResourceManager.GetString("thermostat_settings_page_begin_time", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day_complete {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day_complete", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day_from {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day_from", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day_from_to_message {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day_from_to_message", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day_same_day_error {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day_same_day_error", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_day_to {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_day_to", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_copy_from {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_copy_from", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_copy_from_message {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_copy_from_message", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_error {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_error", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_from_complete {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_from_complete", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_from_wrong_role {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_from_wrong_role", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_only_one_thermostat_error {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_only_one_thermostat_error", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_send_to {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_send_to", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_send_to_message {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_send_to_message", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_to_complete {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_to_complete", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_copy_profile_to_wrong_role {
            get {
                return ResourceManager.GetString("thermostat_settings_page_copy_profile_to_wrong_role", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_end_time {
            get {
                return ResourceManager.GetString("thermostat_settings_page_end_time", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_geofencing_disabled {
            get {
                return ResourceManager.GetString("thermostat_settings_page_geofencing_disabled", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_geofencing_enabled {
            get {
                return ResourceManager.GetString("thermostat_settings_page_geofencing_enabled", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_geofencing_radius_status {
            get {
                return ResourceManager.GetString("thermostat_settings_page_geofencing_radius_status", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_interval_selector_delete {
            get {
                return ResourceManager.GetString("thermostat_settings_page_interval_selector_delete", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_interval_selector_delete_message {
            get {
                return ResourceManager.GetString("thermostat_settings_page_interval_selector_delete_message", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_interval_selector_header {
            get {
                return ResourceManager.GetString("thermostat_settings_page_interval_selector_header", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_interval_selector_select_interval {
            get {
                return ResourceManager.GetString("thermostat_settings_page_interval_selector_select_interval", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_mode_selector_header {
            get {
                return ResourceManager.GetString("thermostat_settings_page_mode_selector_header", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_other_section_header {
            get {
                return ResourceManager.GetString("thermostat_settings_page_other_section_header", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_remove_thermostat {
            get {
                return ResourceManager.GetString("thermostat_settings_page_remove_thermostat", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_setpoint_header {
            get {
                return ResourceManager.GetString("thermostat_settings_page_setpoint_header", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_show_analytics {
            get {
                return ResourceManager.GetString("thermostat_settings_page_show_analytics", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_something_change_confirm_save {
            get {
                return ResourceManager.GetString("thermostat_settings_page_something_change_confirm_save", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_thermoregulation_profiles_excedeed_max_number {
            get {
                return ResourceManager.GetString("thermostat_settings_page_thermoregulation_profiles_excedeed_max_number", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_thermoregulation_profiles_header {
            get {
                return ResourceManager.GetString("thermostat_settings_page_thermoregulation_profiles_header", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_thermoregulation_profiles_start_date_after_end_date_error {
            get {
                return ResourceManager.GetString("thermostat_settings_page_thermoregulation_profiles_start_date_after_end_date_error", resourceCulture);
            }
        }
        
        internal static string thermostat_settings_page_title {
            get {
                return ResourceManager.GetString("thermostat_settings_page_title", resourceCulture);
            }
        }
        
        internal static string thermostats_admin_delete_thermostat_confirm_message {
            get {
                return ResourceManager.GetString("thermostats_admin_delete_thermostat_confirm_message", resourceCulture);
            }
        }
        
        internal static string thermostats_admin_hide_delete_thermostat_tip_message {
            get {
                return ResourceManager.GetString("thermostats_admin_hide_delete_thermostat_tip_message", resourceCulture);
            }
        }
        
        internal static string thermostats_delete_thermostats_progress {
            get {
                return ResourceManager.GetString("thermostats_delete_thermostats_progress", resourceCulture);
            }
        }
        
        internal static string thermostats_hide_thermostats_progress {
            get {
                return ResourceManager.GetString("thermostats_hide_thermostats_progress", resourceCulture);
            }
        }
        
        internal static string thursday {
            get {
                return ResourceManager.GetString("thursday", resourceCulture);
            }
        }
        
        internal static string tuesday {
            get {
                return ResourceManager.GetString("tuesday", resourceCulture);
            }
        }
        
        internal static string unit_measure_celsius {
            get {
                return ResourceManager.GetString("unit_measure_celsius", resourceCulture);
            }
        }
        
        internal static string unit_measure_fahrenheit {
            get {
                return ResourceManager.GetString("unit_measure_fahrenheit", resourceCulture);
            }
        }
        
        internal static string user_profile_page_address {
            get {
                return ResourceManager.GetString("user_profile_page_address", resourceCulture);
            }
        }
        
        internal static string user_profile_page_address_city {
            get {
                return ResourceManager.GetString("user_profile_page_address_city", resourceCulture);
            }
        }
        
        internal static string user_profile_page_address_province {
            get {
                return ResourceManager.GetString("user_profile_page_address_province", resourceCulture);
            }
        }
        
        internal static string user_profile_page_address_zip {
            get {
                return ResourceManager.GetString("user_profile_page_address_zip", resourceCulture);
            }
        }
        
        internal static string user_profile_page_birth_date {
            get {
                return ResourceManager.GetString("user_profile_page_birth_date", resourceCulture);
            }
        }
        
        internal static string user_profile_page_country {
            get {
                return ResourceManager.GetString("user_profile_page_country", resourceCulture);
            }
        }
        
        internal static string user_profile_page_current_password {
            get {
                return ResourceManager.GetString("user_profile_page_current_password", resourceCulture);
            }
        }
        
        internal static string user_profile_page_current_password_placeholder {
            get {
                return ResourceManager.GetString("user_profile_page_current_password_placeholder", resourceCulture);
            }
        }
        
        internal static string user_profile_page_delete_account {
            get {
                return ResourceManager.GetString("user_profile_page_delete_account", resourceCulture);
            }
        }
        
        internal static string user_profile_page_delete_account_message {
            get {
                return ResourceManager.GetString("user_profile_page_delete_account_message", resourceCulture);
            }
        }
        
        internal static string user_profile_page_email {
            get {
                return ResourceManager.GetString("user_profile_page_email", resourceCulture);
            }
        }
        
        internal static string user_profile_page_gender {
            get {
                return ResourceManager.GetString("user_profile_page_gender", resourceCulture);
            }
        }
        
        internal static string user_profile_page_job {
            get {
                return ResourceManager.GetString("user_profile_page_job", resourceCulture);
            }
        }
        
        internal static string user_profile_page_job_specialization {
            get {
                return ResourceManager.GetString("user_profile_page_job_specialization", resourceCulture);
            }
        }
        
        internal static string user_profile_page_logout_message {
            get {
                return ResourceManager.GetString("user_profile_page_logout_message", resourceCulture);
            }
        }
        
        internal static string user_profile_page_name {
            get {
                return ResourceManager.GetString("user_profile_page_name", resourceCulture);
            }
        }
        
        internal static string user_profile_page_new_password {
            get {
                return ResourceManager.GetString("user_profile_page_new_password", resourceCulture);
            }
        }
        
        internal static string user_profile_page_new_password_placeholder {
            get {
                return ResourceManager.GetString("user_profile_page_new_password_placeholder", resourceCulture);
            }
        }
        
        internal static string user_profile_page_personal_data_title {
            get {
                return ResourceManager.GetString("user_profile_page_personal_data_title", resourceCulture);
            }
        }
        
        internal static string user_profile_page_phone_number {
            get {
                return ResourceManager.GetString("user_profile_page_phone_number", resourceCulture);
            }
        }
        
        internal static string user_profile_page_surname {
            get {
                return ResourceManager.GetString("user_profile_page_surname", resourceCulture);
            }
        }
        
        internal static string user_profile_page_title {
            get {
                return ResourceManager.GetString("user_profile_page_title", resourceCulture);
            }
        }
        
        internal static string userrole_admin {
            get {
                return ResourceManager.GetString("userrole_admin", resourceCulture);
            }
        }
        
        internal static string userrole_base {
            get {
                return ResourceManager.GetString("userrole_base", resourceCulture);
            }
        }
        
        internal static string web_view_connection_error {
            get {
                return ResourceManager.GetString("web_view_connection_error", resourceCulture);
            }
        }
        
        internal static string wednesday {
            get {
                return ResourceManager.GetString("wednesday", resourceCulture);
            }
        }
        
        internal static string wifisecurity_none {
            get {
                return ResourceManager.GetString("wifisecurity_none", resourceCulture);
            }
        }
        
        internal static string wifisecurity_wep {
            get {
                return ResourceManager.GetString("wifisecurity_wep", resourceCulture);
            }
        }
        
        internal static string wifisecurity_wpa {
            get {
                return ResourceManager.GetString("wifisecurity_wpa", resourceCulture);
            }
        }
        
        internal static string yes {
            get {
                return ResourceManager.GetString("yes", resourceCulture);
            }
        }
        
        internal static string you {
            get {
                return ResourceManager.GetString("you", resourceCulture);
            }
        }
    }
}
