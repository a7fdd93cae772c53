/*
 * Runs the zone positioning commands against the device over `_httpClient`. Each request goes
 * through `HttpHelper.ExecuteRequestAsync`, with `_appLayer` and a translated progress message,
 * and returns whether it succeeded. `LoadZonePositions` chains two wrapped requests: it starts
 * positioning, then builds a zone model from the stored positions followed by the current one. The
 * single-command methods send one request and pass the reply to `HandleZonePositionResponse`,
 * sometimes with a callback that tells `_appNav` the outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using QuadaRix.Mobile.Logger;

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        /// <summary>
        /// Returns null as soon as either wrapped request fails, so callers get either a fully
        /// built model or nothing.
        /// </summary>
        async Task<ZoneViewModel> LoadZonePositions(int serverId, int zone)
        {
            // Both locals are assigned inside the lambdas that the wrapper runs, and they are read
            // only after the wrapper returns.
            ZonePositionResponse status = null;
            ZoneViewModel returnModel = null;
            bool success = await HttpHelper.ExecuteRequestAsync(async () => status = await _httpClient.StartPositioning(zone),
                                        _appLayer,
                                        _appLayer.GetTranslation("loading_positions"),
                                        true,
                                        true,
                                        null);
            // If positioning did not start, the zone is never loaded and navigation is not told
            // anything.
            if (!success)
            {
                return null;
            }
            // Navigation is told positioning has started before the positions are fetched, using
            // the start response.
            _appNav.StartPositioningSuccess(status);
            success = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                returnModel = await _httpClient.LoadZone(serverId, zone);
                Logger.Debug("Getting positions - count: " + returnModel.PositionCount);
                // Any `Points` list that came back with the loaded zone is replaced, so the list
                // holds only the positions fetched below.
                returnModel.Points = new List<ZonePoint>();
                if (returnModel.PositionCount > 0)
                {
                    // Position ids are one-based and fetched one after another, each awaited
                    // before the next; for example, a `PositionCount` of 3 requests ids 1, 2 and 3
                    // in that order.
                    for (int id = 1; id <= returnModel.PositionCount; id++)
                    {
                        var point = await _httpClient.GetZonePosition(id);
                        returnModel.Points.Add(new ZonePoint { Id = id, Inches = point.Distance, Angle = point.Angle });
                        Logger.Debug($"Got position: {id} inches: {point.Distance} angle: {point.Angle}");
                        ShowZoneErrorIfPresent(point);

                        // The wait happens only after the last stored position, using that
                        // position's `Delay` in seconds; a `Delay` of 2 pauses 2000 ms before the
                        // current position is requested.
                        if (id == returnModel.PositionCount && point.Delay > 0)
                        {
                            Logger.Debug("Got last position before current. Waiting: " + point.Delay);
                            await Task.Delay(point.Delay * 1000);
                        }
                    }
                }
                else
                {
                    // With no stored positions, the `Delay` from the start-positioning response
                    // sets the pause instead.
                    if (status.Delay > 0)
                    {
                        Logger.Debug("No positions waiting to get current. Waiting: " + status.Delay);
                        await Task.Delay(status.Delay * 1000);
                    }
                }
                // The current position uses the `CURRENT_POSITION` id and is kept in
                // `CurrentZonePoint`, apart from `Points`.
                var current = await _httpClient.GetZonePosition(CURRENT_POSITION);
                returnModel.CurrentZonePoint = new ZonePoint { Id = CURRENT_POSITION, Inches = current.Distance, Angle = current.Angle };
                Logger.Debug($"Got current position: {0} inches: {current.Distance} angle: {current.Angle}");
                ShowZoneErrorIfPresent(current);
            },
                                        _appLayer,
                                        _appLayer.GetTranslation("loading_positions"),
                                        true,
                                        true,
                                        null);
            // `returnModel` may already be partly filled when the second request fails, so null is
            // returned rather than a partial model.
            return success ? returnModel : null;
        }

        /// <summary>
        /// Reloads the zone on `CurrentServer` and hands it to navigation only on success; on
        /// failure nothing else happens here.
        /// </summary>
        async Task LoadCalibration(int zoneId)
        {
            Logger.Debug("Loading Calibration");
            ZoneViewModel model = null;
            var success = await HttpHelper.ExecuteRequestAsync(async () => model = await _httpClient.LoadZone(CurrentServer, zoneId), 
                                                               _appLayer, 
                                                               _appLayer.GetTranslation("loading_calibration"), 
                                                               true, 
                                                               true,
                                                               null);
            if (success)
            {
                _appNav.LoadZone(model);
            }
        }

        /// <summary>
        /// Sends a zone status request and passes the reply to the shared handler with no callbacks
        /// and the last flag true.
        /// </summary>
        public async Task Moisture()
        {
            ZonePositionResponse response = null;
            bool success = await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.GetZoneStatus(), 
                                       _appLayer, 
                                       _appLayer.GetTranslation("sending_moisture"), 
                                       true, 
                                       true, 
                                       null);
            HandleZonePositionResponse(response, null, null, true);
        }

        /// <summary>
        /// Stops positioning for `CurrentZone`; the reply goes to the shared handler in the same
        /// way as `Moisture`.
        /// </summary>
        public async Task StopTurfingZone()
        {
            ZonePositionResponse response = null;
            bool success = await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.StopPositioning(CurrentZone), 
                                       _appLayer, 
                                       _appLayer.GetTranslation("stopping"), 
                                       true, 
                                       true, 
                                       null);
            HandleZonePositionResponse(response, null, null, true);
        }

        /// <summary>
        /// Saves the points of `CurrentZone`; the reply goes to the shared handler in the same way.
        /// </summary>
        public async Task SavePoints()
        {
            ZonePositionResponse response = null;
            bool success = await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.Save(CurrentZone), 
                                       _appLayer, 
                                       _appLayer.GetTranslation("saving"), 
                                       true, 
                                       true,
                                       null);
            HandleZonePositionResponse(response, null, null, true);
        }

        public async Task ExitProgramming(int zone, bool notify = false)
        {
            Logger.Debug("exiting programming");
            ZonePositionResponse response = null;
            var success = await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.ExitProgramming(zone), 
                                    _appLayer, 
                                    _appLayer.GetTranslation("exiting"), 
                                    true, 
                                    true,
                                    null);
            if (success)
            {
                // The reply is handled only after a successful request, and the callback ignores
                // `finished`.
                HandleZonePositionResponse(response, (finished) =>
                {
                    // Navigation is told only when the caller asked for notice through `notify`.
                    if (notify)
                    {
                        _appNav.ExitProgrammingSuccess();
                    }
                }, null, true);
            }
        }

        public async Task GoToPosition(int currentPosition, int angle)
        {
            Logger.Debug("going to position with angle: " + angle);
            ZonePositionResponse response = null;
            var success = await HttpHelper.ExecuteRequestAsync(async () => response = await _httpClient.GoToPosition(currentPosition, angle), 
                                               _appLayer, 
                                               _appLayer.GetTranslation("going_to_position"), 
                                               true, 
                                               true,
                                               null);
            if (success)
            {
                // Unlike the other commands, this passes false as the last handler argument, and
                // it forwards `finished` to navigation.
                HandleZonePositionResponse(response, (finished) =>
                {
                    _appNav.GoToPositionSuccess(finished);
                }, null, false);
            }
        }
    }
}
