/*
 * Wraps every outgoing request in a Polly policy. The policy retries on transport exceptions,
 * cancellations and non-success status codes, waiting longer before each retry, and gives each
 * attempt its own timeout. A shared context counter numbers the attempts. When the mock flag from
 * ServerParamsHelper is on, command URLs get fake responses instead of network calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using Xamarin.Forms;

namespace JalnoVel.Helpers
{
    /// <summary>
    ///     Global HTTP Interceptor that takes care of Exception handling, Retry logic and Timeouts
    /// </summary>
    public class HttpRetryMessageHandler : DelegatingHandler
    {
        /// <summary>
        /// Per-attempt timeout, converted to milliseconds when each attempt builds its own
        /// cancellation source.
        /// </summary>
        public int TimeoutInSeconds = 30;
        /// <summary>
        /// Retries after the first attempt, so at most 4 attempts run in total.
        /// </summary>
        private int RetryTimes = 3;

        /// <summary>
        /// Context key for the attempt number; it starts at 1 and the retry callback raises it, so
        /// attempt n reads n.
        /// </summary>
        private static string RetryTimeKey = "retry-time";

        public HttpRetryMessageHandler(HttpClientHandler handler) : base(handler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            // TaskCanceledException covers the per-attempt timeout. When retries run out, Polly
            // returns the last failed response or rethrows the last exception.
            return await Policy.Handle<HttpRequestException>(exception =>
                {
                    TKLog.Log("Received exception {0}", exception);
                    return true;
                }).Or<TaskCanceledException>(exception =>
                {
                    TKLog.Log("timeout rejected exception {0}", exception);
                    return true;
                })
                .OrResult<HttpResponseMessage>(x =>
                {
                    TKLog.Log("response: StatusCode: {0}", x.StatusCode.ToString());
                    return !x.IsSuccessStatusCode;
                })
                .WaitAndRetryAsync(
                    // number of retries
                    RetryTimes,
                    // exponential backup
                    retryAttempt =>
                    {
                        TKLog.Log("Retry attempt: {0}", retryAttempt);
                        // Delays are 2^attempt seconds: 2 s, 4 s, then 8 s, or 14 s of waiting at
                        // most.
                        return TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
                    },
                    // on retry
                    (result, retryTime, context) =>
                    {
                        // On an exception path Result is null, so the exception text is logged; on
                        // a bad status the response is logged.
                        TKLog.Log("retry why {0}, {1}, {2}",result.Exception?.ToString() ?? result.Result.ToString(), retryTime, context);
                        context[RetryTimeKey] = (int) context[RetryTimeKey] + 1;
                    })
                .ExecuteAsync(
                    (context, token) =>
                    {
                        
                        // Mocked command calls return BadRequest on attempts 1 and 2 and OK on
                        // attempt 3, so they succeed after 2 + 4 = 6 seconds of retry delay
                        // without touching the network.
                        if (ServerParamsHelper.GetMockThermostatErrors() &&
                            request.RequestUri.ToString().Contains("/commands/"))
                        {
                            TKLog.Log("!>> retry time: {0}", context[RetryTimeKey]);
                            if ((int) context[RetryTimeKey] > 2)
                            {
                                return Task.FromResult( new HttpResponseMessage()
                                {
                                    StatusCode = HttpStatusCode.OK
                                });
                            }
                            else
                            {
                                return Task.FromResult(new HttpResponseMessage()
                                {
                                    StatusCode = HttpStatusCode.BadRequest
                                });
                            }
                        }
                        else
                        {
                            // Custom timeout for requests
                            CancellationTokenSource timeoutToken = CancellationTokenSource.CreateLinkedTokenSource(token);
                            // This token is linked to the one Polly passes in, so the caller's
                            // cancellation also ends the attempt in flight.
                            timeoutToken.CancelAfter(TimeoutInSeconds * 1000);

                            // Log the HTTP Request
                            TKLog.Log(">>> REQUEST -> Method: {0}, Request Uri: {1}, Content: {2}",
                                request.Method.ToString(), request.RequestUri.ToString(),
                                (request.Content != null) ? request.Content.ToString() : "null");

                            // Hands the request to the inner HttpClientHandler passed to the
                            // constructor.
                            Task<HttpResponseMessage> sendTask = base.SendAsync(request, timeoutToken.Token);
                            sendTask.ContinueWith(t => timeoutToken.Dispose(), TaskScheduler.Default);
                            return sendTask;
                        }
                    }, new Dictionary<string, object>
                    {
                        {RetryTimeKey, 1}
                    }, // set retry-time inital value to 1
                    cancellationToken);
        }
    }
}
