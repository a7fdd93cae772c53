/*
 * Tests HttpHelper.ExecuteRequestAsync, which runs a request and turns its outcome into true or
 * into a message on the platform layer. Some requests run the real QuadarixHttpClient against a
 * loopback server from Core.Serve that answers a fixed status and body. Others pass lambdas that
 * throw chosen exceptions. The tests check the message for each failure, the retries after
 * cancellation, the order of the unknown-token handlers and the wake lock held during a request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Quadarix.Mobile.Core;
using Quadarix.Mobile.HttpClient;
using Xunit;

namespace Quadarix.Tests.Core
{
    /// <summary>
    /// In the serial Core collection, because these tests replace the static
    /// UnknownTokenResponseAction.
    /// </summary>
    [Collection("Core")]
    public class HttpHelperTests
    {
        readonly FakeAppLayer _layer = new FakeAppLayer();

        /// <summary>One request of the real client against a controller answering status and body.</summary>
        bool RequestFirmware(int status, string body, Action onUnknownResponse = null)
        {
            using (Core.Serve(status, body, out var address))
            {
                var client = new QuadarixHttpClient(null, address);
                return HttpHelper.ExecuteRequestAsync(async () => await client.RefreshFirmwareInformation(), _layer, "loading", true, true, onUnknownResponse).Result;
            }
        }

        [Fact]
        public async Task WithoutNetworkNothingIsSentAndTheUserIsToldNotConnected()
        {
            _layer.Network = false;
            bool ran = false;
            // Without a network the request body never runs, and NotConnected is the only recorded
            // call.
            Assert.False(await HttpHelper.ExecuteRequestAsync(async () => ran = true, _layer, "loading"));
            Assert.False(ran);
            Assert.Equal(new[] { "NotConnected" }, _layer.Calls);
        }

        [Fact]
        public void ControllerAnswering404ShowsNotConnected()
        {
            // An HTTP 404 from the controller counts as not connected.
            Assert.False(RequestFirmware(404, ""));
            Assert.Contains("NotConnected", _layer.Calls);
        }

#pragma warning disable SYSLIB0014
        [Theory]
        [InlineData(401, "NotConnected")]
        [InlineData(500, "UnknownError")]
        public async Task WebExceptionStatusPicksTheMessage(int status, string shown)
        {
            using (Core.Serve(status, "", out var address))
            {
                Assert.False(await HttpHelper.ExecuteRequestAsync(async () => WebRequest.CreateHttp(address).GetResponse(), _layer, "loading"));
            }
            Assert.Contains(shown, _layer.Calls);
        }
#pragma warning restore SYSLIB0014

        [Fact]
        public void UnparsableReplyShowsTheParsingPrompt()
        {
            // A 200 reply without a div cannot be parsed, so the parsing prompt is expected.
            Assert.False(RequestFirmware(200, "no reply here"));
            Assert.Contains(_layer.Calls, c => c.StartsWith("Prompt error invalid_parsing_response"));
        }

        [Fact]
        public void UnknownTokenGoesToTheCallsHandlerElseTheAppWideActionElseThePrompt()
        {
            // The app-wide action is static, so the finally block restores the old value for later
            // tests.
            var saved = HttpHelper.UnknownTokenResponseAction;
            try
            {
                int own = 0, appWide = 0;
                HttpHelper.UnknownTokenResponseAction = () => appWide++;
                // A handler passed to the call wins over the app-wide action.
                RequestFirmware(200, "unknown token", () => own++);
                Assert.Equal((1, 0), (own, appWide));

                // Without a per-call handler the app-wide action runs, and no prompt is shown.
                RequestFirmware(200, "unknown token");
                Assert.Equal((1, 1), (own, appWide));
                Assert.DoesNotContain(_layer.Calls, c => c.StartsWith("Prompt"));

                HttpHelper.UnknownTokenResponseAction = null;
                // With neither handler, the user gets the controller_response_unknown prompt.
                RequestFirmware(200, "unknown token");
                Assert.Contains("Prompt error controller_response_unknown", _layer.Calls);
            }
            finally
            {
                HttpHelper.UnknownTokenResponseAction = saved;
            }
        }

        [Fact]
        public async Task CancelledRequestIsRetriedTwiceThenReported()
        {
            int attempts = 0;
            // The lambda throws on each call; 3 attempts mean the first try plus two retries
            // before UnknownError.
            Assert.False(await HttpHelper.ExecuteRequestAsync(() => { attempts++; throw new TaskCanceledException(); }, _layer, "loading"));
            Assert.Equal(3, attempts);
            Assert.Contains("UnknownError", _layer.Calls);
        }

        [Fact]
        public async Task TheWakeLockIsHeldForTheRequestAndReleasedWhateverItsEnd()
        {
            bool awake = false;
            // The request reads Awake while it runs: it is true then and false afterwards.
            Assert.True(await HttpHelper.ExecuteRequestAsync(async () => awake = _layer.Awake, _layer, "loading"));
            Assert.True(awake);
            Assert.False(_layer.Awake);

            // The lock is also released after a failure, both for an unexpected exception and once
            // the cancellation retries run out.
            Assert.False(await HttpHelper.ExecuteRequestAsync(() => throw new KeyNotFoundException(), _layer, "loading"));
            Assert.False(_layer.Awake);

            Assert.False(await HttpHelper.ExecuteRequestAsync(() => throw new TaskCanceledException(), _layer, "loading"));
            Assert.False(_layer.Awake);
        }
    }
}
