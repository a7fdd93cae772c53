/*
 * Changes or loads a zone's schedule or revolution count on the server, then shows the result
 * through _appNav. Each request runs inside HttpHelper.ExecuteRequestAsync with a translated
 * progress label, and nothing after it runs unless that call reports success. The requests read
 * the shared CurrentServer, CurrentZones and CurrentZone selection. LoadSchedules and
 * SetZoneRevolutions await ChangeServer or ChangeZone first, so the request targets the requested
 * server or zone.
 */
using System;
using System.Threading.Tasks;

using Quadarix.Mobile.ViewModels;

using QuadaRix.Mobile.Logger;

using Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        public async Task ChangeSchedule(int scheduleNumber)
        {
            Logger.Debug("Changing schedule number to: " + scheduleNumber);

            // Assigned only inside the request delegate, so it is read only after the wrapper
            // reports success.
            ScheduleViewModel schedule = null;

            var success = await HttpHelper.ExecuteRequestAsync(async delegate
            {
                schedule = await _httpClient.SetScheduleNumber(CurrentServer, CurrentZones, CurrentZone, scheduleNumber);
            }, _appLayer, _appLayer.GetTranslation("setting_schedule_number"));

            if (success)
            {
                // A null zone status only skips the error display; navigation to the schedule
                // still happens.
                var zoneStatus = await _httpClient.GetZoneStatus();
                if (zoneStatus != null)
                {
                    ShowZoneErrorIfPresent(zoneStatus.Status);
                }

                _appNav.LoadSchedule(schedule, false);
            }
        }

        public async Task ChangeScheduleNumberManual(int scheduleNumber)
        {
            Logger.Debug("Changing schedule number to: " + scheduleNumber);

            ManualViewModel manual = null;

            var success = await HttpHelper.ExecuteRequestAsync(async delegate
            {
                manual = await _httpClient.SetScheduleNumberManual(CurrentServer, CurrentZones, CurrentZone, scheduleNumber);

            }, _appLayer, _appLayer.GetTranslation("setting_schedule_number"));

            if (success)
            {
                var zoneStatus = await _httpClient.GetZoneStatus();
                if (zoneStatus != null)
                {
                    ShowZoneErrorIfPresent(zoneStatus.Status);
                }

                _appNav.LoadManual(manual);
            }
        }

        public async Task LoadSchedules(int server, int zone)
        {
            Logger.Debug("Loading Schedule");

            // The server is switched before the zone, each awaited in turn, so the request below
            // sees both new selections.
            await ChangeServer(server);
            await ChangeZone(zone);

            ScheduleViewModel model = null;

            var success = await HttpHelper.ExecuteRequestAsync(async delegate
            {
                model = await _httpClient.LoadSchedule(CurrentServer, CurrentZones, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("loading_schedule"));

            if (success)
            {
                var zoneStatus = await _httpClient.GetZoneStatus();
                if (zoneStatus != null)
                {
                    ShowZoneErrorIfPresent(zoneStatus.Status);
                }

                _appNav.LoadSchedule(model, false);
            }
        }

        public async Task SetZoneRevolutions(int zone, int revs)
        {
            await ChangeZone(zone);

            Logger.Debug("Setting zone: " + zone + " revs to " + revs);

            SetRevolutionsResult model = null;
            var success = await HttpHelper.ExecuteRequestAsync(async delegate
            {
                // The zone goes in explicitly alongside CurrentZone, which ChangeZone has just set
                // from the same value.
                model = await _httpClient.SetRevolutions(CurrentServer, zone, revs, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("setting_revs"));

            // The model is also null-checked because the next line dereferences
            // SprinklerInformation.
            if (success && model != null)
            {
                // The zone type comes from the shared zone collection keyed by the zone argument,
                // so zone 3 reads CurrentZones[3].
                model.SprinklerInformation.ZoneType = CurrentZones[zone];
                _appNav.SetRevolutionSuccess(model);
            }
        }
    }
}
