/*
 * Sends zone requests for the current server and hands the results to the navigation layer:
 * loading a zone, setting a run duration or revolutions, changing a sensor option and toggling a
 * schedule item. Most methods first await ChangeZone, then run the HTTP call inside
 * HttpHelper.ExecuteRequestAsync with a translated progress message. They act on the result only
 * when that helper reports success and the lambda has assigned the local variable.
 */
using System;
using System.Threading.Tasks;
using QuadaRix.Mobile.Logger;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        #region METHODS 

        #region CHANGE ZONE

        /// <summary>
        /// Switches to the zone before fetching it, then asks the user whether to calibrate. Yes
        /// runs Calibrate and no opens the programming prompt, both using the server id and zone
        /// from the loaded model.
        /// </summary>
        public async Task LoadZone(int zoneId)
        {
            Logger.Debug("Loading Zone " + zoneId);
            ZoneViewModel model = null;
            await ChangeZone(zoneId);
            if (await HttpHelper.ExecuteRequestAsync(async ()=>
                {
                    model = await _httpClient.LoadZone(CurrentServer, zoneId);
                }, _appLayer, _appLayer.GetTranslation("loading_zones")))
            {
                Logger.Debug("Zone calibrated? " + model.IsCalibrated);
                _appLayer.ShowPromptWithTwoOptions(
                    model.IsCalibrated
                        ? _appLayer.GetTranslation("zone_calibrated")
                        : _appLayer.GetTranslation("zone_not_calibrated"),
                    _appLayer.GetTranslation("zone_calibrated_message"), _appLayer.GetTranslation("yes_calibrate"),
                    _appLayer.GetTranslation("no"), async () => { await Calibrate(model.ServerId, model.Zone); },
                    () => { ShowProgrammingPrompt(model.ServerId, model.Zone, null); });
            }
        }

        #endregion

        #region Manual Timers

        /// <summary>
        /// Calls the client directly, without ChangeZone or the ExecuteRequestAsync wrapper, and
        /// discards the result.
        /// </summary>
        public async Task SetRevolutions(int zone, int revs)
        {
            await _httpClient.SetRevolutions(CurrentServer, zone, revs, CurrentZone);
            
        }

        public async Task SetZoneMinutes(int zone, int mins)
        {
            await ChangeZone(zone);
            Logger.Debug("Setting zone: " + zone + " duration to " + mins + " mins");

            SetRevolutionsResult model = null;
            if (await HttpHelper.ExecuteRequestAsync(async () =>
            {
                model = await _httpClient.SetDuration(CurrentServer, zone, mins, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("setting_duration")) && model != null)
            {
                // CurrentZones is indexed by the zone number, so zone 3 reads CurrentZones[3];
                // that zone type is copied onto the result before navigation receives it.
                model.SprinklerInformation.ZoneType = CurrentZones[zone];
                _appNav.SetRevolutionSuccess(model);
            }
        }
        #endregion

        #region Sensor Option
        public async Task SubmitSensorChange(int zone , SensorOption option)
        {
            await ChangeZone(zone);
            Logger.Debug("Setting sensor option to: "+ option);
            ZoneRunTimeResponse response = null;

            if (await HttpHelper.ExecuteRequestAsync(async () =>
            {
                // Unlike the other calls here, this request is not given CurrentServer.
                response = await _httpClient.SetSensorChange(zone, option);
            }, _appLayer, _appLayer.GetTranslation("setting_schedule_item")) && response != null)
            {
                _appNav.SubmitSensorChangeSuccess(response);
            }
        }
        #endregion

        #region Schedule

        public async Task SetCurrentSchedule(ScheduleItem item, bool enabled)
        {
            Logger.Debug("Setting current schedule item");
            ScheduleViewModel model = null;
            if (await HttpHelper.ExecuteRequestAsync(async () =>
            {
                // Sends the whole CurrentZones collection and CurrentZone along with the item and
                // its enabled flag; a non-null result reloads the schedule view.
                model = await _httpClient.SetCurrentSchedule(CurrentServer, item, enabled, CurrentZones, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("setting_schedule_item")) && model != null)
            {
                _appNav.LoadSchedule(model, true);
            }
        }
        #endregion

        #endregion
    }
}
