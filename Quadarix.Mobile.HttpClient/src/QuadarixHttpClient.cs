/*
 * Talks to a device over HTTP by posting form-encoded token=value commands and reading back
 * token-specific GET responses, and turns the replies into view models for the dashboard, manual
 * run, schedule, zone positioning, server and sensor screens. Every operation is a chain of Post
 * and Get calls. The device keeps a currently selected server and zone, so many methods post a
 * selection, read it back, check it with VerifyCorrectPost, and at the end post the earlier
 * selection again. Before changing settings, many methods call ExitZoneIfNeccesary, which turns
 * off watering or leaves programming or test mode and then polls ZonePositionResponse.Delay until
 * it reaches zero. Post pauses after each command, and Get throws UnknownTokenResponse on an
 * "unknown token" reply, which some callers catch to return partial or error-flagged results.
 */
using QuadaRix.Mobile.Logger;
using Quadarix.Mobile.Common;
using Quadarix.Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quadarix.Mobile.HttpClient {

    /// <summary>
    /// Besides the inherited HTTP client and base address, an instance holds an optional progress
    /// sink and a cached firmware response. Its operations are await chains that assume no other
    /// call changes the device's selected server or zone while they run.
    /// </summary>
    public class QuadarixHttpClient : HttpClientBaseAsync, IQuadarixHttpClient {

        private const bool LOG = true;
        /// <summary>
        /// Pause after a post, in seconds when isSeconds is true: 3 gives a 3000 ms wait.
        /// </summary>
        public const int DELAY_LENGTH = 3;
        /// <summary>
        /// Longer pause used after calibrate, start, recall, erase and duration changes: 6 seconds,
        /// which is 6000 ms.
        /// </summary>
        public const int DELAY_LENGTH_LONG = 6;

        /// <summary>
        /// Optional: the progress calls below check it for null before use.
        /// </summary>
        private IProgress _progress;

        /// <summary>
        /// Last response read by RefreshFirmwareInformation. It stays null until that method has
        /// run once, for example until LoadDashboard finishes.
        /// </summary>
        private SprinklerHealthResponse _firmwareInformation;

        public QuadarixHttpClient(IProgress progress, string host) : base(host) {
            _progress = progress;
        }

        /// <summary>
        /// Normalises host through Uri. A relative or malformed string throws UriFormatException
        /// and leaves the previous address in place.
        /// </summary>
        public void SetHostAddress(string host) {
            _baseAddress = new global::System.Uri(host).ToString();
        }

        /// <summary>
        /// Returns the cached value without making any request. Call RefreshFirmwareInformation for
        /// a fresh read.
        /// </summary>
        public SprinklerHealthResponse GetFirmwareInformation() {
            return _firmwareInformation;
        }

        /// <summary>
        /// Stores the response before returning it. If Get throws, the assignment never happens and
        /// the previous cached value is kept.
        /// </summary>
        public async Task<SprinklerHealthResponse> RefreshFirmwareInformation() {
            _firmwareInformation = await Get<SprinklerHealthResponse>();
            return _firmwareInformation;
        }

        /// <summary>
        /// Builds the dashboard for serverId and collects health events from every listed server.
        /// When firstTime is true, the passed serverId, otherServers and zoneId are replaced by
        /// values read from the device. The device ends with serverId and zoneId selected again,
        /// because reading the other servers switches the selection.
        /// </summary>
        public async Task<DashboardViewModel> LoadDashboard(bool firstTime, int serverId, int[] otherServers, int zoneId, string loadingText) {

            DashboardViewModel model = new DashboardViewModel();

            if(firstTime) {
                DashboardResponse dashboard = await Get<DashboardResponse>();
                // With a ServerCount of 3, otherServers becomes [0, 1, 2], so every server index
                // is visited in the loop below.
                serverId = dashboard.Server;
                otherServers = Enumerable.Range(0, dashboard.ServerCount).ToArray();
                
                ZoneStatusResponse zone = await Get<ZoneStatusResponse>();
                zoneId = zone.Zone;
            }

            ZonePositionResponse zonePosition = await Get<ZonePositionResponse>();
            // A device left in programming mode is taken out of it first. The loading dialog
            // appears only after ExitProgramming has finished waiting.
            if (zonePosition.Status == ZonePositionStatus.ProgrammingMode) {
                await ExitProgramming(zoneId);
                if (_progress != null) {
                    _progress.ShowProgressDialog(loadingText, false);
                }
            }
            // Selects the server and reads it back. VerifyCorrectPost throws
            // InvalidSetParameterException if the device reports a different server, which aborts
            // the whole load.
            await Post(new DashboardRequest() { Server = serverId }, 0, true);
            DashboardResponse getDashboardResponse = await Get<DashboardResponse>();

            VerifyCorrectPost(serverId, getDashboardResponse.Server);

            //Cause error if set doesn't work
            await Post(new ServerRequest() { Server = serverId }, 0, true);
            ServerResponse getServerResponse = await Get<ServerResponse>();
            VerifyCorrectPost(serverId, getServerResponse.Server);

            // Both responses write into the same model, and the server response fills it after the
            // dashboard response.
            getDashboardResponse.Fill(model);
            getServerResponse.Fill(model);
            model.Zone = zoneId;

            // GetServerSprinklerHealths posts serverId again and verifies it before reading the
            // zones.
            List<SprinklerHealthEvent> events = await GetServerSprinklerHealths(serverId);
            model.SprinklerEvents.AddRange(events);

            // When otherServers is null, only the current server's events are collected.
            if (otherServers != null) {
                for (int i = 0; i < otherServers.Length; i++) {
                    // The current server was read above, so it is skipped wherever it sits in the
                    // list.
                    if(otherServers[i] != serverId) {
                        // This call leaves otherServers[i] selected, so the dashboard read that
                        // follows is made while that server is selected. An index listed twice is
                        // read twice.
                        List<SprinklerHealthEvent> otherEvents = await GetServerSprinklerHealths(otherServers[i]);
                        model.SprinklerEvents.AddRange(otherEvents);

                        DashboardResponse otherServerDashboard = await Get<DashboardResponse>();
                        model.ServerWateringInfos.Add(new ServerWateringInfo() { GallonsUsed = otherServerDashboard.GallonsUsed, RunTimeMinutes = otherServerDashboard.RunTimeMinutes, LastWateringDay = otherServerDashboard.LastWateringDay });
                    }
                }
            }

            // Restores the server and zone that the loop changed. The firmware cache is refreshed
            // last, so GetFirmwareInformation reflects this load.
            await Post(new ServerRequest() { Server = serverId }, 0, true);
            await Post(new ZoneActionRequest() { Zone = zoneId }, 0, true);

            await RefreshFirmwareInformation();

            return model;
        }

        /// <summary>
        /// Posts the network name, then the password, then a rollover action with value 1 for
        /// server. The result is always true; a post that throws propagates instead.
        /// </summary>
        public async Task<bool> RolloverToPrivateNetwork(int server, string name, string password) {
            await Post(new DashboardWifiRequest() { SSID = name }, 0, true);
            await Post(new DashboardWifiPasswordRequest() { Password = password }, 0, true);
            //call rollover
            await Post(new DashboardWifiRequest() { Server = server, Action = 1 }, 0, true);
            return true;
        }

        /// <summary>
        /// Posts a single rollover action with value 3 for server. As in RolloverToPrivateNetwork,
        /// it returns true whenever the post does not throw.
        /// </summary>
        public async Task<bool> RolloverToAccessPointMode(int server) {
            //call rollover
            await Post(new DashboardWifiRequest() { Server = server, Action = 3 }, 0, true);
            return true;
        }

        /// <summary>
        /// Selects server with a 1 s pause, verifies it, then requests health for each enabled zone
        /// index. For example, ZonesEnabled [X, None, Y] queries zones 0 and 2 only. The device
        /// stays on server afterwards, so callers must post their own selection again.
        /// </summary>
        private async Task<List<SprinklerHealthEvent>> GetServerSprinklerHealths(int server) {

            await Post(new ServerRequest() { Server = server }, 1, true);
            ServerResponse getServerResponse = await Get<ServerResponse>();
            VerifyCorrectPost(server, getServerResponse.Server);

            await Get<ZoneStatusResponse>();

            List<SprinklerHealthEvent> events = new List<SprinklerHealthEvent>();
            for (int i = 0; i < getServerResponse.ZonesEnabled.Length; i++) {                
                if(getServerResponse.ZonesEnabled[i] != Zone.None) {
                    await Post(new SprinklerHealthRequest(i), 0);

                    SprinklerHealthResponse health = await Get<SprinklerHealthResponse>();

                    // An event is added only for a non-null error other than None, so an empty
                    // list means no zone reported a fault.
                    if (health.Error != null && health.Error != SprinklerHealthError.None) {
                        // Uses the server number from the device's reply, which VerifyCorrectPost
                        // has already matched to server.
                        SprinklerHealthEvent newEvent = health.GetHealthEvent(getServerResponse.Server);
                        events.Add(newEvent);
                    }
                }
            }

            return events;
        }

        /// <summary>
        /// Switches server and zone only when they differ from the current ones, then posts the
        /// clear action. It always posts currentServer and currentZone afterwards to restore the
        /// selection, and every post waits 1 s.
        /// </summary>
        public async Task ClearZoneError(int server, int currentServer, int zone, int currentZone) {
            Logger.Debug("Exiting zone if neccessary");
            await ExitZoneIfNeccesary();
            if (currentServer != server) {
                await Post(new ServerRequest() { Server = server }, 1, true);
            }

            Logger.Debug("Changing zone");

            if (currentZone != zone) {
                await Post(new ZoneActionRequest() { Zone = zone }, 1, true);
            }

            Logger.Debug("Posting clear action");

            await Post(new SprinklerHealthRequest(zone, SprinklerHealthAction.Clear), 1, true);

            await Post(new ServerRequest() { Server = currentServer }, 1, true);
            await Post(new ZoneActionRequest() { Zone = currentZone }, 1, true);
        }

        /// <summary>
        /// Sends stop and then exit for zone 0, waiting 3 s after each, then reads both status
        /// responses and discards them.
        /// </summary>
        public async Task Test() {
            await Post(new ZoneActionRequest() { Action = ZoneAction.Stop, Zone = 0 }, DELAY_LENGTH, true);
            await Post(new ZoneActionRequest() { Action = ZoneAction.Exit, Zone = 0 }, DELAY_LENGTH, true);
            await Get<ZoneStatusResponse>();
            await Get<ZonePositionResponse>();
        }

        #region manual
        /// <summary>
        /// Shared by LoadManual and SetScheduleNumberManual. When resetScheduleNumber is true and
        /// the firmware passes IsAtLeastVersionD, the server's schedule is set to 0 before reading.
        /// Older firmware keeps its schedule and the model reports SupportsMultipleSchedules as
        /// false.
        /// </summary>
        private async Task<ManualViewModel> LoadManual(int serverId, int zoneId, bool resetScheduleNumber) {

            await ExitZoneIfNeccesary();

            SprinklerHealthResponse sprinklerHealth = await Get<SprinklerHealthResponse>();
            if(resetScheduleNumber) {
                if(FirmwareUtils.IsAtLeastVersionD(sprinklerHealth.Rev)) {
                    await SetScheduleNumberNoLoad(serverId, 0);
                }
            }

            // Posts zoneId before the three reads, so the run-time read below follows this
            // selection.
            await Post(new ZoneRunTimeRequest() { Zone = zoneId }, 0, true);

            ZonePositionResponse status = await Get<ZonePositionResponse>();
            ServerResponse server = await Get<ServerResponse>();
            ZoneRunTimeResponse runTime = await Get<ZoneRunTimeResponse>();
            
            return new ManualViewModel() {
                Zone = zoneId,
                ServerId = serverId,
                ZonePositionStatus = status.Status,
                ScheduleNumber = server.CurrentSchedule,
                SupportsMultipleSchedules = FirmwareUtils.IsAtLeastVersionD(sprinklerHealth.Rev),
                RunTime = runTime.RunTime
            };
        }

        /// <summary>
        /// This public entry resets the schedule number to 0 on firmware that supports multiple
        /// schedules.
        /// </summary>
        public async Task<ManualViewModel> LoadManual(int serverId, int zoneId) {
            return await LoadManual(serverId, zoneId, true);
        }

        /// <summary>
        /// Performs the same reads as LoadManual without exiting an active zone, resetting the
        /// schedule or posting a zone. It therefore reports whatever zone the device currently has,
        /// while still labelling the model with zoneId.
        /// </summary>
        public async Task<ManualViewModel> CheckManualStatus(int serverId, int zoneId) {

            SprinklerHealthResponse sprinklerHealth = await Get<SprinklerHealthResponse>();
            
            ZonePositionResponse status = await Get<ZonePositionResponse>();
            ServerResponse server = await Get<ServerResponse>();
            ZoneRunTimeResponse runTime = await Get<ZoneRunTimeResponse>();

            return new ManualViewModel() {
                Zone = zoneId,
                ServerId = serverId,
                ZonePositionStatus = status.Status,
                ScheduleNumber = server.CurrentSchedule,
                SupportsMultipleSchedules = FirmwareUtils.IsAtLeastVersionD(sprinklerHealth.Rev),
                RunTime = runTime.RunTime
            };
        }

        /// <summary>
        /// In programming mode, the zone the device reports is exited and waited on, not
        /// manual.Zone. The run change is then posted with a 3 s pause, and the returned status is
        /// read after that pause.
        /// </summary>
        public async Task<ZonePositionResponse> SubmitManualChange(ManualViewModel manual, ManualRun run) {
            
            ZonePositionResponse status = await Get<ZonePositionResponse>();
            if(status.Status == ZonePositionStatus.ProgrammingMode) {
                ZoneStatusResponse zoneResponse = await Get<ZoneStatusResponse>();
                await ExitAndWait(zoneResponse.Zone);
            }

            await Post(new ZoneRunTimeRequest() {Zone = manual.Zone, ManualRun = run }, DELAY_LENGTH, true);

            return await Get<ZonePositionResponse>();
        }
        
        /// <summary>
        /// Posts exit with a 1 s pause, then polls the position status and sleeps through WaitDelay
        /// until the reported Delay is 0 or less. showPrompt only decides whether the progress
        /// indicator is shown.
        /// </summary>
        private async Task ExitAndWait(int zone, bool showPrompt = true) {
            Logger.Debug("ExitAndWait() - Status was not off so sending exit before manual change");
            await Post(new ZoneActionRequest() {Zone = zone, Action = ZoneAction.Exit }, 1, true);

            ZonePositionResponse exitResponse = await Get<ZonePositionResponse>();
            // There is no retry limit; the loop ends only when the device reports no remaining
            // delay.
            while(exitResponse != null && exitResponse.Delay > 0) {
                await WaitDelay(exitResponse, showPrompt);
                exitResponse = await Get<ZonePositionResponse>();
            }
        }
        #endregion

        #region schedule
        /// <summary>
        /// Exits any active state with a visible wait, optionally resets the schedule number to 0
        /// on version D firmware, reads the schedule and server, then adds one run-time entry for
        /// each enabled zone.
        /// </summary>
        private async Task<ScheduleViewModel> LoadSchedule(int serverId, Zone[] zones, int currentZone, bool resetScheduleNumber) {
            await ExitZoneIfNeccesary(true);

            SprinklerHealthResponse sprinklerHealth = await Get<SprinklerHealthResponse>();
            if(resetScheduleNumber) {
                if(FirmwareUtils.IsAtLeastVersionD(sprinklerHealth.Rev)) {
                    await SetScheduleNumberNoLoad(serverId, 0);
                }
            }

            ScheduleViewModel model = new ScheduleViewModel();
            model.ServerId = serverId;

            WateringScheduleResponse response = await Get<WateringScheduleResponse>();
            model.CurrentScheduleType = response.ScheduleItem;
            model.IsEnabled = response.Enabled;

            ServerResponse serverResponse = await Get<ServerResponse>();
            model.CurrentSchedule = serverResponse.CurrentSchedule;

            model.SupportsMultipleSchedules = FirmwareUtils.IsAtLeastVersionD(sprinklerHealth.Rev);

            // Each non-None index i is selected and read in turn. For example, zones [A, None, B]
            // adds entries for 0 and 2, tagged with their zone type. The device is left on the
            // last enabled zone.
            for(int i = 0; i < zones.Length; i ++) {
                if(zones[i] != Zone.None) {
                    await Post(new ZoneRunTimeRequest() { Zone = i }, 0, true);

                    ZoneRunTimeResponse zoneResponse = await Get<ZoneRunTimeResponse>();
                    model.SprinklerInformation.Add(new SprinklerInformation() { Zone = i, Inches = zoneResponse.Inches, Revolutions = zoneResponse.Revolutions, RunTime = zoneResponse.RunTime, ZoneType = zones[i]} );
                }
            }
            
            // Selects currentZone again and re-reads the schedule type, because the loop changed
            // the selected zone. IsEnabled keeps the value from the first read.
            await Post(new ZoneActionRequest() { Zone = currentZone }, 0, true);

            response = await Get<WateringScheduleResponse>();
            model.CurrentScheduleType = response.ScheduleItem;

            return model;
        }

        /// <summary>
        /// This public entry resets the schedule number. Callers that have just set a schedule use
        /// the private overload with false.
        /// </summary>
        public async Task<ScheduleViewModel> LoadSchedule(int serverId, Zone[] zones, int currentZone) {
            return await LoadSchedule(serverId, zones, currentZone, true);
        }

        private async Task SetScheduleNumberNoLoad(int serverId, int scheduleNumber) {
            await Post(new ServerRequest() { Server = serverId, ScheduleNumber = scheduleNumber }, 0, true);
        }

        /// <summary>
        /// Reloads with resetScheduleNumber false, so the schedule just chosen is not set back to
        /// 0.
        /// </summary>
        public async Task<ScheduleViewModel> SetScheduleNumber(int serverId, Zone[] zones, int currentZone, int scheduleNumber) {
            await SetScheduleNumberNoLoad(serverId, scheduleNumber);
            
            return await LoadSchedule(serverId, zones, currentZone, false);
        }

        /// <summary>
        /// Exits any active zone, posts the schedule number, then reloads the manual view without
        /// resetting the number.
        /// </summary>
        public async Task<ManualViewModel> SetScheduleNumberManual(int serverId, Zone[] zones, int currentZone, int scheduleNumber) {
            await ExitZoneIfNeccesary(true);
            await Post(new ServerRequest() { Server = serverId, ScheduleNumber = scheduleNumber }, 0, true);
            return await LoadManual(serverId, currentZone, false);
        }

        /// <summary>
        /// Posts the revolution count with a 3 s pause and reads it back. A mismatch, for example
        /// revs 12 read back as 10, logs both values and returns null before currentZone is
        /// selected again. On success, the result holds the values read back plus the schedule's
        /// overall run time.
        /// </summary>
        public async Task<SetRevolutionsResult> SetRevolutions(int server, int zone, int revs, int currentZone) {
            await ExitZoneIfNeccesary();

            await Post(new ZoneRunTimeRequest() { Zone = zone, Revolutions = revs }, DELAY_LENGTH, true);

            ZoneRunTimeResponse validate = await Get<ZoneRunTimeResponse>();
            if(validate.Revolutions != revs) {
                Logger.Debug("Revolutions does not match what we just set. Got back revs: " + validate.Revolutions + " tried to set it to: " + revs);
                return null;
            }
            WateringScheduleResponse schedule = await Get<WateringScheduleResponse>();
            SprinklerInformation sprinkler = new SprinklerInformation() {
                Zone = validate.Zone,
                Inches = validate.Inches,
                Revolutions = validate.Revolutions,
                RunTime = validate.RunTime
            };
            await Post(new ZoneActionRequest() { Zone = currentZone }, 0, true);
            return new SetRevolutionsResult() { SprinklerInformation = sprinkler, OverallRunTime = schedule.RunTime };
        }

        /// <summary>
        /// Unlike SetRevolutions, the result is not compared with mins; currentZone is selected
        /// again afterwards.
        /// </summary>
        public async Task<SetRevolutionsResult> SetDuration(int server, int zone, int mins, int currentZone) {
            await ExitZoneIfNeccesary();

            //post, and wait additional length of time.
            await Post(new ZoneRunTimeRequest() { Zone = zone, RunMins = mins }, DELAY_LENGTH_LONG, true);

            // The result is filled from this read taken after the 6 s pause.
            ZoneRunTimeResponse validate = await Get<ZoneRunTimeResponse>();

            await Get<ZoneStatusResponse>();

            WateringScheduleResponse schedule = await Get<WateringScheduleResponse>();
            SprinklerInformation sprinkler = new SprinklerInformation() {
                Zone = validate.Zone,
                Inches = validate.Inches,
                Revolutions = validate.Revolutions,
                RunTime = validate.RunTime
            };
            await Post(new ZoneActionRequest() { Zone = currentZone }, 0, true);
            return new SetRevolutionsResult() { SprinklerInformation = sprinkler, OverallRunTime = schedule.RunTime };
        }

        /// <summary>
        /// Posts the schedule choice with a 500 ms pause, then reloads without resetting the
        /// schedule number.
        /// </summary>
        public async Task<ScheduleViewModel> SetCurrentSchedule(int currentServer, ScheduleItem item, bool enabled, Zone[] zones, int zone) {
            await Post(new WateringScheduleRequest() { Server = currentServer, Enabled = enabled, ScheduleItem = item }, 500, false);
            return await LoadSchedule(currentServer, zones, zone, false);
        }
        #endregion

        #region zone
        /// <summary>
        /// Posts zoneId, then copies calibration, maximum angle, maximum distance and position
        /// count from the zone status. serverId is only copied into the model.
        /// </summary>
        public async Task<ZoneViewModel> LoadZone(int serverId, int zoneId) {
            
            Log("Loading zone: " + zoneId);

            ZoneViewModel zoneViewModel = new ZoneViewModel();
            zoneViewModel.Zone = zoneId;
            zoneViewModel.ServerId = serverId;

            //assumes we're on the correct server
            await Post(new ZoneActionRequest() { Zone = zoneId }, 0, true);

            ZoneStatusResponse response = await Get<ZoneStatusResponse>();
            zoneViewModel.IsCalibrated = response.Calibrated;
            zoneViewModel.MaxAngle = response.MaxAngle;
            zoneViewModel.MaxDistance = response.MaxDistance;
            zoneViewModel.PositionCount = response.PositionCount;

            return zoneViewModel;
        }

        /// <summary>
        /// When the device is not in programming mode, watering or flush is turned off first. Start
        /// is then posted with a 6 s pause and a fresh status is returned. If the device is already
        /// in programming mode, the first read is returned and nothing is posted.
        /// </summary>
        public async Task<ZonePositionResponse> StartPositioning(int zone) {

            Log("Starting positioning");

            ZonePositionResponse response = await Get<ZonePositionResponse>();
            if (response.Status != ZonePositionStatus.ProgrammingMode) {
                if (ShouldSendManualOff(response.Status)) {
                    await SendManualOff(zone);
                }
                Log("status is not ready so doing action: Start");
                await Post(new ZoneActionRequest() { Action = ZoneAction.Start, Zone = zone }, DELAY_LENGTH_LONG, true);
                return await Get<ZonePositionResponse>();
            }

            return response;
        }

        /// <summary>
        /// Posts the position, then reads zone status. It sends the same requests as
        /// LoadPositionStatus.
        /// </summary>
        public async Task<ZoneStatusResponse> LoadPosition(int position) {
            await Post(new ZonePositionRequest() { Position = position }, 0, true);
            return await Get<ZoneStatusResponse>();
        }

        /// <summary>
        /// Exits without a progress prompt, starts calibration and waits 6 s. It then polls every 5
        /// s, showing the remaining delay as a toast, until the device reports Delay 0.
        /// </summary>
        public async Task<ZonePositionResponse> CalibrateZone(int zoneId) {
            //exit if need be
            await ExitZoneIfNeccesary(false);

            await Post(new ZoneActionRequest() { Action = ZoneAction.Calibrate, Zone = zoneId}, DELAY_LENGTH_LONG, true);

            Logger.Debug("About to keep checking for calibration completion");

            ZonePositionResponse getZonePositionResponse;
            while (true) {
                getZonePositionResponse = await Get<ZonePositionResponse>();
                // The loop stops only on a Delay of exactly 0, and the last response read is
                // returned.
                if (getZonePositionResponse == null || getZonePositionResponse.Delay == 0) {
                    break;
                }
                Logger.Debug("Got response. Delay is now: " + getZonePositionResponse.Delay);
                if (_progress != null) {
                    _progress.ShowToast(getZonePositionResponse.Delay);
                }
                await Task.Delay(5000);
            }

            return getZonePositionResponse;
        }
        #endregion

        #region servers  
        /// <summary>
        /// Reads each server in turn into serversModel. The count comes from the dashboard. If that
        /// read answers unknown token, currentServer + 1 is used instead, so currentServer 2 reads
        /// servers 0 to 2.
        /// </summary>
        public async Task<ServersViewModel> LoadServers(int currentServer) {
            ServersViewModel serversModel = new ServersViewModel();

            await ExitZoneIfNeccesary(true);

            int serverCount = currentServer + 1;

            DashboardResponse dashboardResponse;
            //make sure dashboard response works
            try {
                dashboardResponse = await Get<DashboardResponse>();
                serverCount = dashboardResponse.ServerCount;
            }
            catch (UnknownTokenResponse) {
            }

            for (int i = 0; i < serverCount; i++) {
                // Waits 300 ms (isSeconds is false) after selecting server i.
                await Post(new ServerRequest() { Server = i }, 300, false);

                ServerResponse server = null;
                try {
                    server = await Get<ServerResponse>();
                    SensorOption sensorOption = SensorOption.None;
                    //pull sensor type

                    ZoneRunTimeResponse zoneRunTime = await Get<ZoneRunTimeResponse>();
                    sensorOption = zoneRunTime.Sensors;

                    // An InvalidSetParameterException thrown here is not caught by this handler
                    // and ends the whole load.
                    VerifyCorrectPost(i, server.Server);
                    server.Fill(serversModel, sensorOption);
                } 
                catch (UnknownTokenResponse) {
                    //Couldn't get server info for that one because it crashed out or something
                    Log("Loading server unknown response: " + i);
                    // Reached when the server read succeeded but the run-time read answered
                    // unknown token; that server is then added with no sensor. If the server read
                    // itself failed, server is still null and nothing is added.
                    if (server != null) {
                        server.Fill(serversModel, SensorOption.None);
                    }
                }
                server = null;
            }

            // Selects currentServer again only if it is within the count read, because the loop
            // left the device on the last server.
            if(currentServer < serverCount) {
                await Post(new ServerRequest() { Server = currentServer }, 1, true);
            }

            return serversModel;
        }

        /// <summary>
        /// Posts an add action on currentServer, then selects the server number the device reports
        /// back. It configures that server with address, zones and flow, and sets the sensor option
        /// through zone 0. An unknown-token reply at any step returns a server built from the
        /// inputs, with IsError true and no sensor; other exceptions propagate.
        /// </summary>
        public async Task<Quadarix.Mobile.ViewModels.Server> AddServer(int currentServer, int flow, string address, Zone[] zones, SensorOption option) {
            try {
                //post add action. device will remember the server!
                await Post(new ServerRequest() { Server = currentServer, Action = ServerAction.Add }, 0, true);

                ServerResponse getServerResponse = await Get<ServerResponse>();

                // Selects the number the device returned after the add, so the configuration below
                // goes to that server.
                await Post(new ServerRequest() { Server = getServerResponse.Server }, 0, true);
                ServerResponse createdServerResponse = await Get<ServerResponse>();

                await Post(new ServerRequest() { Server = createdServerResponse.Server, Address = address, Zones = zones, FlowMeter = flow }, 0, true);
                
                //This tells the system about the sensor option
                await Post(new ZoneRunTimeRequest() { Zone = 0, SensorOption = option }, 1, true);

                //this gets the new server response and forms the created server.
                ServerResponse secondResponse = await Get<ServerResponse>();

                ZonePositionResponse zonePosition = await Get<ZonePositionResponse>();

                Quadarix.Mobile.ViewModels.Server createdServer = secondResponse.GetServer();
                // The error flag comes from the zone position status, not from the server
                // response.
                createdServer.IsError = zonePosition.Status.IsError();
                return createdServer;
            }
            catch (UnknownTokenResponse) {
                return new Quadarix.Mobile.ViewModels.Server() {Address = address, Zones = zones, SensorOption = SensorOption.None, Flow = flow, IsError = true };
            }
        }

        /// <summary>
        /// Reads whichever server is currently selected; nothing is posted.
        /// </summary>
        public async Task<Quadarix.Mobile.ViewModels.Server> ReadServer() {
            //this gets the new server response and forms the created server.
            ServerResponse response = await Get<ServerResponse>();
            return response.GetServer();
        }

        /// <summary>
        /// Selects serverToEdit, posts the new settings with a 500 ms pause, sets the sensor option
        /// and returns the server as read back. The device stays on serverToEdit afterwards. An
        /// unknown-token reply gives an error-flagged server built from the inputs.
        /// </summary>
        public async Task<Quadarix.Mobile.ViewModels.Server> EditServer(int currentServer, int serverToEdit, int flow, string address, Zone[] zones, SensorOption option) {
            try {
                //This sets the server to be edited. Edited server comes from here.
                await Post(new ServerRequest() { Server = serverToEdit }, 0, true);

                await Post(new ServerRequest() { Server = serverToEdit, Address = address, Zones = zones, FlowMeter = flow }, 500, false);

                //This tells the system about the sensor option
                await Post(new ZoneRunTimeRequest() { Zone = 0, SensorOption = option }, 1, true);

                //this gets the new server response and forms the edited server.
                ServerResponse response = await Get<ServerResponse>();

                ZonePositionResponse zonePosition = await Get<ZonePositionResponse>();
                Quadarix.Mobile.ViewModels.Server editedServer = response.GetServer();
                editedServer.IsError = zonePosition.Status.IsError();
                return editedServer;
            }
            catch (UnknownTokenResponse) {
                return new Quadarix.Mobile.ViewModels.Server() { Address = address, Zones = zones, SensorOption = SensorOption.None, Flow = flow, IsError = true };
            }
        }

        /// <summary>
        /// Deletes by index with a 500 ms pause; nothing is read back.
        /// </summary>
        public async Task DeleteServer(int toDelete) {
            await Post(new ServerRequest() { Action = ServerAction.Delete, Server = toDelete }, 500, false);
        }
        #endregion

        #region zone positioning
        /// <summary>
        /// Reads the position status without posting anything first.
        /// </summary>
        public async Task<ZonePositionResponse> GetZoneStatus() {
            return await Get<ZonePositionResponse>();
        }

        /// <summary>
        /// Posts the position, then reads the position status. LoadPositionStatus posts the same
        /// request but reads zone status instead.
        /// </summary>
        public async Task<ZonePositionResponse> GetZonePosition(int position) {
            await Post(new ZonePositionRequest() { Position = position }, 0, true);
            return await Get<ZonePositionResponse>();
        }

        public async Task<ZoneStatusResponse> LoadPositionStatus(int position) {
            await Post(new ZonePositionRequest() { Position = position }, 0, true);
            return await Get<ZoneStatusResponse>();
        }

        /// <summary>
        /// Stops with a 300 ms pause. StopRotating sends the same action but waits 1 s.
        /// </summary>
        public async Task<ZonePositionResponse> StopPositioning(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Stop }, 300, false);
            return await Get<ZonePositionResponse>();
        }

        public async Task SetPointDistance(int position, int inches) {
            await Post(new ZonePositionRequest() { Position = position, DistanceInches = inches }, 0, true);
        }

        /// <summary>
        /// Returns as soon as the post completes, with no pause and no status read.
        /// </summary>
        public async Task StartRotating(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Rotate }, 0, true);
        }

        public async Task StartAdvancing(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Advance }, 0, true);
        }

        public async Task<ZonePositionResponse> StopRotating(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Stop }, 1, true);
            return await Get<ZonePositionResponse>();
        }

        /// <summary>
        /// Returns the status read straight after the insert post, with no pause.
        /// </summary>
        public async Task<ZonePositionResponse> Save(int zone) {
            //Insert current to list action!
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Insert }, 0, true);            

            return await Get<ZonePositionResponse>();
        }

        /// <summary>
        /// Any status other than Ready triggers an exit and a wait until the device reports no
        /// delay. One more read follows, so the returned value carries the status after exiting.
        /// </summary>
        public async Task<ZonePositionResponse> ExitProgramming(int zone) {
            //get status
            ZonePositionResponse response = await Get<ZonePositionResponse>();
            if (response.Status != ZonePositionStatus.Ready) {
                //This tells the device to go back to any current scheduled stuff
                await ExitAndWait(zone);

                //This is here for the return value. exit returns the delay, this guy returns the status
                response = await Get<ZonePositionResponse>();
            }

            Logger.Debug("Done exiting programming");
            return response;
        }

        /// <summary>
        /// Passes the same server and zone as both target and current. No switch posts are sent,
        /// but the restore posts still are. The method always returns null.
        /// </summary>
        public async Task<ZonePositionResponse> ClearErrorAndExit(int server, int zone) {
            await ExitProgramming(zone);

            Logger.Debug("About to clear error");
            await ClearZoneError(server, server, zone, zone);
            return null;
        }

        /// <summary>
        /// Moves to angle at position with a 3 s pause before reading the status.
        /// </summary>
        public async Task<ZonePositionResponse> GoToPosition(int position, int angle) {
            await Post(new ZonePositionRequest() { Position = position, Angle = angle }, DELAY_LENGTH, true);
            return await Get<ZonePositionResponse>();
        }

        /// <summary>
        /// Posts a delete action for zone with a 3 s pause, then reads the status.
        /// </summary>
        public async Task<ZonePositionResponse> DeletePoint(int zone, ZonePoint point) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Delete }, DELAY_LENGTH, true);
            return await Get<ZonePositionResponse>();
        }

        /// <summary>
        /// Recall and erase each wait 6 s before the status read.
        /// </summary>
        public async Task<ZonePositionResponse> RecallZone(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Recall }, DELAY_LENGTH_LONG, true);
            return await Get<ZonePositionResponse>();
        }

        public async Task<ZonePositionResponse> EraseZone(int zone) {
            await Post(new ZoneActionRequest() { Zone = zone, Action = ZoneAction.Remove }, DELAY_LENGTH_LONG, true);
            return await Get<ZonePositionResponse>();
        }
        #endregion

        #region sensor
        /// <summary>
        /// Exits without a progress prompt, posts the sensor option for zone with a 3 s pause, then
        /// reads the run time back.
        /// </summary>
        public async Task<ZoneRunTimeResponse> SetSensorChange(int zone, SensorOption option) {
            await ExitZoneIfNeccesary(false);
            await Post(new ZoneRunTimeRequest() { Zone = zone, SensorOption = option }, DELAY_LENGTH, true);

            return await Get<ZoneRunTimeResponse>();
        }

        /// <summary>
        /// Reads health for zone; the firmware cache is not updated.
        /// </summary>
        public async Task<SprinklerHealthResponse> GetSprinklerHealth(int zone) {
            await Post(new SprinklerHealthRequest(zone), 0, true);
            return await Get<SprinklerHealthResponse>();
        }
        #endregion

        #region post
        /// <summary>
        /// Sends requestData as one form field, token=body, to the fixed No_content path; the reply
        /// body is only logged. It then pauses: with isSeconds true, delay 3 waits 3000 ms; with
        /// false, delay 500 waits 500 ms. A delay of 0 or less means no pause.
        /// </summary>
        private async Task Post(IPostRequest requestData, int delay = 0, bool isSeconds = true) {            
            string requestDataString = requestData.GetToken() + "=" + requestData.PostBody();
            var postContent = new StringContent(requestDataString);
            postContent.Headers.ContentType = new global::System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");

            string url = _baseAddress + "/No_content";
            Log("Attempting to send POST to: " + url + "  with content: " + requestDataString);
            HttpResponseMessage response = await _httpClient.PostAsync(url, postContent);
            var responseString = await response.Content.ReadAsStringAsync();
            Log("Got response back from : " + url + ": " + responseString);
            if(delay > 0) {
                Log("SecondsDelay: " + delay + " awaiting isSeconds: " + isSeconds.ToString());
                await Task.Delay(isSeconds ? delay * 1000 : delay);
                Log("Done waiting");
            }
        }
        #endregion

        #region Get response
        /// <summary>
        /// Creates an empty T to get its token, GETs base address plus token, and fills that same
        /// instance from the parsed reply, so the result is never null. A reply containing "unknown
        /// token" in any letter case throws UnknownTokenResponse before parsing. GetStringAsync
        /// throws on a non-success status.
        /// </summary>
        private async Task<T> Get<T>() where T : IGetResponse, new() {
            var requestData = new T();

            string url = _baseAddress + requestData.GetToken();
            Log("Attempting to send GET to: " + url);

            var responseData = await _httpClient.GetStringAsync(url);
            Log("Got response back from : " + url + ": " + responseData);

            if(responseData != null && responseData.ToLower().Contains("unknown token")) {
                throw new UnknownTokenResponse(url);
            }

            requestData.Parse(Parser.Parse(responseData));
            return requestData;
        }
        #endregion

        #region helpers
        private void Log(string message) {
            Logger.Debug(message);
        }

        /// <summary>
        /// Throws InvalidSetParameterException when the id the device reports differs from the id
        /// that was posted.
        /// </summary>
        private void VerifyCorrectPost(int sentId, int receivedId) {
            if(sentId != receivedId) {
                throw new InvalidSetParameterException(sentId, receivedId);
            }
        }

        /// <summary>
        /// Sleeps for the reported delay plus 1 s. A NoSprinkler status first adds 4 to the
        /// response's own Delay, so Delay 5 becomes 9 and the wait is 10000 ms; otherwise Delay 5
        /// waits 6000 ms. Nothing is awaited when the response is null or Delay is 0.
        /// </summary>
        private async Task WaitDelay(ZonePositionResponse response, bool showProgress = true) {
            if (response != null && response.Delay > 0) {
                if(response.Status == ZonePositionStatus.NoSprinkler && response.Delay > 0) {
                    Logger.Debug("Response is no sprinkler, so adding delay");
                    //add the change time since it shows that we're still not ready yet!
                    response.Delay += 4;
                }
                Logger.Debug("WaitDelay is " + response.Delay + " seconds");
                if (_progress != null && showProgress) {
                    _progress.ShowIndeterminant(response.Delay);
                }

                await Task.Delay(response.Delay * 1000 + 1000);
            }
            Logger.Debug("No delay or finished");
        }

        /// <summary>
        /// Reads the position status and the selected zone. Watering or flush gets a manual off,
        /// programming or test mode gets ExitAndWait, and any other status sends nothing. showWait
        /// applies only to the exit path, because the manual-off path always shows progress.
        /// </summary>
        public async Task ExitZoneIfNeccesary(bool showWait) {
            ZonePositionResponse zoneStatus = await Get<ZonePositionResponse>();
            ZoneStatusResponse zoneReponse = await Get<ZoneStatusResponse>();

            if (ShouldSendManualOff(zoneStatus.Status)) {
                Log("Status is watering or flush. Sending manual off");
                await SendManualOff(zoneReponse.Zone);
            }
            else if (ShouldSendExit(zoneStatus.Status)) {
                Log("Status is watering. Sending exit");
                await ExitAndWait(zoneReponse.Zone, showWait);
            }
        }

        private bool ShouldSendManualOff(ZonePositionStatus status) {
            return status == ZonePositionStatus.Watering || status == ZonePositionStatus.Flush;
        }

        private bool ShouldSendExit(ZonePositionStatus status) {
            return status == ZonePositionStatus.ProgrammingMode || status == ZonePositionStatus.Test;
        }

        /// <summary>
        /// Shows the wait indicator by default.
        /// </summary>
        private async Task ExitZoneIfNeccesary() {
            await ExitZoneIfNeccesary(true);
        }

        /// <summary>
        /// Posts manual off for zone with a 500 ms pause, then polls like ExitAndWait until Delay
        /// reaches 0, always showing progress.
        /// </summary>
        private async Task SendManualOff(int zone) {
            await Post(new ZoneRunTimeRequest() { Zone = zone, ManualRun = ManualRun.Off }, 500, false);

            ZonePositionResponse response = await Get<ZonePositionResponse>();
            while(response != null && response.Delay > 0) {
                await WaitDelay(response, true);
                //fetch again
                response = await Get<ZonePositionResponse>();
            }
        }

        /// <summary>
        /// Always exits any active state and posts the zone, whether or not it is already selected.
        /// It then throws InvalidSetParameterException if the device reports a different zone.
        /// </summary>
        public async Task<ZoneStatusResponse> ChangeZoneIfNeccesary(int zoneAboutToProgram) {
            await ExitZoneIfNeccesary();
            await Post(new ZoneActionRequest() { Zone = zoneAboutToProgram }, 0, true);
            ZoneStatusResponse response = await Get<ZoneStatusResponse>();
            VerifyCorrectPost(zoneAboutToProgram, response.Zone);

            return response;
        }

        /// <summary>
        /// Always exits any active state and posts the server, then verifies it against the server
        /// read back.
        /// </summary>
        public async Task<ServerResponse> ChangeServerIfNeccesary(int serverId) {
            await ExitZoneIfNeccesary();
            await Post(new ServerRequest() { Server = serverId }, 0, true);
            ServerResponse serverResponse = await Get<ServerResponse>();
            VerifyCorrectPost(serverId, serverResponse.Server);

            return serverResponse;
        }

        /// <summary>
        /// Reads the revision fresh on every call and leaves the cached firmware information
        /// unchanged.
        /// </summary>
        public async Task<string> GetFirmwareVersion() {
            SprinklerHealthResponse response = await Get<SprinklerHealthResponse>();
            return response.Rev;
        }
        #endregion
    }
}
