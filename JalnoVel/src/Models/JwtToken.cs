using Newtonsoft.Json;
using System;
using System.IdentityModel.Tokens.Jwt;

namespace JalnoVel.Models
{
    /// <summary>
    /// model per la serializzazione dei jwt token rilasciati in risposta da "HH20_ServerAuthService"
    /// </summary>
    public class JwtToken : BaseModel
    {
        #region Properties

        /// <summary>
        /// token di accesso
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// token per il rinnovo del token di accesso
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// ? (non documentato)
        /// </summary>
        [JsonProperty("id_token")]
        public string IdToken { get; set; }

        #endregion Properties

        #region Services

        /// <summary>
        /// verifica che il token jwt non sia scaduto
        /// </summary>
        public static bool IsExpired(string jwtTokenString)
        {
            JwtSecurityToken token = new JwtSecurityToken(jwtTokenString);
            Console.WriteLine("jwt valid from {0}, valid til {1}", token.ValidFrom, token.ValidTo);
            return token.ValidFrom < System.DateTime.UtcNow && System.DateTime.UtcNow > token.ValidTo;
        }

        #endregion Services
    }
}
