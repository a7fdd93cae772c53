/*
 * Test doubles let ApplicationLogic and HttpHelper run without a device or a screen. The layer and
 * the bus record, as strings and tuples, what would be shown or posted. They do it under locks
 * because background work writes while tests poll. The queue runs each request on the caller's
 * thread, and FakeClient, a DispatchProxy, answers the controller client interface from a
 * dictionary keyed by method name. Core.Logic wires these into an ApplicationLogic and puts the
 * proxy into its private client field by reflection; Until polls for background results, and Serve
 * stands up a loopback HTTP endpoint with a fixed reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quadarix.Mobile.Core;
using Quadarix.Mobile.HttpClient;
using Xunit;

namespace Quadarix.Tests.Core
{
    // HttpHelper and ApplicationLogic share static state (retry count, unknown-token action).
    [CollectionDefinition("Core", DisableParallelization = true)]
    public class CoreCollection { }

    /// <summary>The platform layer: records what the user would see; translations are their keys.</summary>
    public class FakeAppLayer : IApplicationLayer
    {
        /// <summary>
        /// IsNetworkAvailable returns this; a test sets it false to take the no-network path.
        /// </summary>
        public bool Network = true;
        /// <summary>Whether a wake lock is held: a lock replaces the one held, as AppLayer's does.</summary>
        public bool Awake;
        /// <summary>
        /// Background request tasks write here and polling tests read, so every access goes through
        /// the lock and Calls hands out a copy.
        /// </summary>
        readonly List<string> _calls = new List<string>();

        public string[] Calls { get { lock (_calls) return _calls.ToArray(); } }
        void Add(string call) { lock (_calls) _calls.Add(call); }

        /// <summary>
        /// Keys come back untranslated, so assertions match resource keys such as error_flow.
        /// </summary>
        public string GetTranslation(string key) => key;
        public bool IsNetworkAvailable() => Network;
        public void UpdateProgressText(string newMessage, bool cancelable = false) => Add("Progress " + newMessage);
        /// <summary>
        /// Only the seconds are recorded; completedCallback is not called.
        /// </summary>
        public void ShowWaitProgress(int seconds, Action completedCallback) => Add("Wait " + seconds);
        public void ShowAlert(string message) => Add("Alert " + message);
        public void ShowProgressDialog(string message, bool cancel = false) => Add("Progress " + message);
        public void DismissProgressDialog() { }
        public void ShortVibrate() { }
        /// <summary>
        /// Only the title and message are recorded, which is what tests match by prefix, as in
        /// "Prompt error invalid_parsing_response".
        /// </summary>
        public void ShowPromptWithOneOption(string title, string message, string buttonText, Action okSelectedAction = null, bool cancelable = false) => Add("Prompt " + title + " " + message);
        public void ShowPromptWithTwoOptions(string title, string message, string firstText, string secondText, Action firstAction = null, Action secondAction = null, bool cancelable = false) => Add("Prompt2 " + title);
        public void ShowPromptWithThreeOptions(string title, string message, string firstText, string secondText, string thirdText, Action firstAction = null, Action secondAction = null, Action thirdAction = null, bool cancelable = false) => Add("Prompt3 " + title);
        /// <summary>
        /// ApplicationLogicTests checks this format word for word: title, message and first button
        /// text, separated by spaces.
        /// </summary>
        public void ShowErrorDialog(string title, string message, string firstText, Action firstAction = null) => Add($"Error {title} {message} {firstText}");
        /// <summary>
        /// Runs the action inline on the calling thread, so UI work the logic hands over happens
        /// synchronously inside the request.
        /// </summary>
        public void RunOnUiThread(Action actionToInvoke) => actionToInvoke();
        public void OpenBrowser(string url) { }
        public void LockScreenFromSleeping() => Awake = true;
        public void UnlockScreenFromSleeping() => Awake = false;
        public void ShowNotConnectedToQuadarix() => Add("NotConnected");
        public void ShowUnknownError() => Add("UnknownError");
    }

    public class FakeBus : IMessageBus
    {
        /// <summary>
        /// Locked for the same reason as the layer's call list; the sender is dropped and the model
        /// array is kept as Data.
        /// </summary>
        readonly List<(string Id, object[] Data)> _posts = new List<(string, object[])>();
        public (string Id, object[] Data)[] Posts { get { lock (_posts) return _posts.ToArray(); } }
        public void Post(string id, object sender, params object[] model) { lock (_posts) _posts.Add((id, model)); }
    }

    /// <summary>Runs each request at once, to its end, as the app's queue does (RunSynchronously).</summary>
    public class FakeQueue : IPclProcessingQueue
    {
        public event EventHandler DoneProcessing;
        /// <summary>
        /// RunSynchronously runs the task on the calling thread before AddRequest returns and
        /// accepts only a task that has not started yet; every request is reported as accepted.
        /// </summary>
        public bool AddRequest(Task task) { task.RunSynchronously(); return true; }
        public void Clear() { }
    }

    /// <summary>The controller client: each member answers from Answers by name (a task as it is), else null.</summary>
    public class FakeClient : DispatchProxy
    {
        /// <summary>
        /// Keyed by method name alone, so overloads share one answer; each answer receives the
        /// call's argument array, as the ChangeServerIfNeccesary answer reads args[0].
        /// </summary>
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

        /// <summary>
        /// Shapes the answer to the method's return type. A returned task passes through, a plain
        /// Task method gets a completed task, a Task&lt;T&gt; method gets the value wrapped by
        /// Task.FromResult&lt;T&gt;, and other methods get the value itself. For example, a Save
        /// answer giving a ZonePositionResponse becomes a finished task of that response when Save
        /// returns Task&lt;ZonePositionResponse&gt;; with no answer the value is null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            var value = Answers.TryGetValue(method.Name, out var answer) ? answer(args) : null;
            if (value is Task task)
                return task;
            if (method.ReturnType == typeof(Task))
                return Task.CompletedTask;
            // FromResult is made generic at run time, because T is known only from the method's
            // return type.
            if (method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod("FromResult").MakeGenericMethod(method.ReturnType.GetGenericArguments()[0]).Invoke(null, new[] { value });
            return value;
        }
    }

    public static class Core
    {
        /// <summary>ApplicationLogic as AppData builds it, talking to a FakeClient instead of the network.</summary>
        public static ApplicationLogic Logic(FakeAppLayer layer, FakeBus bus, out FakeClient client)
        {
            var logic = new ApplicationLogic(layer, bus, null, null, new FakeQueue());
            // The created object implements IQuadarixHttpClient and derives from FakeClient, so
            // every interface call is routed through Invoke.
            var proxy = DispatchProxy.Create<IQuadarixHttpClient, FakeClient>();
            // The logic keeps its client in the private field _httpClient; if that field were
            // renamed, GetField would return null and SetValue would throw.
            typeof(ApplicationLogic).GetField("_httpClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logic, proxy);
            // The cast goes through object because IQuadarixHttpClient and FakeClient are
            // unrelated at compile time.
            client = (FakeClient)(object)proxy;
            return logic;
        }

        /// <summary>Waits for work the code under test starts in the background.</summary>
        public static void Until(Func<bool> condition, int tries = 500)
        {
            // Checks every 10 ms, so the default 500 tries wait about 5 seconds; the assert checks
            // the condition once more, so a success at the last moment still passes.
            for (int i = 0; i < tries && !condition(); i++)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>A loopback HTTP server answering every request with the given status and body.</summary>
        public static HttpListener Serve(int status, string body, out string address)
        {
            // Binding port 0 lets the operating system pick a free port; the probe is stopped at
            // once so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // HttpListener prefixes must end in a slash.
            address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            // A background loop answers every request alike while the listener is listening.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // The status is set before the body is written, because the headers go out
                    // with the first write.
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
            // The caller disposes the listener, with a using block in these tests, which ends
            // listening.
            return listener;
        }
    }
}
