/*
 * Performs the client's start-up handshake: it reads a stored client id, sends it to the resolved
 * ping address and turns the server's JSON reply into settings. Initialize drives the flow,
 * calling DoInitRequest once and, if the reply lacks a poll interval or the unsubscribed flag, a
 * second time with the id the server returned. A changed id is saved to application settings
 * before that retry. Failures are reported through the response code rather than exceptions, and
 * Data stays unset.
 */
using System;
using System.Threading.Tasks;
using Cactus.Resolving;
using NLog;
using Newtonsoft.Json;
using Cactus.Properties;

namespace Cactus.Initializing
{
    public class ClientInitializer : IClientInitializer
    {
        /// <summary>
        /// Lower bound applied to the server's poll value, so a reply of 30 becomes 60 while 120
        /// stays 120.
        /// </summary>
        const int MinPollInterval = 60;
        const string InitPath = "/client_ping";
        private static readonly Logger logger = LogManager.GetLogger(typeof(ClientInitializer).Name);
        private readonly WebClient webClient;
        private readonly ISiteResolver siteResolver;
        public ClientInitializer(ISiteResolver siteResolver, string userAgent)
        {
            this.siteResolver = siteResolver;
            webClient = new WebClient(userAgent);
        }
        public async Task<Response<InitSettings>> Initialize()
        {
            var response = new Response<InitSettings>();
            int? id = ReadClientId();
            Uri baseUri = await siteResolver.GetAddress(InitPath).ConfigureAwait(false);
            // A null stored id interpolates as an empty value, giving "?id=". Resolving a
            // query-only relative URI keeps the base path and replaces any existing query.
            Response<InitResponse> initMsg = await DoInitRequest(new Uri(baseUri, $"?id={id}")).ConfigureAwait(false);
            if (initMsg.Code != AppCodes.Ok)
            {
                response.Code = initMsg.Code;
                return response;
            }
            // Saving only on change avoids rewriting settings on every start, and a null stored id
            // always counts as a change.
            if (id != initMsg.Data.Id) WriteClientId(initMsg.Data.Id);
            if (!initMsg.Data.Poll.HasValue || !initMsg.Data.Unsubscribed.HasValue)
            {
                // The retry sends the id from the first reply, which may differ from the stored
                // one.
                initMsg = await DoInitRequest(new Uri(baseUri, $"?id={initMsg.Data.Id}")).ConfigureAwait(false);
                if (initMsg.Code != AppCodes.Ok)
                {
                    response.Code = initMsg.Code;
                    return response;
                }
                if (!initMsg.Data.Poll.HasValue || !initMsg.Data.Unsubscribed.HasValue)
                {
                    response.Code = AppCodes.InitResponseAbsentParams;
                    return response;
                }
            }
            response.Data = Convert(initMsg.Data);
            response.Code = initMsg.Code;
            return response;
        }
        private void WriteClientId(int id)
        {
            Settings.Default.ClientId = id;
            Settings.Default.Save();
        }
        private int? ReadClientId()
        {
            int clientId = Settings.Default.ClientId;
            // Zero means no stored id, so a server-assigned id of 0 would never be read back.
            if (clientId == 0) return null;
            return clientId;
        }
        private InitSettings Convert(InitResponse response)
        {
            return new InitSettings {
                ClientId = response.Id,
                PollInterval = Math.Max(MinPollInterval, response.Poll.Value),
                Unsubscribed = response.Unsubscribed.Value
            };
        }
        private async Task<Response<InitResponse>> DoInitRequest(Uri uri)
        {
            var response = new Response<InitResponse>();
            string content;
            try
            {
                content = await webClient.DownloadStringAsync(uri).ConfigureAwait(false);
                // An empty or whitespace body is reported with the same code as a transport
                // failure.
                if (String.IsNullOrWhiteSpace(content))
                {
                    logger.Error("An error during init response reading: a server returned null.");
                    response.Code = AppCodes.InitResponseServerError;
                    return response;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "An error during init response reading: {0}.", ex.Message);
                response.Code = AppCodes.InitResponseServerError;
                return response;
            }
            try
            {
                // Because Id is marked Required.Always, a reply without it throws a JsonException
                // and is handled below as a server error.
                InitResponse initMsg = JsonConvert.DeserializeObject<InitResponse>(content);
                if (String.IsNullOrWhiteSpace(initMsg.Error))
                {
                    response.Code = AppCodes.Ok;
                    response.Data = initMsg;
                    return response;
                }
                else
                {
                    logger.Error("During init request a server returned an error: {0}.", initMsg.Error);
                    // The error text is lowercased, so a quoted "id" in any letter case gets its
                    // own code, separating id problems from other server errors.
                    if (initMsg.Error.ToLower().Contains("\"id\""))
                        response.Code = AppCodes.InitResponseErrorId;
                    else
                        response.Code = AppCodes.InitResponseServerError;
                    return response;
                }
            }
            catch (JsonException ex)
            {
                logger.Error(ex, "An error during init response parsing: {0}.", ex.Message);
                response.Code = AppCodes.InitResponseServerError;
            }
            return response;
        }
    }
}
