/*
 * Drives the app's sprinkler controller session by holding the selected server, zone and zone
 * layout and sending each operation through the HTTP client wrapped in
 * HttpHelper.ExecuteRequestAsync. Most public operations start a background Task.Run, call the
 * client, and on success update state and pass the result to the navigation object. Positioning
 * steps (advance, rotate, point distance, status check) are wrapped as cold tasks and handed to
 * the processing queue, and a failed step clears the queue. Each DoneProcessing event from the
 * queue queues another status check. Zone error statuses go through ShowZoneError, which fetches
 * sprinkler health first when the error is a sprinkler error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using QuadaRix.Mobile.Logger;

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        #region classPrivateMembers

        private IApplicationLayer _appLayer;
        private IAppNavigation _appNav;
        private INotificationInternal _internalNotification;
        private IQuadarixHttpClient _httpClient;
        /// <summary>
        /// Queue that receives the cold positioning tasks; its DoneProcessing event is subscribed
        /// in the constructor and feeds CheckPositioning.
        /// </summary>
        private IPclProcessingQueue _zoneManager;
        private ErrorMessageManager _errorMessageManager;

        /// <summary>
        /// Also used as the starting server number, both in the constructor and in Reset.
        /// </summary>
        private const int DEFAULT_ZONE = 0;
        public const int CURRENT_POSITION = 0;

        /// <summary>
        /// Becomes true only after a successful dashboard load and false again on Reset;
        /// LoadDashboard sends its negation as the first argument, so the first load after
        /// construction or Reset is flagged differently.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Both rollover fields are written together, by SetHttpBaseAddress and ResetRolloverState.
        /// </summary>
        public bool IsInRolloverMode = false;
        public string RolloverNetworkSSID;
        #endregion

        #region publicApi
        public int CurrentServer { get; set; }
        public int CurrentZone { get; set; }
        public Zone[] CurrentZones { get; set; }
        public List<int> ServersAvailable { get; set; }

        /// <summary>
        /// Requires CurrentZones to be set, since its Length is read; it is null until a dashboard
        /// load and after Reset.
        /// </summary>
        public List<int> GetZoneIndices(bool showOnlySprinklers)
        {
            List<int> validIndices = new List<int>();
            for (int i = 0; i < CurrentZones.Length; i++)
            {
                // Sprinkler zones are always included and Valve zones only when showOnlySprinklers
                // is false; for zones [None, Sprinkler, Valve] this gives [1, 2] with false and
                // [1] with true.
                if (CurrentZones[i] == Zone.Sprinkler ||
                    (!showOnlySprinklers && CurrentZones[i] == Zone.Valve))
                {
                    validIndices.Add(i);
                }
            }
            return validIndices;
        }

        public bool IsInitialized()
        {
            return _initialized;
        }

        public bool IsConnectedToQuadarix(string name)
        {
            // Case-insensitive substring test, so a name with "QuadaRix" anywhere in it matches; a
            // null name gives false.
            return name != null && name.ToLowerInvariant().Contains("quadarix");
        }

        public bool IsInValidRolloverState(string ssid)
        {
            // The SSID comparison is exact and case-sensitive, and a null ssid never matches even
            // if RolloverNetworkSSID is also null.
            return IsInRolloverMode && ssid != null && ssid == RolloverNetworkSSID;
        }

        public async Task<SprinklerHealthResponse> RefreshFirmwareData()
        {
            SprinklerHealthResponse response = null;
            // The lambda stores the client's result in response, which is returned only when
            // HttpHelper reports success; otherwise the caller gets null.
            bool result = await HttpHelper.ExecuteRequestAsync(async () => response = _httpClient.GetFirmwareInformation(), _appLayer, String.Empty, false, false,
                                                     () =>
                                                     {
                                                     });

            if (result)
                return response;

            return null;
        }

        /// <summary>
        /// Test Only
        /// </summary>
        public void TestError()
        {
            ShowZoneErrorIfPresent(ZonePositionStatus.SprinklerError);
        }

        public int DefaultZone()
        {
            if (CurrentZones == null)
                return DEFAULT_ZONE;
            // An empty array also lands here, because All is true for no elements.
            if (CurrentZones.All(x => x == Zone.None))
                return DEFAULT_ZONE;
            // Index of the first zone that is not None; for [None, None, Valve] this returns 2.
            return CurrentZones.ToList().FindIndex(x => x != Zone.None);
        }

        public void Reset()
        {
            // Returns to the state before any dashboard load, so the next LoadDashboard is treated
            // as the first one again.
            CurrentServer = DEFAULT_ZONE;
            CurrentZone = DEFAULT_ZONE;
            CurrentZones = null;
            ServersAvailable = null;
            _initialized = false;
        }
        #endregion

        #region constructors

        public ApplicationLogic(IApplicationLayer appLayer, IMessageBus bus, INotificationInternal internalNotification, ILogger logger, IPclProcessingQueue zoneConcurrentQueue)
        {
            _appLayer = appLayer;
            _internalNotification = internalNotification;
            _appNav = new AppNavigation(bus);

            CurrentServer = DEFAULT_ZONE;

            // The client starts on DIRECT_HTTP_HOST and gets this object as its IProgress.
            _httpClient = new QuadarixHttpClient(this, DIRECT_HTTP_HOST);

            _zoneManager = zoneConcurrentQueue;
            // From here on, each DoneProcessing from the queue queues a new positioning check.
            _zoneManager.DoneProcessing += DoneProcessing;

            // Static assignment, so the logger is shared by every instance and replaced by each
            // new construction.
            Logger.LOGGER = logger;

            _errorMessageManager = new ErrorMessageManager(appLayer);

            // Every unknown-token response from any request is shown as a server zone
            // error.
            HttpHelper.UnknownTokenResponseAction = () =>
                {
                    ShowZoneError(ZonePositionStatus.ServerError);
                };
        }

        public void SetHttpBaseAddress(string host, string ssid, bool isRollover)
        {
            Logger.Debug("Setting http base address: " + host + " ssid: " + ssid);
            _httpClient.SetHostAddress("http://" + host);
            RolloverNetworkSSID = ssid;
            IsInRolloverMode = isRollover;
        }

        public void ResetRolloverState()
        {
            Logger.Debug("Resetting rollover state to direct mode");
            // DIRECT_HTTP_HOST is passed as is, without the scheme prefix that SetHttpBaseAddress
            // adds.
            _httpClient.SetHostAddress(DIRECT_HTTP_HOST);
            RolloverNetworkSSID = null;
            IsInRolloverMode = false;
        }

        private void DoneProcessing(object sender, EventArgs e)
        {
            CheckPositioning();
        }

        public SprinklerHealthResponse GetFirmwareInformation()
        {
            return _httpClient.GetFirmwareInformation();
        }

        public void LoadDashboard()
        {
            // Runs in the background, so the method returns before the dashboard loads; state
            // changes happen on the pool thread.
            Task.Run(async () =>
                {
                    Logger.Debug("Loading Dashboard");
                    DashboardViewModel model = null;

                    // Sends whether this is the first load, the current server, the known server
                    // list (null before any load) and the current zone.
                    var result = await HttpHelper.ExecuteRequestAsync(async () => model = await _httpClient.LoadDashboard(!_initialized, CurrentServer, ServersAvailable?.ToArray(), CurrentZone, _appLayer.GetTranslation("loading_dashboard")), _appLayer, _appLayer.GetTranslation("loading_dashboard"), true, true,
                                                             null);
                    if (result)
                    {
                        _initialized = true;
                        // Server numbers are assumed to run from zero; a ServerCount of 3 gives
                        // [0, 1, 2].
                        ServersAvailable = Enumerable.Range(0, model.ServerCount).ToList();
                        CurrentServer = model.ServerId;
                        CurrentZones = model.ZonesEnabled;
                        CurrentZone = model.Zone;
                        // State is updated before navigation, so calls made from the dashboard use
                        // the new server and zone.
                        _appNav.LoadDashboard(model);
                    }
                });
        }

        public void ClearError(int server, int zone, int position)
        {
            Task.Run(async () =>
                {
                    // The client receives both the target server and zone and the current ones; on
                    // success, navigation is told the zone and position that were cleared.
                    if (await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.ClearZoneError(server, CurrentServer, zone, CurrentZone), _appLayer, _appLayer.GetTranslation("clearing_zone_error")))
                    {
                        _appNav.ClearErrorSuccess(zone, position);
                    }
                });
        }

        public async Task Test()
        {
            await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.Test(), _appLayer, "TESTING", true, true, null);
        }

        public void CheckManualStatus()
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Checking Manual Status");
                    ManualViewModel model = null;

                    var result = await HttpHelper.ExecuteRequestAsync(async () => model = await _httpClient.CheckManualStatus(CurrentServer, CurrentZone), _appLayer, _appLayer.GetTranslation("loading_manual"), true, true,
                                                             null);

                    if (result)
                    {
                        // The zone reported by the device replaces the selected one before the
                        // manual screen opens.
                        CurrentZone = model.Zone;
                        _appNav.LoadManual(model);
                    }
                });
        }

        public void SubmitManualScheduleNumber(int scheduleNumber)
        {
            Task.Run(async () =>
                {
                    // Called directly rather than through HttpHelper, so no progress message is
                    // shown and the outcome is not checked.
                    await _httpClient.SetScheduleNumberManual(CurrentServer, CurrentZones, CurrentZone, scheduleNumber);
                });
        }


        public void LoadSchedule(int server, int zone)
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Loading Schedule");
                    ScheduleViewModel model = null;
                    // Uses the server and zone passed in, but the zone layout of the currently
                    // selected server.
                    var result = await HttpHelper.ExecuteRequestAsync(async () => model = await _httpClient.LoadSchedule(server, CurrentZones, zone), _appLayer, _appLayer.GetTranslation("loading_schedule"), true, true, null);
                    if (result)
                    {
                        _appNav.LoadSchedule(model, false);
                    }
                });
        }

        public void ChangeScheduleNumber(int scheduleNumber)
        {
            Task.Run(async () =>
                {
                    Logger.Debug("ChangeScheduleNumber: " + scheduleNumber);
                    await _httpClient.SetScheduleNumber(CurrentServer, CurrentZones, CurrentZone, scheduleNumber);
                });
        }

        public void SetDuration(int zone, int mins)
        {
            Task.Run(async () =>
            {
                // Also fire-and-forget, sending the current server and zone alongside the target
                // zone.
                await _httpClient.SetDuration(CurrentServer, zone, mins, CurrentZone);
            });
        }

        private void ShowProgrammingPrompt(int server, int zone, ZonePositionResponse calibrationStatus)
        {
            var result = _appLayer.GetTranslation("want_to_start_programming");

            // Yes loads the zone positions and opens the zone screen; No ends programming through
            // ExitProgrammingSuccess.
            _appLayer.ShowPromptWithTwoOptions(_appLayer.GetTranslation("start_programming"), string.Empty,
                                         _appLayer.GetTranslation("yes"), _appLayer.GetTranslation("no"),
                                         async () =>
                                             {
                                                 Logger.Debug("Yes, start programming");
                                                 ZoneViewModel model = await LoadZonePositions(server, zone);
                                                 _appNav.LoadZone(model);
                                             },
                                         () =>
                                         _appNav.ExitProgrammingSuccess(), false);
        }

        public async Task Calibrate(int server, int zone)
        {
            // The zone switch completes before any status request, so the following calls apply to
            // the new zone.
            await ChangeZone(zone);

            Logger.Debug("User wants to calibrate now");
            ZonePositionResponse response = null;
            if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.GetZoneStatus(), _appLayer, _appLayer.GetTranslation("calibrating"), false, false,
                                                     null))

            {
                // A null status or an error status (whose dialog ShowZoneErrorIfPresent has just
                // shown) aborts before calibrating.
                if (response == null || ShowZoneErrorIfPresent(response))
                {
                    return;
                }

                if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.CalibrateZone(zone), _appLayer, _appLayer.GetTranslation("calibrating"), true, false, null))
                {
                    Logger.Debug("Done calibrating success. About to get points");
                    // A null calibration response has no error, so the programming prompt is shown
                    // in that case too.
                    if (!ShowZoneErrorIfPresent(response))
                    {
                        ShowProgrammingPrompt(server, zone, response);
                    }
                }
            }
        }

        public void StartPositioning(int zone)
        {
        }

        public void StartAdvancing()
        {
            // The task is created cold and started by the processing queue. It waits for its
            // request, so the queue serialises it with the other positioning requests. A failed
            // request clears everything still queued.
            var advanceTask = new Task(() => Task.Run(async () =>
                {
                    Logger.Debug("Starting to advance");
                    if (!await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.StartAdvancing(CurrentZone), _appLayer, null, false, true, null))
                    {
                        _zoneManager.Clear();
                    }
                }).Wait());

            // The return value of AddRequest is ignored here, unlike in SetPointDistance.
            _zoneManager.AddRequest(advanceTask);
        }

        public void CheckPositioning()
        {
            // Like StartAdvancing, a cold task that the queue starts and that blocks until the
            // status request finishes.
            var checkTask = new Task(() => Task.Run(async () =>
                {
                    Logger.Debug("About to check positioning");
                    ZonePositionResponse response = null;
                    if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.GetZoneStatus(), _appLayer, null, false, true, null))
                    {
                        // Any error dialog is shown, and the response is still passed to
                        // UpdatePointSuccess whether it carries an error or not.
                        ShowZoneErrorIfPresent(response);
                        _appNav.UpdatePointSuccess(response);
                    }
                    else
                    {
                        _zoneManager.Clear();
                    }
                }).Wait());

            _zoneManager.AddRequest(checkTask);
        }

        public void StopPositioning()
        {
            // Pending positioning steps are dropped first so none run after the stop; the stop
            // request itself bypasses the queue.
            _zoneManager.Clear();

            Task.Run(async () =>
                {
                    Logger.Debug("Stop positioning");
                    ZonePositionResponse response = null;
                    if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.StopPositioning(CurrentZone), _appLayer, null, false, true, null))
                    {
                        // StopPositioningSuccess runs only when the response has no error and no
                        // delay; see HandleZonePositionResponse.
                        HandleZonePositionResponse(response, (finished) =>
                            {
                                _appNav.StopPositioningSuccess(finished);
                            });
                    }
                    else
                    {
                        _zoneManager.Clear();
                    }
                });
        }

        /// <summary>
        /// Return true if the operation was accepted
        /// </summary>
        public bool SetPointDistance(int pointId, int inches)
        {
            // Zero or negative distances are rejected without queuing, so the caller sees false
            // just as it would if the queue refused the task.
            if (inches <= 0)
                return false;

            var setPointDistanceTask = new Task(() => Task.Run(async () =>
                {
                    if (!await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.SetPointDistance(pointId, inches), _appLayer, null, false, true, null))
                    {
                        _zoneManager.Clear();
                    }
                }).Wait());

            return _zoneManager.AddRequest(setPointDistanceTask);
        }

        public void StartRotating()
        {
            var rotateTask = new Task(() => Task.Run(async () =>
            {
                Logger.Debug("Start Rotating");
                if (!await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.StartRotating(CurrentZone), _appLayer, null, false, true, null))
                {
                    _zoneManager.Clear();
                }
            }).Wait());

            _zoneManager.AddRequest(rotateTask);
        }

        public void Save()
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Saving");
                    ZonePositionResponse response = null;
                    // AddUpdatePointSuccess runs only when the saved response has neither an error
                    // nor a pending delay.
                    if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.Save(CurrentZone), _appLayer, _appLayer.GetTranslation("saving"), true, true, null))
                    {
                        HandleZonePositionResponse(response, (finished) =>
                        {
                            _appNav.AddUpdatePointSuccess(finished);
                        });
                    }
                });
        }



        public void RecallZone()
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Recalling zone");
                    ZonePositionResponse response = null;
                // Recall and erase cap the wait display at Constants.MaxDelayEraseRecall, unlike
                // Save and StopPositioning, which have no cap.
                if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.RecallZone(CurrentZone), _appLayer, _appLayer.GetTranslation("recalling"), true, true, null))
                    {
                        HandleZonePositionResponse(response, (finished) =>
                        {
                            _appNav.RecallZoneSuccess();
                        }, maxDelay: Constants.MaxDelayEraseRecall);
                    }
                });
        }

        public void EraseZone()
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Erasing zone");
                    ZonePositionResponse response = null;
                    if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.EraseZone(CurrentZone), _appLayer, _appLayer.GetTranslation("erasing"), true, true, null))
                    {
                        HandleZonePositionResponse(response, (finished) =>
                        {
                            _appNav.EraseZoneSuccess();
                        }, maxDelay: Constants.MaxDelayEraseRecall);
                    }
                });
        }

        private void HandleZoneFinishedProcessing(object sender, EventArgs e)
        {
            CheckPositioning();
        }

        public void LoadServers()
        {
            Task.Run(async () =>
                {
                    Logger.Debug("Loading Servers");
                    ServersViewModel model = null;
                    if (await HttpHelper.ExecuteRequestAsync(async () => model = await _httpClient.LoadServers(CurrentServer), _appLayer, _appLayer.GetTranslation("loading_servers"), true, true, null))
                    {
                        _appNav.LoadServers(model);
                        // The server list is replaced with the ids of the servers returned, after
                        // navigation has already received the model.
                        ServersAvailable = model.Servers.Select(x => x.ServerId).ToList();
                    }
                });
        }

        /// <summary>
        /// Keeps the selected zone valid for the chosen server. Switching servers always resets the
        /// zone to DefaultZone, while on the same server the zone is kept only if it is in range
        /// and not None. For example, with zones [None, Sprinkler] and CurrentZone 0 on the same
        /// server, the zone becomes 1.
        /// </summary>
        private void UpdateState(Server server)
        {
            CurrentZones = server.Zones;


            if (CurrentServer != server.ServerId)
            {
                CurrentServer = server.ServerId;
                CurrentZone = DefaultZone();
            }
            else if (CurrentZone < 0 || CurrentZone >= CurrentZones.Length || CurrentZones[CurrentZone] == Zone.None)
                CurrentZone = DefaultZone();

            Logger.Debug("Updating current state. Server: " + CurrentServer + " Current Zone: " + CurrentZone);
        }

        /// <summary>
        /// Manages error states and position states. Calls action if status is in a POSITION2 state
        /// </summary>
        /// <param name="response">Zone position response from handling calibrate/save/recall/erase</param>
        private bool HandleZonePositionResponse(ZonePositionResponse response, Action<ZonePositionResponse> deliverCompleted, int? maxDelay = null, bool actionOnError = false)
        {
            // Error branch: the error dialog is shown, and the callback runs only when
            // actionOnError is set; the result is false.
            if (response != null && response.Status.IsError())
            {
                Logger.Debug("response is error");
                ShowZoneErrorIfPresent(response);
                if (actionOnError)
                    deliverCompleted(response);
                return false;
            }
            else if (response != null && response.Delay > 0)
            {
                // The delay is raised by one on the response object itself and then capped by
                // maxDelay. Delay 4 with cap 10 shows 5, and delay 15 with cap 10 shows 10.
                response.Delay++;
                // Any message from the wait display is discarded, and no callback follows from
                // here.
                _appLayer.ShowWaitProgress(Math.Min(response.Delay, maxDelay ?? Int32.MaxValue), () => { /* EATING THIS MESSAGE */ });
                return false;
            }
            else
            {
                // Reached for a null response as well, so the callback may receive null; this is
                // the only branch that returns true.
                if (deliverCompleted != null)
                    deliverCompleted(response);
            }
            return true;
        }

        private void ShowZoneError(ZonePositionStatus status)
        {
            Logger.Debug("Showing zone error for error: " + status);
            // Sprinkler errors need a health request first to pick the message, so their dialog
            // appears later and on a pool thread.
            if (status == ZonePositionStatus.SprinklerError)
            {
                Logger.Debug("Its a sprinkler error. Doing GET to determine further status");
                Task.Run(async () =>
                    {
                        SprinklerHealthResponse response = null;
                        if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.GetSprinklerHealth(CurrentZone), _appLayer, _appLayer.GetTranslation("loading"), true, true, null))
                        {
                            _appLayer.DismissProgressDialog();
                            var errorMessage = _errorMessageManager.GetErrorMessageFromSprinklerHealth(response.Error);
                            // Sprinkler errors always offer the clear-and-exit option.
                            ShowErrorDialog(errorMessage.Title, errorMessage.Message, true);
                        }
                    });
            }
            else
            {
                Logger.Debug("Its not a sprinkler error. Showing error message");
                _appLayer.DismissProgressDialog();
                var errorMessage = _errorMessageManager.GetErrorMessageFromZonePosition(status);
                // Among the other statuses, only FlowError offers clear-and-exit; the rest show an
                // OK button.
                ShowErrorDialog(errorMessage.Title, errorMessage.Message, (status == ZonePositionStatus.FlowError));
            }

            // Runs right away, so for sprinkler errors the vibration comes before the dialog.
            _appLayer.ShortVibrate();
        }

        private void ShowErrorDialog(string title, string message, bool shouldShowClearAndExit)
        {
            Logger.Debug("Showing error dialog with title: " + title);

            // The button text follows the flag; with clear-and-exit, pressing it erases the
            // current zone and exits programming once that request succeeds, while OK only closes
            // the dialog.
            _appLayer.ShowErrorDialog(title, message, shouldShowClearAndExit ? _appLayer.GetTranslation("clear_exit") : _appLayer.GetTranslation("ok"),
                                      () =>
                                      {
                                          if (shouldShowClearAndExit)
                                          {
                                              Logger.Debug("User chose to clear error and exit");
                                              Task.Run(async () =>
                                              {
                                                  ZonePositionResponse response = null;
                                                  if (await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.EraseZone(CurrentZone), _appLayer,
                                                                                           _appLayer.GetTranslation("loading"), true, true, null))
                                                  {
                                                      _appNav.ExitProgrammingSuccess();
                                                  }
                                              });
                                          }
                                      });
        }

        private bool ShowZoneErrorIfPresent(ZonePositionResponse response)
        {
            // Returns true when an error was found, which lets callers such as Calibrate stop
            // early; null counts as no error.
            if (response != null && response.Status.IsError())
            {
                ShowZoneError(response.Status);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Status-only overload with no result, used by TestError.
        /// </summary>
        private void ShowZoneErrorIfPresent(ZonePositionStatus status)
        {
            if (status.IsError())
            {
                ShowZoneError(status);
            }
        }
        #endregion
    }
}
