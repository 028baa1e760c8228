/*
 * Holds one installation as read from the web service: Json.NET fills the annotated properties,
 * and the "iotDevice" array is poured into the observable Thermostats collection that the UI binds
 * to. The Thermostats setter also derives ThermostatsListHeight and raises PropertyChanged.
 * Position is computed from the two nullable coordinates on each read. Equality rests on
 * InstallationId alone. Clone builds a detached copy with new collections that still hold the same
 * Thermostat and User objects.
 */
using System;
using JalnoVel.Pages;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JalnoVel.Models
{
    /// <summary>
    /// The installation class.
    /// </summary>
    public class Installation : BaseModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts non-null, and the Thermostats setter rejects null, so Thermostats never returns
        /// null.
        /// </summary>
        private ObservableCollection<Thermostat> _thermostats = new ObservableCollection<Thermostat>();

        /// <summary>
        /// The id of the installation given by the Web Api
        /// </summary>
        [JsonProperty("id")]
        public int InstallationId { get; set; }

        /// <summary>
        /// The installation name
        /// </summary>
        [JsonProperty("installationName")]
        public string Name { get; set; }

        /// <summary>
        /// The latitude of the installation
        /// </summary>
        [JsonProperty("locationLat")]
        public double? Latitude { get; set; }

        /// <summary>
        /// The longitude of the installation
        /// </summary>
        [JsonProperty("locationLong")]
        public double? Longitude { get; set; }

        /// <summary>
        /// The radius for geofencing functions
        /// </summary>
        [JsonProperty("locationRadiusMeters")]
        public int? Radius { get; set; }

        /// <summary>
        /// The installation creation DateTime as defined in the Web Api.
        /// </summary>
        [JsonProperty("creationTime")]
        public DateTime? CreationDateTime
        {
            // Write-only, so the deserializer can set it but no member here reads it back; the
            // value lives only in _creationTime.
            set => _creationTime = value;
        }

        private DateTime? _creationTime;

        /// <summary>
        /// The installation timezone.
        /// </summary>
        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        /// <summary>
        /// A list of IoT interfaces associated with this installation.
        /// </summary>
        [JsonProperty("iotDevice")]
        public List<Thermostat> IotDevices
        {
            set
            {
                // Fills the existing collection instead of replacing it, so bindings keep the same
                // instance and see CollectionChanged per added item. ThermostatsListHeight is then
                // recomputed and PropertyChanged is raised.
                Thermostats.Clear();
                // A null or missing array leaves Thermostats empty after the Clear above.
                value?.ToList().ForEach(Thermostats.Add);
                ThermostatsListHeight = Thermostats.Count * UIConstants.DefaultItemListCellHeight;
                OnPropertyChanged(nameof(Thermostats));
                OnPropertyChanged(nameof(ThermostatsListHeight));
            }
        }

        /// <summary>
        /// A list of the model Thermostat.cs associated with this installation.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<JalnoVel.Models.Thermostat> Thermostats
        {
            get => _thermostats;
            set 
            {
                // Null is ignored and the previous collection is kept.
                if (value == null) return;
                _thermostats = value;
                // Example: with 3 thermostats the height is three times
                // UIConstants.DefaultItemListCellHeight. It tracks the count only at assignment,
                // not later adds or removes.
                ThermostatsListHeight = _thermostats.Count * UIConstants.DefaultItemListCellHeight;
                // CallerMemberName supplies "Thermostats" as the property name.
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///  A list of the associated users.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<User> Users
        {
            // Created on first read, so the getter never returns null, even after Users is set to
            // null.
            get => _users ?? (_users = new ObservableCollection<User>());
            set => _users = value;
        }

        private ObservableCollection<User> _users;
        
        /// <summary>
        /// Defines if the current user is an administrator.
        /// </summary>
        [JsonIgnore]
        public bool CurrentUserIsAdministrator { get; set; }

        /// <summary>
        /// No change notification of its own: the Thermostats and IotDevices setters derive it, and
        /// Clone copies it directly.
        /// </summary>
        [JsonIgnore] 
        public int ThermostatsListHeight
        {
            get => _thermostatsListHeight;
            set
            {
                _thermostatsListHeight = value;
            }
        }

        private int _thermostatsListHeight;

        /// <summary>
        /// The position of the installation.
        /// </summary>
        public Position Position
        {
            get
            {
                // Both coordinates must be present. Latitude 45.1 with a null Longitude gives
                // null.
                if (!Latitude.HasValue || !Longitude.HasValue) return null;
                return new Position(Latitude.GetValueOrDefault(), Longitude.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Checks if this installation has Thermostats.
        /// </summary>
        /// <returns></returns>
        public bool IsThermoICEInstallation()
        {
            // Thermostats cannot be null here, so in practice this is a Count > 0 test.
            return Thermostats != null && Thermostats.Count > 0;
        }

        public override bool Equals(object obj)
        {
            var installation = obj as Installation;
            // Two instances with id 7 but different names are equal; null or a non-Installation
            // gives false.
            return installation != null && installation.InstallationId == InstallationId;
        }

        /// <summary>
        /// Clones an Installation
        /// </summary>
        /// <returns>An exact copy of this Installation</returns>
        public Installation Clone()
        {
            // Null Name and Timezone become "". Assigning Thermostats goes through its setter,
            // which sets a height that the later ThermostatsListHeight entry then overwrites with
            // the source's value. _creationTime is not carried over.
            var installation = new Installation
            {
                InstallationId = InstallationId,
                Name = Name ?? "",
                Latitude = Latitude,
                Longitude = Longitude,
                Radius = Radius,
                Timezone = Timezone ?? "",
                Thermostats =
                    _thermostats != null
                        ? new ObservableCollection<Thermostat>(_thermostats)
                        : new ObservableCollection<Thermostat>(),
                Users = _users != null ? new ObservableCollection<User>(_users) : new ObservableCollection<User>(),
                CurrentUserIsAdministrator = CurrentUserIsAdministrator,
                ThermostatsListHeight = ThermostatsListHeight,
            };
            return installation;
        }

        /// <summary>
        /// InnerInstallation class used in HTTP POST requests
        /// </summary>
        public class InnerInstallation
        {
            /// <summary>
            /// The installation name
            /// </summary>
            [JsonProperty("installationName")]
            public string Name { get; set; }

            /// <summary>
            /// The associated user list
            /// </summary>
            [JsonProperty("userDevices")]
            public List<User.AssociatedUser> AssociatedUsers { get; set; }
        }

        /// <summary>
        /// Only the Thermostats and IotDevices setters raise this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
