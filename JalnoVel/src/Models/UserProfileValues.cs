namespace JalnoVel.Models
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// User profile values.
    /// </summary>
    public class UserProfileValues
    {
        /// <summary>
        /// Gets or sets the user types.
        /// </summary>
        /// <value>The user types.</value>
        [JsonProperty("data.Type")]
        public List<UserType> UserTypes { get; set; }

        /// <summary>
        /// Gets or sets the user sub types.
        /// </summary>
        /// <value>The user sub types.</value>
        [JsonProperty("data.SubType")]
        public List<UserSubType> UserSubTypes { get; set; }

        /// <summary>
        /// Gets or sets the genders.
        /// </summary>
        /// <value>The genders.</value>
        [JsonProperty("data.Gender")]
        public List<Gender> Genders { get; set; }

        /// <summary>
        /// Gets or sets the company roles.
        /// </summary>
        /// <value>The company roles.</value>
        [JsonProperty("data.CompanyRole")]
        public List<CompanyRole> CompanyRoles { get; set; }

        /// <summary>
        /// Preparesthe user types and sub types.
        /// </summary>
        public void PrepareUserTypesAndSubTypes()
        {
            if (UserTypes != null && UserSubTypes != null)
            {
                foreach (var userType in UserTypes)
                {
                    userType.SubTypes = new List<UserSubType>();
                    foreach (var subType in UserSubTypes)
                    {
                        if (subType.Type == userType.Id)
                        {
                            userType.SubTypes.Add(subType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// User type.
        /// </summary>
        public class UserType
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            [JsonProperty("oid")]
            public long Id { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the sub types.
            /// </summary>
            /// <value>The sub types.</value>
            [JsonIgnore]
            public List<UserSubType> SubTypes { get; set; }
        }

        /// <summary>
        /// User sub type.
        /// </summary>
        public class UserSubType
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            [JsonProperty("oid")]
            public long Id { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            [JsonProperty("type")]
            public long Type { get; set; }
        }

        /// <summary>
        /// Gender.
        /// </summary>
        public class Gender
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            [JsonProperty("oid")]
            public long Id { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [JsonProperty("name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Company role.
        /// </summary>
        public class CompanyRole
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            [JsonProperty("oid")]
            public long Id { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [JsonProperty("name")]
            public string Name { get; set; }
        }
    }
}
