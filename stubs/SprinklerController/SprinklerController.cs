// Stand-in for the sprinkler controller device (no device can be had here): serves the
// controller's token protocol over HTTP from the state it keeps in memory (ControllerState).
// GET <page>.html?__SL_G_XXX answers <div>key:value|...|</div>; POST .../No_content with the body
// __SL_P_XXX=key:value|... applies the request. Unknown tokens answer "unknown token".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Stubs.Controller
{
    /// <summary>
    /// Main reads the address, an optional port (80 by default) and a seed path, starts serving and
    /// then sleeps forever. Start registers one listener prefix per name and runs Serve on a
    /// background task. Serve takes one request at a time, builds the reply under a lock on State
    /// and writes it back as text/html, turning any exception into a 500 with its message. Answer
    /// first advances the head with State.Tick, then hands a POST body to Post as parsed key:value
    /// fields, or a GET page with its query to Get; both read and change State through the Select
    /// and Post helpers.
    /// </summary>
    public class SprinklerController
    {
        public const string UNKNOWN_TOKEN = "unknown token";
        public static readonly string DefaultSeed = Path.Combine(AppContext.BaseDirectory, "seed.json");

        readonly HttpListener _listener = new HttpListener();

        public ControllerState State { get; }

        public SprinklerController(string seedPath = null)
        {
            State = ControllerState.Load(seedPath ?? DefaultSeed);
        }

        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: SprinklerController <address> [port] [seed.json]");
                return;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 80;
            new SprinklerController(args.Length > 2 ? args[2] : null).Start(args[0], port);
            Console.WriteLine($"Sprinkler controller stand-in serving http://{args[0]}:{port}/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// A host name is also served under the addresses it resolves to, as requests name either.
        /// </summary>
        public void Start(string address, int port = 80)
        {
            var hosts = Dns.GetHostAddresses(address).Where(x => x.AddressFamily == AddressFamily.InterNetwork).Select(x => x.ToString());
            foreach (string host in hosts.Append(address).Distinct())
            {
                _listener.Prefixes.Add($"http://{host}:{port}/");
            }
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            _listener.Close();
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string reply;
                try
                {
                    lock (State)
                    {
                        reply = Answer(context.Request);
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    reply = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/html";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        string Answer(HttpListenerRequest request)
        {
            State.Tick();
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath.EndsWith("/No_content"))
            {
                string body = new StreamReader(request.InputStream).ReadToEnd();
                int split = body.IndexOf('=');
                return split > 0 && Post(body.Substring(0, split), Fields(body.Substring(split + 1))) ? "" : UNKNOWN_TOKEN;
            }
            string reply = Get(request.Url.Segments.Last() + request.Url.Query);
            return reply == null ? UNKNOWN_TOKEN : $"<div>{reply}</div>";
        }

        static Dictionary<string, string> Fields(string body)
        {
            return body.Split('|', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(':', 2)).ToDictionary(x => x[0], x => x.Length > 1 ? x[1] : "");
        }

        static int Int(Dictionary<string, string> fields, string key, int value)
        {
            return fields.TryGetValue(key, out string text) ? int.Parse(text) : value;
        }

        static string Time(int minutes)
        {
            return $"{minutes / 60:D2}:{minutes % 60:D2}";
        }

        string Get(string page)
        {
            ServerState server = State.CurrentServer;
            ZoneState zone = State.CurrentZone;
            switch (page)
            {
                case TokenConsts.GET_DASHBOARD:
                    return $"Server:{State.Server}|Day:{server.LastWateringDay}|Gallons:{server.Gallons}|Run:{Time(server.RunMinutes)}|Servers:{State.Servers.Count}|";
                case TokenConsts.GET_SERVER:
                    return $"Server:{State.Server}|Address:{server.Address}|Flow:{server.Flow}|Zones:{server.Zones}|Schedule:{server.Schedule}|";
                case TokenConsts.GET_SPRINKLER_HEALTH:
                    ZoneState health = server.ZoneOf(State.HealthZone);
                    return $"Zone:{State.HealthZone}|Error:{health.Error}|ErrorCount:{health.ErrorCount}|Rev:{State.Rev}|Bat:{State.Battery}|";
                case TokenConsts.GET_ZONE_STATUS:
                    return $"Zone:{State.Zone}|Positions:{zone.Points.Count}|Calibrated:{(zone.Calibrated ? 1 : 0)}|MD:{zone.MaxDistance}|MA:{zone.MaxAngle}|";
                case TokenConsts.GET_ZONE_POSITION:
                    // Position 0 is the head itself; 1 to the count are the stored points in sweep order.
                    bool stored = State.Position > 0 && State.Position <= zone.Points.Count;
                    int angle = stored ? zone.Points[State.Position - 1].Angle : (int)zone.Angle;
                    int distance = stored ? zone.Points[State.Position - 1].Distance : zone.Distance;
                    return $"Position:{State.Position}|Angle:{angle}|Distance:{distance}|Status:{State.CurrentStatus}|Delay:{State.Delay}|";
                case TokenConsts.GET_WATERING_SCHEDULE:
                    ScheduleState schedule = server.CurrentSchedule;
                    return $"Server:{State.Server}|Enable:{(schedule.Enable ? 1 : 0)}|Type:{schedule.Type}|Day:{schedule.Day}|Start:{schedule.Start}|Run:{Time(server.TotalRunMinutes)}|";
                case TokenConsts.GET_ZONE_RUN_TIME:
                    return $"Zone:{State.Zone}|Revolutions:{zone.Revolutions}|Inches:{zone.Inches.ToString(CultureInfo.InvariantCulture)}|Sensors:{server.Sensors}|Run:{Time(zone.RunMinutes)}|";
                default:
                    return null;
            }
        }

        bool Post(string token, Dictionary<string, string> fields)
        {
            switch (token)
            {
                case TokenConsts.POST_DASHBOARD:
                    PostDashboard(fields);
                    return true;
                case TokenConsts.POST_SERVER:
                    PostServer(fields);
                    return true;
                case TokenConsts.POST_SPRINKLER_HEALTH:
                    State.HealthZone = int.Parse(fields["Zone"]);
                    if (fields.ContainsKey("Action"))
                    {
                        State.CurrentServer.ZoneOf(State.HealthZone).Error = SprinklerHealthError.None;
                        State.CurrentServer.ZoneOf(State.HealthZone).ErrorCount = 0;
                    }
                    return true;
                case TokenConsts.POST_ZONE_ACTION:
                    PostZoneAction(fields);
                    return true;
                case TokenConsts.POST_ZONE_POSITION:
                    PostZonePosition(fields);
                    return true;
                case TokenConsts.POST_WATERING_SCHEDULE:
                    SelectServer(int.Parse(fields["Server"]));
                    ScheduleState schedule = State.CurrentServer.CurrentSchedule;
                    schedule.Enable = Int(fields, "Enable", schedule.Enable ? 1 : 0) == 1;
                    schedule.Type = (WaterDays)Int(fields, "Type", (int)schedule.Type);
                    schedule.Day = fields.GetValueOrDefault("Day", schedule.Day);
                    schedule.Start = fields.GetValueOrDefault("Start", schedule.Start);
                    return true;
                case TokenConsts.POST_ZONE_RUN_TIME:
                    PostZoneRunTime(fields);
                    return true;
                default:
                    return false;
            }
        }

        void SelectServer(int server)
        {
            if (server >= 0 && server < State.Servers.Count)
            {
                State.Server = server;
            }
        }

        void SelectZone(int zone)
        {
            if (zone >= 0 && zone < State.CurrentServer.Zones.Length)
            {
                State.Zone = zone;
            }
        }

        /// <summary>
        /// Server selection with the date and time, or the Wi-Fi settings: SSID, the password under
        /// an empty key, and the rollover Action (1 joins the SSID, 3 goes back to access-point mode).
        /// </summary>
        void PostDashboard(Dictionary<string, string> fields)
        {
            SelectServer(Int(fields, "Server", State.Server));
            State.Date = fields.GetValueOrDefault("Date", State.Date);
            State.Time = fields.GetValueOrDefault("Time", State.Time);
            State.Ssid = fields.GetValueOrDefault("SSID", State.Ssid);
            State.Password = fields.GetValueOrDefault("", State.Password);
            int action = Int(fields, "Action", 0);
            if (action == 1 || action == 3)
            {
                State.AccessPointMode = action == 3;
            }
        }

        /// <summary>
        /// Servers are numbered by their place in the list. Add selects the new server (its last
        /// watering day is the day it was added); Delete selects the one that takes the deleted
        /// number, or the last.
        /// </summary>
        void PostServer(Dictionary<string, string> fields)
        {
            int server = int.Parse(fields["Server"]);
            int action = Int(fields, "Action", -1);
            if (action == (int)ServerAction.Add)
            {
                State.Servers.Add(new ServerState { LastWateringDay = DateTime.Today.ToString("yyyy-MM-dd") });
                State.Server = State.Servers.Count - 1;
                return;
            }
            if (action == (int)ServerAction.Delete)
            {
                if (server >= 0 && server < State.Servers.Count)
                {
                    State.Servers.RemoveAt(server);
                    State.Server = Math.Max(0, Math.Min(server, State.Servers.Count - 1));
                }
                return;
            }
            SelectServer(server);
            if (State.Server == server)
            {
                ServerState selected = State.CurrentServer;
                selected.Address = fields.GetValueOrDefault("Address", selected.Address);
                selected.Zones = fields.GetValueOrDefault("Zones", selected.Zones);
                selected.Flow = Int(fields, "Flow", selected.Flow);
                selected.Schedule = Int(fields, "Schedule", selected.Schedule);
            }
        }

        /// <summary>
        /// Selects the zone and runs the action on it. Rotate turns the head ROTATE_DEGREES and
        /// stops; Advance turns it until Stop. Calibrate, Recall and Exit keep the device busy for
        /// their delay.
        /// </summary>
        void PostZoneAction(Dictionary<string, string> fields)
        {
            SelectZone(int.Parse(fields["Zone"]));
            if (!fields.ContainsKey("Action"))
            {
                return;
            }
            State.Position = 0;
            ZoneState zone = State.CurrentZone;
            switch ((ZoneAction)int.Parse(fields["Action"]))
            {
                case ZoneAction.Delete:
                    zone.Points.RemoveAll(x => x.Angle == (int)zone.Angle);
                    break;
                case ZoneAction.Insert:
                    // The points stay in the head's sweep order, starting from the first point.
                    int start = zone.Points.Count > 0 ? zone.Points[0].Angle : 0;
                    zone.Points.RemoveAll(x => x.Angle == (int)zone.Angle);
                    zone.Points.Add(new PointState((int)zone.Angle, zone.Distance));
                    zone.Points = zone.Points.OrderBy(x => (x.Angle - start + zone.MaxAngle + 1) % (zone.MaxAngle + 1)).ToList();
                    break;
                case ZoneAction.Calibrate:
                    zone.Calibrated = true;
                    State.Wait(ZonePositionStatus.Calibrating, ControllerState.CALIBRATE_DELAY, ZonePositionStatus.Ready);
                    break;
                case ZoneAction.Remove:
                    zone.Points.Clear();
                    break;
                case ZoneAction.Recall:
                    zone.Points = new List<PointState>(zone.Memory);
                    State.Wait(State.Status, ControllerState.RECALL_DELAY, State.Status);
                    break;
                case ZoneAction.Rotate:
                    State.Move(zone, ControllerState.ROTATE_DEGREES);
                    break;
                case ZoneAction.Advance:
                    State.Move(zone, null);
                    break;
                case ZoneAction.Stop:
                    State.Move(null, null);
                    break;
                case ZoneAction.Start:
                    State.Status = ZonePositionStatus.ProgrammingMode;
                    break;
                case ZoneAction.Exit:
                    State.Move(null, null);
                    zone.Memory = new List<PointState>(zone.Points);
                    State.Wait(ZonePositionStatus.Wait, ControllerState.EXIT_DELAY, ZonePositionStatus.Ready);
                    break;
            }
        }

        /// <summary>
        /// Selects the position (0 is the head); a Distance sets that position's distance, an
        /// Angle sends the head there, taking the distance of a point stored at that angle.
        /// </summary>
        void PostZonePosition(Dictionary<string, string> fields)
        {
            State.Position = int.Parse(fields["Position"]);
            ZoneState zone = State.CurrentZone;
            if (fields.ContainsKey("Distance"))
            {
                int distance = int.Parse(fields["Distance"]);
                if (State.Position == 0)
                {
                    zone.Distance = distance;
                }
                else if (State.Position <= zone.Points.Count)
                {
                    zone.Points[State.Position - 1] = zone.Points[State.Position - 1] with { Distance = distance };
                }
            }
            if (fields.ContainsKey("Angle"))
            {
                State.Move(null, null);
                zone.Angle = int.Parse(fields["Angle"]);
                zone.Distance = zone.Points.FirstOrDefault(x => x.Angle == (int)zone.Angle)?.Distance ?? zone.Distance;
            }
        }

        /// <summary>
        /// Selects the zone, then sets its revolutions and run time, the server's sensor option
        /// and the manual run: On waters, OpenValve flushes, Off stops.
        /// </summary>
        void PostZoneRunTime(Dictionary<string, string> fields)
        {
            SelectZone(int.Parse(fields["Zone"]));
            ZoneState zone = State.CurrentZone;
            zone.Revolutions = Int(fields, "Revolutions", zone.Revolutions);
            if (fields.ContainsKey("Run"))
            {
                string[] time = fields["Run"].Split(':');
                zone.RunMinutes = int.Parse(time[0]) * 60 + int.Parse(time[1]);
            }
            State.CurrentServer.Sensors = (SensorOption)Int(fields, "Sensors", (int)State.CurrentServer.Sensors);
            if (fields.ContainsKey("ManualRun"))
            {
                ManualRun run = (ManualRun)int.Parse(fields["ManualRun"]);
                State.Status = run == ManualRun.On ? ZonePositionStatus.Watering : run == ManualRun.OpenValve ? ZonePositionStatus.Flush : ZonePositionStatus.Off;
            }
        }
    }
}
