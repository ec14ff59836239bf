/*
 * Checks ClientInitializer's registration over /client_ping, SitePoller's /client_polling request,
 * and the texts of AppMessages, each against a TestSite whose handler gives canned answers.
 * Settings.Default.ClientId is persisted state shared between tests, so each registration test
 * sets it before starting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cactus.Initializing;
using Cactus.Polling;
using Cactus.Properties;
using Cactus.Resolving;
using Xunit;

namespace Cactus.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// A new initializer is built on each call, so a second call can only know the id through
        /// Settings.Default.
        /// </summary>
        static Task<Response<InitSettings>> Initialize(TestSite site)
        {
            return new ClientInitializer(new SiteResolver(site.Address, "test"), "test").Initialize();
        }

        [Fact]
        public async Task RegistrationStoresTheIdAndSendsItBack()
        {
            // With no stored id the first ping is sent with an empty id, as the expected path
            // below shows.
            Settings.Default.ClientId = 0;
            using (var site = new TestSite(c => TestSite.Write(c, "{\"id\":17,\"poll\":30,\"unsubscribed\":true}")))
            {
                var response = await Initialize(site);
                Assert.Equal(AppCodes.Ok, response.Code);
                Assert.Equal(17, response.Data.ClientId);
                // The answer's poll of 30 comes back as 60, and the test pins that result.
                Assert.Equal(60, response.Data.PollInterval);
                Assert.True(response.Data.Unsubscribed);
                Assert.Equal(17, Settings.Default.ClientId);
                await Initialize(site);
                // The second registration sends back the id 17 stored by the first.
                Assert.Equal(new[] { "/client_ping?id=", "/client_ping?id=17" }, site.Requests);
            }
        }

        /// <summary>
        /// Each request takes the next queued answer. In the first two rows the first answer lacks
        /// fields, so a second ping is sent: one still missing poll gives InitResponseAbsentParams,
        /// one that is complete gives Ok. An error naming the ID, any other error, an empty body
        /// and cut-off JSON all stop after one request.
        /// </summary>
        [Theory]
        [InlineData(AppCodes.InitResponseAbsentParams, 2, "{\"id\":5,\"poll\":90}", "{\"id\":5,\"unsubscribed\":false}")]
        [InlineData(AppCodes.Ok, 2, "{\"id\":5}", "{\"id\":5,\"poll\":90,\"unsubscribed\":false}")]
        [InlineData(AppCodes.InitResponseErrorId, 1, "{\"id\":5,\"error\":\"unknown \\\"ID\\\"\"}")]
        [InlineData(AppCodes.InitResponseServerError, 1, "{\"id\":5,\"error\":\"busy\"}")]
        [InlineData(AppCodes.InitResponseServerError, 1, "")]
        [InlineData(AppCodes.InitResponseServerError, 1, "{\"poll\":90")]
        public async Task RegistrationFailuresGiveTheirCodes(AppCodes expected, int requests, params string[] answers)
        {
            // With id 5 stored, every ping in these rows must carry it.
            Settings.Default.ClientId = 5;
            var queue = new Queue<string>(answers);
            using (var site = new TestSite(c => TestSite.Write(c, queue.Dequeue())))
            {
                Assert.Equal(expected, (await Initialize(site)).Code);
                Assert.Equal(requests, site.Requests.Count);
                Assert.All(site.Requests, r => Assert.Equal("/client_ping?id=5", r));
            }
        }

        /// <summary>
        /// Only poll "ok" hands back the notice; any other poll value or an empty body gives
        /// PollResponseServerError with null data.
        /// </summary>
        [Theory]
        [InlineData("{\"poll\":\"ok\",\"notification\":\"Hello\"}", AppCodes.Ok, "Hello")]
        [InlineData("{\"poll\":\"later\",\"notification\":\"Hello\"}", AppCodes.PollResponseServerError, null)]
        [InlineData("", AppCodes.PollResponseServerError, null)]
        public async Task PollHandsBackTheNoticeAndSendsTheClientState(string answer, AppCodes code, string notice)
        {
            using (var site = new TestSite(c => TestSite.Write(c, answer)))
            {
                var poller = new SitePoller(new SiteResolver(site.Address, "test"), "test", 42);
                var response = await poller.Poll(new PollRequest { AllowNotice = false, Unsubscribed = true });
                Assert.Equal(code, response.Code);
                Assert.Equal(notice, response.Data);
                // The id comes from the poller's constructor and the flags are written as True or
                // False.
                Assert.Equal("/client_polling?id=42&allowNotice=False&unsubscribed=True", Assert.Single(site.Requests));
            }
        }

        [Fact]
        public void ErrorTextsCarryTheirCode()
        {
            // The message ends with the code's number, 4 for InitResponseErrorId.
            Assert.Equal("Ошибка инициализации. Попробуйте удалить и установить приложение заново. Код ответа: 4.",
                AppMessages.GetMessage(AppCodes.InitResponseErrorId));
            // The test runs unattended, so ShowError for Ok has to return DialogResult.OK without
            // waiting on a user.
            Assert.Equal(DialogResult.OK, AppMessages.ShowError(AppCodes.Ok));
        }
    }
}
