/*
 * Asks the site for a client notification. It resolves the polling address, adds the client id and
 * request flags as a query string, downloads the reply and turns it into a Response<string> with
 * an app code. A download exception, a blank body, a JSON parse error or a reply that is not "ok"
 * each end as PollResponseServerError with no data. Only an ok reply with an empty error carries
 * the notification text. PollRequest supplies the query flags, and PollResponse is the shape of
 * the JSON reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using Cactus.Resolving;

using Newtonsoft.Json;

using NLog;

namespace Cactus.Polling
{
    public class SitePoller : ISitePoller
    {
        /// <summary>
        /// Relative path; the site resolver turns it into a full address on each poll.
        /// </summary>
        private static string PollPath = "/client_polling";
        private static readonly Logger logger = LogManager.GetLogger(nameof(SitePoller));

        private readonly WebClient webClient;
        private readonly ISiteResolver siteResolver;
        private readonly int clientId;

        public SitePoller(ISiteResolver siteResolver, string userAgent, int clientId)
        {
            this.siteResolver = siteResolver;
            this.webClient = new WebClient(userAgent);
            this.clientId = clientId;
        }

        public async Task<Response<string>> Poll(PollRequest request)
        {
            var rez = new Response<string>();

            var uri = await this.siteResolver.GetAddress(PollPath).ConfigureAwait(false);
            // With clientId 7, AllowNotice true and Unsubscribed false this gives
            // "?id=7&allowNotice=True&unsubscribed=False", because bool.ToString yields
            // capitalised words.
            var queryParams = $"?id={this.clientId}{this.GetParams(request)}";
            // A relative reference that starts with "?" keeps the resolved path and replaces only
            // its query.
            uri = new System.Uri(uri, queryParams);

            string str;
            try
            {
                str = await this.webClient.DownloadStringAsync(uri).ConfigureAwait(false);

                if (string.IsNullOrWhiteSpace(str))
                {
                    logger.Debug("An error during poll response reading: a server returned null.");
                    rez.Code = AppCodes.PollResponseServerError;
                    return rez;
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "An error during poll response reading: {0}.", ex.Message);
                rez.Code = AppCodes.PollResponseServerError;
                return rez;
            }

            try
            {
                var response = JsonConvert.DeserializeObject<PollResponse>(str);

                // A non-empty Error wins over the result, and the result match ignores case, so
                // "OK" also counts as success.
                if (string.IsNullOrWhiteSpace(response.Error) && "ok".Equals(response.Result, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    rez.Code = AppCodes.Ok;
                    rez.Data = response.Notification;
                }
                else
                {
                    logger.Debug("During poll request a server did not return success result: {0}.", response);
                    rez.Code = AppCodes.PollResponseServerError;
                }
            }
            catch (JsonException ex)
            {
                logger.Debug(ex, "An error during poll response parsing: {0}.", ex.Message);
                rez.Code = AppCodes.PollResponseServerError;
            }

            return rez;
        }

        private string GetParams(PollRequest request)
        {
            // AllowNotice is always sent; unsubscribed is added only when the caller set it, so
            // null leaves the parameter out.
            var rez = "&allowNotice=" + request.AllowNotice.ToString();
            if (request.Unsubscribed.HasValue)
            {
                rez += "&unsubscribed=" + request.Unsubscribed.Value.ToString();
            }
            return rez;
        }
    }

    public class PollRequest
    {
        public bool? Unsubscribed { get; set; }
        public bool AllowNotice { get; set; }
    }

    public class PollResponse
    {
        /// <summary>
        /// The JSON field "poll" feeds Result, while Notification and Error bind by their own
        /// names.
        /// </summary>
        [JsonProperty(PropertyName = "poll")]
        public string Result { get; set; }
        public string Notification { get; set; }
        public string Error { get; set; }

        public override string ToString()
        {
            return $"Result: {Result}, Notification: {Notification}, Error: {Error}";
        }
    }
}
