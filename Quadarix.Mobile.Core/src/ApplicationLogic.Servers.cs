/*
 * Sends zone-position and server changes through the HTTP client and then updates local state and
 * navigation. Each request runs inside HttpHelper.ExecuteRequestAsync, which returns a success
 * flag, while the lambda stores the reply in a local variable. ServersAvailable, UpdateState and
 * the _appNav success callbacks are reached only after a successful request with a reply. The
 * server operations first await ChangeServer.
 */
using System;
using Quadarix.Mobile.HttpClient;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Quadarix.Mobile.ViewModels;
using QuadaRix.Mobile.Logger;

namespace Quadarix.Mobile.Core
{
	public partial class ApplicationLogic : IProgress
	{
		public async Task DeletePosition(ZonePoint point) {
            Logger.Debug("Deleting point with id: " + point.Id + " angle: " + point.Angle);
            ZonePositionResponse response = null;

            // The lambda stores the reply in response, which is used only when the helper reports
            // success.
            var result = await HttpHelper.ExecuteRequestAsync(async () =>
            {
                response = await _httpClient.DeletePoint(CurrentZone, point);
            }, _appLayer, _appLayer.GetTranslation("deleting_position"));

            if (result)
            {
                HandleZonePositionResponse(response, finished =>
                {
                    _appNav.DeletePositionSuccess(finished);
                });
            }
		}

		public async Task AddServer(int flow, string address, Zone[] zones, SensorOption option)
		{
			// ChangeServer is awaited before the add request is sent with CurrentServer.
			await ChangeServer(CurrentServer);

			Logger.Debug("Adding Server");
            Server newServer = null;
			var operation = await HttpHelper.ExecuteRequestAsync(async () =>
			{
                newServer = await _httpClient.AddServer(CurrentServer, flow, address, zones, option);
			}, _appLayer, _appLayer.GetTranslation("adding_server"), true, true, () => {
                ShowEditServerInvalidServerNumberPrompt();
            });

			if(operation && newServer != null)
			{
				Logger.Debug("New Server is error? " + newServer.IsError);
				if (newServer.IsError)
				{
					// On an error reply the id becomes one above the highest known id, so {1, 3}
					// gives 4. Max throws if ServersAvailable is empty.
					newServer.ServerId = ServersAvailable.Max(x => x) + 1;
					ShowEditServerInvalidServerNumberPrompt();
				}
				
				Logger.Debug("Added server succesfully. New server id: " + newServer.ServerId);

				ServersAvailable.Add(newServer.ServerId);
				UpdateState(newServer);
				_appNav.AddServerSuccess(newServer);
			}
		}

		public async Task DeleteServer(int server)
		{
			await ChangeServer(server);
			// The delete goes ahead only if ChangeServer made the target server current.
			if(CurrentServer == server)
			{
				Logger.Debug("Deleting Server: " + server);
				if(await HttpHelper.ExecuteRequestAsync(async () => await _httpClient.DeleteServer(server), _appLayer, _appLayer.GetTranslation("deleting_server"))) 
				{
					//After Deleting server it will read the next server
					Server currentServer = null;
                    // This reads the server that is current after the delete. An error reply shows
                    // the prompt, but the id is still removed and the state is still updated.
                    if (await HttpHelper.ExecuteRequestAsync(async () =>
                    {
                        currentServer = await _httpClient.ReadServer();
                    }, _appLayer, _appLayer.GetTranslation("reading_server")) && currentServer != null)
                    {
                        if (currentServer.IsError)
                            ShowEditServerInvalidServerNumberPrompt();
                        ServersAvailable.Remove(server);
						UpdateState(currentServer);
						_appNav.DeleteServerSuccess(server);
					}
				}
			}
		}
	}
}
