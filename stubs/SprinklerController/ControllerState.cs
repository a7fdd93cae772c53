// Stand-in for the sprinkler controller device (no device can be had here): the state the
// controller keeps in memory, seeded from seed.json. Properties are seeded; fields are what the
// device picks up while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Stubs.Controller
{
    public class ControllerState
    {
        public const double DEGREES_PER_SECOND = 10;
        public const int ROTATE_DEGREES = 5;
        public const int CALIBRATE_DELAY = 8;
        public const int RECALL_DELAY = 3;
        public const int EXIT_DELAY = 2;

        public int Server { get; set; }
        public int Zone { get; set; }
        public string Rev { get; set; }
        public string Battery { get; set; }
        public List<ServerState> Servers { get; set; }

        public int HealthZone;
        public int Position;
        public string Date, Time, Ssid, Password;
        public bool AccessPointMode = true;
        public ZonePositionStatus Status = ZonePositionStatus.Off;

        ZonePositionStatus _busyStatus;
        DateTime _busyUntil;
        ZoneState _moving;
        double? _travel;
        DateTime _lastTick;

        public static ControllerState Load(string path)
        {
            var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
            return JsonSerializer.Deserialize<ControllerState>(File.ReadAllText(path), options);
        }

        public ServerState CurrentServer => Servers[Server];

        public ZoneState CurrentZone => CurrentServer.ZoneOf(Zone);

        /// <summary>
        /// Seconds left of the wait that the last Calibrate, Recall or Exit started.
        /// </summary>
        public int Delay => Math.Max(0, (int)Math.Ceiling((_busyUntil - DateTime.UtcNow).TotalSeconds));

        /// <summary>
        /// A health error on the current zone is reported while nothing else keeps the controller busy.
        /// </summary>
        public ZonePositionStatus CurrentStatus => Delay > 0 ? _busyStatus
            : CurrentZone.Error != SprinklerHealthError.None && (Status == ZonePositionStatus.Off || Status == ZonePositionStatus.Ready) ? ZonePositionStatus.SprinklerError : Status;

        public void Wait(ZonePositionStatus during, int seconds, ZonePositionStatus after)
        {
            _busyStatus = during;
            _busyUntil = DateTime.UtcNow.AddSeconds(seconds);
            Status = after;
        }

        /// <summary>
        /// Turns the zone's head at DEGREES_PER_SECOND, for travel degrees or, when null, until the
        /// next Move; a null zone stops the head.
        /// </summary>
        public void Move(ZoneState zone, double? travel)
        {
            Tick();
            _moving = zone;
            _travel = travel;
        }

        public void Tick()
        {
            DateTime now = DateTime.UtcNow;
            if (_moving != null)
            {
                double step = DEGREES_PER_SECOND * (now - _lastTick).TotalSeconds;
                if (_travel.HasValue)
                {
                    step = Math.Min(step, _travel.Value);
                    _travel -= step;
                }
                _moving.Angle = (_moving.Angle + step) % (_moving.MaxAngle + 1);
                if (_travel == 0)
                {
                    _moving = null;
                }
            }
            _lastTick = now;
        }
    }

    public class ServerState
    {
        public string Address { get; set; } = "";
        public string Zones { get; set; } = "00000000";
        public int Flow { get; set; }
        public int Schedule { get; set; }
        public SensorOption Sensors { get; set; } = SensorOption.None;
        public string LastWateringDay { get; set; } = "";
        public int Gallons { get; set; }
        public int RunMinutes { get; set; }
        public Dictionary<int, ScheduleState> Schedules { get; set; } = new Dictionary<int, ScheduleState>();
        public List<ZoneState> ZoneData { get; set; } = new List<ZoneState>();

        public ZoneState ZoneOf(int zone)
        {
            while (ZoneData.Count <= zone)
            {
                ZoneData.Add(new ZoneState());
            }
            return ZoneData[zone];
        }

        /// <summary>
        /// Each schedule number has its own schedule; a number not used before starts disabled.
        /// </summary>
        public ScheduleState CurrentSchedule
        {
            get
            {
                if (!Schedules.ContainsKey(Schedule))
                {
                    Schedules[Schedule] = new ScheduleState();
                }
                return Schedules[Schedule];
            }
        }

        /// <summary>
        /// The schedule runs every zone in use for its run time, one after the other.
        /// </summary>
        public int TotalRunMinutes => Enumerable.Range(0, Zones.Length).Where(z => Zones[z] != '0').Sum(z => ZoneOf(z).RunMinutes);
    }

    public class ScheduleState
    {
        public bool Enable { get; set; }
        public WaterDays Type { get; set; }
        public string Day { get; set; } = "0000000";
        public string Start { get; set; } = "00:00";
    }

    public class ZoneState : IJsonOnDeserialized
    {
        public int RunMinutes { get; set; }
        public int Revolutions { get; set; }
        public float Inches { get; set; }
        public bool Calibrated { get; set; }
        public int MaxAngle { get; set; } = 360;
        public int MaxDistance { get; set; } = 720;
        public SprinklerHealthError Error { get; set; }
        public int ErrorCount { get; set; }
        public double Angle { get; set; }
        public int Distance { get; set; } = 180;
        public List<PointState> Points { get; set; } = new List<PointState>();

        /// <summary>
        /// The points as they stood at the last Exit (or the seed), which Recall brings back.
        /// </summary>
        public List<PointState> Memory = new List<PointState>();

        void IJsonOnDeserialized.OnDeserialized()
        {
            Memory = new List<PointState>(Points);
        }
    }

    public record PointState(int Angle, int Distance);
}
