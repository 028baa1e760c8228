/*
 * Defines a service contract for obtaining an HttpClientHandler instance.
 */
using System.Net.Http;

namespace JalnoVel.Helpers
{
    public interface IHttpClientService
    {
        /// <summary>
        /// Each implementation decides how the returned handler is configured.
        /// </summary>
        HttpClientHandler GetInsecureHandler();
    }
}
