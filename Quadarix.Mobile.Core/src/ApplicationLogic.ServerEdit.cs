/*
 * Runs server-editing, zone-error, server-switch and network requests through
 * HttpHelper.ExecuteRequestAsync, passing the app layer and a translated progress label. Results
 * are reported through the navigation object, which posts them as bus events. Most methods read
 * the shared CurrentServer or CurrentZone state, and EditServer also feeds the edited server into
 * UpdateState before announcing it. ChangeServerAndRefresh chains a server switch into a zone
 * status refresh that it does not wait for, and that refresh finally opens the manual view.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using QuadaRix.Mobile.Logger;

#endregion

namespace Quadarix.Mobile.Core
{
    public partial class ApplicationLogic : IProgress
    {
        public async Task EditServer(int serverId, int flow, string address, Zone[] zones, SensorOption option)
        {
            await Task.Run(async () =>
            {
                // Zones are logged as their integer values joined by commas; for example, zones 1
                // and 3 give "zones:1,3".
                Logger.Debug("Editing Server: " + serverId + " address: " + address + " zones:" +
                                   string.Join(",", zones.Select(x => (int)x)));
                Server edited = null;
                // The progress label shows serverId + 1, so server 0 appears with the number 1.
                // The last delegate handed to the helper shows the invalid-server-number prompt.
                bool success = await HttpHelper.ExecuteRequestAsync(
                    async () =>
                             {
                                 edited =
                                     await
                                     _httpClient.EditServer(CurrentServer, serverId, flow, address, zones, option);

                             }, _appLayer,
                    _appLayer.GetTranslation("editing_server") + " " + (serverId + 1),
                    true, true, () =>
                                 {
                                     ShowEditServerInvalidServerNumberPrompt();
                                 });

                // When the request fails, edited is still null, so returning here keeps the code
                // below from dereferencing it.
                if (!success)
                    return;

                // Execution continues after the prompt, so UpdateState and the success event also
                // run for error results.
                if (edited.IsError)
                {
                    ShowEditServerInvalidServerNumberPrompt();
                }

                UpdateState(edited);

                _appNav.EditServerSuccess(edited);
            });
        }

        public async Task ClearErrorAndExit()
        {
            ZonePositionResponse response = null;
            if (await HttpHelper.ExecuteRequestAsync(async () =>
            {
                response = await _httpClient.ClearErrorAndExit(CurrentServer, CurrentZone);
            }, _appLayer, _appLayer.GetTranslation("clearing_zone_error")))
            {
                // Success is announced with the current zone and the CURRENT_POSITION constant.
                _appNav.ClearErrorSuccess(CurrentZone, CURRENT_POSITION);
            }
        }

        private void RefreshZoneStatus(Action<ZonePositionResponse> invokeAction)
        {
            ZonePositionResponse response = null;
            // The async lambda is typed as Action, so refresh() returns at its first await and the
            // caller continues without waiting. The callback runs later, and only when the status
            // request succeeded.
            Action refresh = async () =>
            {
                var success = await HttpHelper.ExecuteRequestAsync(async () =>
                {
                    response = await _httpClient.GetZoneStatus();
                }, _appLayer, _appLayer.GetTranslation("getting_zone_status"), true, true);

                if (success)
                {
                    HandleZonePositionResponse(response, invokeAction);
                }
            };
            refresh();
        }

        public async Task ChangeServerAndRefresh(int serverId)
        {
            ServerResponse response = null;
            var resultSuccess = await HttpHelper.ExecuteRequestAsync(async () => { response = await _httpClient.ChangeServerIfNeccesary(serverId); }, _appLayer, _appLayer.GetTranslation("changing_server"), true, true);
            
            if(!resultSuccess)
            {
                return;
            }

            // RefreshZoneStatus is not awaited, so this task can complete before the manual view
            // is loaded.
            RefreshZoneStatus(
                x =>
                {
                    // CurrentZone is shifted by one for the view, so zone 0 is shown as zone 1.
                    // The status response x is not read.
                    var show = new ManualViewModel
                    {
                        ServerId = CurrentServer,
                        Zone = CurrentZone + 1
                    };

                    _appNav.LoadManual(show);

                });
            
        }
        public async Task ConnectToPrivateNetwork(string networkName, string password, Action<bool> callback = null)
        {
            await Task.Run(async () =>
            {
                // The callback receives the helper's success flag. Without a callback the request
                // still runs, but its result is discarded.
                callback?.Invoke(await HttpHelper.ExecuteRequestAsync(async () => { await _httpClient.RolloverToPrivateNetwork(CurrentServer, networkName, password); }, _appLayer, _appLayer.GetTranslation("connecting"), true, true));
            });
        }
    }
}
