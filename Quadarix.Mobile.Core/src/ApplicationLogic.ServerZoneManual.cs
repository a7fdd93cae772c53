/*
 * Handles controller and zone switching, network rollover, progress display, zone error clearing
 * and manual runs for ApplicationLogic. Each remote action goes through
 * HttpHelper.ExecuteRequestAsync with a translated progress message, and it reports only a success
 * flag. Local state, meaning the server via UpdateState and CurrentZone, changes only after a
 * successful request, and navigation is notified after that. SubmitManualChange relies on
 * ChangeZone running first and updating CurrentZone. The rollover methods return at once and
 * report their result later through a callback.
 */
using QuadaRix.Mobile.Logger;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        /// <summary>
        /// Switches the active controller on the device and takes over its zones. Returns false
        /// only when serverId is already current; true means a switch was attempted, whether or not
        /// it succeeded.
        /// </summary>
        public async Task<bool> ChangeServer(int serverId)
        {
            Logger.Debug($"ChangeServer - current: {CurrentServer} attempt: {serverId}");
            // The early false return lets callers tell a skipped switch apart from an attempted
            // one. Nothing is sent and no navigation happens.
            if (CurrentServer == serverId)
                return false;

            ServerResponse response = null;
            // The helper returns only a flag, so the closure captures the response. It stays null
            // unless the request body finishes.
            bool success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                response = await _httpClient.ChangeServerIfNeccesary(serverId);
            }, _appLayer, _appLayer.GetTranslation("changing_server"));

            if (success && response != null)
            {
                // UpdateState receives the server reported in the response rather than serverId
                // itself.
                UpdateState(response.GetServer());
                _appNav.ExitProgrammingSuccess();
            }
            return true;
        }

        public async Task ChangeZone(int zoneId)
        {
            Logger.Debug($"ChangeZone - current: {CurrentZone} attempt: {zoneId}");
            // This mirrors ChangeServer's short-circuit: the same zone means no request and no
            // navigation.
            if (CurrentZone == zoneId)
                return;

            bool success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                await _httpClient.ChangeZoneIfNeccesary(zoneId);
            }, _appLayer, _appLayer.GetTranslation("changing_zone"));

            if (success)
            {
                // CurrentZone is set only here on success. SubmitManualChange compares against it
                // afterwards to detect a failed switch.
                CurrentZone = zoneId;
                _appNav.ExitProgrammingSuccess();
            }
        }

        private static readonly string DIRECT_HTTP_HOST = "http://sprinkler.example";

        public void RolloverToPrivateNetwork(string networkName, string password, Action<bool> callback)
        {
            Logger.Debug("Rolling over to private network");
            // The request runs on a background task. The callback is therefore invoked from that
            // task, not from the caller's thread. A null callback is simply skipped.
            Task.Run(async () =>
            {
                bool success = await HttpHelper.ExecuteRequestAsync(async () =>
                {
                    await _httpClient.RolloverToPrivateNetwork(CurrentServer, networkName, password);
                }, _appLayer, _appLayer.GetTranslation("connecting"), true, true);

                callback?.Invoke(success);
            });
        }

        public void RolloverToAccessPoint(Action<bool> callback)
        {
            Logger.Debug("Rolling over to access network");
            Task.Run(async () =>
            {
                bool success = await HttpHelper.ExecuteRequestAsync(async () =>
                {
                    await _httpClient.RolloverToAccessPointMode(CurrentServer);
                }, _appLayer, _appLayer.GetTranslation("connecting"));

                callback?.Invoke(success);
            });
        }

        /// <summary>
        /// These display members pass straight through to _appLayer without any extra logic.
        /// </summary>
        public void ShowIndeterminant(int seconds)
        {
            _appLayer.ShowWaitProgress(seconds, null);
        }

        public void DismissIndeterminant()
        {
            _appLayer.DismissProgressDialog();
        }

        public void ShowProgressDialog(string message, bool cancelable = false)
        {
            _appLayer.ShowProgressDialog(message, cancelable);
        }

        public void ShowToast(int seconds)
        {
            _appLayer.ShowAlert("Calibration Countdown: " + seconds);
        }

        private void ShowEditServerInvalidServerNumberPrompt()
        {
            ShowZoneError(ZonePositionStatus.ServerError);
        }

        public async Task ClearZoneError(int zone)
        {
            Logger.Debug("Clearing error for zone: " + zone);
            // The server number is the 1-based position of CurrentServer in ServersAvailable. For
            // example, with [7, 12] and CurrentServer 12, IndexOf gives 1, so server is 2. If
            // IndexOf returns -1, server becomes 0.
            int server = ServersAvailable.IndexOf(CurrentServer) + 1;
            int position = 0;
            bool success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                await _httpClient.ClearZoneError(server, CurrentServer, zone, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("clearing_zone_error"));

            if (success)
            {
                _appNav.ClearErrorSuccess(zone, position); 
            }
        }

        public async Task LoadManual(int zone)
        {
            Logger.Debug("Loading Manual");
            ManualViewModel model = null;

            bool success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                model = await _httpClient.LoadManual(CurrentServer, zone);
            }, _appLayer, _appLayer.GetTranslation("loading_manual"));
            
            if (success)
            {
                // CurrentZone is taken from the loaded model. A later SubmitManualChange on the
                // same model then finds ChangeZone a no-op.
                CurrentZone = model.Zone;
                _appNav.LoadManual(model);
            }
        }

        public async Task SubmitManualChange(ManualViewModel model, ManualRun runMode)
        {
            // The controller must be on the model's zone before the run is submitted; this is a
            // no-op when it already is. A failed switch leaves CurrentZone as it was and stops here.
            await ChangeZone(model.Zone);
            if (CurrentZone != model.Zone)
                return;

            Logger.Debug("Submitting manual change");
            ZonePositionResponse response = null;
            bool success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                response = await _httpClient.SubmitManualChange(model, runMode);
            }, _appLayer, _appLayer.GetTranslation("submitting_manual_changes"));
            
            if (success && response != null)
            {
                // The model's status comes from the response passed to the callback, not from the
                // original response. Navigation happens only once that callback runs.
                HandleZonePositionResponse(response, (newResponse) =>
                {
                    model.ZonePositionStatus = newResponse.Status;
                    _appNav.SubmitManualChangeSuccess(model);
                });
            }
        }
    }
}
