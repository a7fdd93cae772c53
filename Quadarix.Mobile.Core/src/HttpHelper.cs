/*
 * Runs a caller-supplied network operation for the UI and turns its outcome into a boolean and a
 * user-facing message through IApplicationLayer. It checks connectivity first, shows and dismisses
 * a progress dialog, and keeps the screen awake while the operation runs. Each kind of failure is
 * logged and mapped to its own message. A cancelled task is retried by a recursive call to
 * ExecuteRequestAsync: ShouldRetry counts attempts in the AsyncLocal counter, and ResetRetryCount
 * clears it once the retries run out. An unknown token response goes to the per-call callback,
 * then to the static UnknownTokenResponseAction, then to a default prompt.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QuadaRix.Mobile.Logger;
using QuadarixClient = Quadarix.Mobile.HttpClient;

namespace Quadarix.Mobile.Core
{
    public static class HttpHelper
    {
        // Each request and its retries count in their own flow, so other requests don't share it.
        private static readonly AsyncLocal<int> _retryCount = new AsyncLocal<int>();

        /// <summary>
        /// Global fallback for unknown token responses. It is used only when the call passes no
        /// onUnknownResponse; if both are null, a translated error prompt is shown instead.
        /// </summary>
        public static Action UnknownTokenResponseAction { get; set; }

        /// <summary>
        /// Returns true only when the operation completes without throwing. Every exception is
        /// caught, answered with a message, and ends in false unless a cancellation is retried, so
        /// callers never see the exception itself.
        /// </summary>
        public static async Task<bool> ExecuteRequestAsync(Func<Task> asyncServiceOperation, IApplicationLayer appLayer, string progressText, bool showProgressDialog = true, bool cancelable = true, Action onUnknownResponse = null)
        {
            // With no network the operation is never invoked, no screen lock is taken and no
            // progress text is shown.
            if (appLayer.IsNetworkAvailable())
            {
                if (showProgressDialog)
                {
                    appLayer.UpdateProgressText(progressText, cancelable);
                }
                
                try
                {
                    // The lock is taken inside the try so the finally block always pairs it with
                    // an unlock, even if the operation throws at once.
                    appLayer.LockScreenFromSleeping();                  
                    await asyncServiceOperation();
                    
                    if (showProgressDialog)
                    {
                        appLayer.DismissProgressDialog();
                    }
                    return true;
                }
                catch (WebException webException)
                {
                    // The catch blocks dismiss the dialog whatever showProgressDialog was, unlike
                    // the success path.
                    appLayer.DismissProgressDialog();

                    if (webException.Response != null)
                    {
                        // The error body is read in full and logged before the status code is
                        // checked; the using block disposes the reader.
                        using (var reader = new System.IO.StreamReader(webException.Response.GetResponseStream()))
                        {
                            var text = reader.ReadToEnd();
                            Logger.Error("Web Exception: " + text);
                        }
                    }

                    var response = webException.Response as HttpWebResponse;
                    // Since && binds tighter than ||, this is true only for a response with status
                    // 404 or 401. A WebException with no response, such as a failed connection,
                    // falls to the unknown error.
                    if (response != null && response.StatusCode == HttpStatusCode.NotFound ||
                        response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        appLayer.ShowNotConnectedToQuadarix();
                    }
                    else
                    {
                        appLayer.ShowUnknownError();
                    }
                }
                    
                catch (QuadarixClient.ParserException pEx)
                {
                    appLayer.DismissProgressDialog();
                    Logger.Error("ParserException: " + pEx.Message + " tostring: " + pEx.ToString());
                    appLayer.ShowPromptWithOneOption(appLayer.GetTranslation("error"),
                        appLayer.GetTranslation("invalid_parsing_response") + " " + pEx.ToString(),
                        appLayer.GetTranslation("ok"));
                }
                catch (KeyNotFoundException)
                {
                    Logger.Error("KeyNotFoundException");
                    appLayer.DismissProgressDialog();
                    appLayer.ShowUnknownError();
                }
                catch (QuadarixClient.UnknownTokenResponse)
                {
                    Logger.Error("Unkown token in response");
                    appLayer.DismissProgressDialog();

                    // A handler passed with this call takes priority over the global action.
                    if (onUnknownResponse != null)
                    {
                        onUnknownResponse();
                    }
                    else
                    {
                        if (UnknownTokenResponseAction != null)
                        {
                            UnknownTokenResponseAction();
                        }
                        else
                        {                            
                            appLayer.ShowPromptWithOneOption(appLayer.GetTranslation("error"),
                                appLayer.GetTranslation("controller_response_unknown"),
                                appLayer.GetTranslation("ok"));
                        }
                    }                    
                }
                catch (TaskCanceledException taskCanceledException)
                {
                    Logger.Error("TaskCanceledException: " + taskCanceledException.Message + " tostring: " + taskCanceledException.ToString());
                    
                    // A task was canceled -> retry (at most twice)
                    if (ShouldRetry())
                    {
                        // The retry reuses every argument, so the progress text is shown again,
                        // and its result is returned directly. The outer call therefore reports
                        // the outcome of the last attempt.
                        return await ExecuteRequestAsync(asyncServiceOperation, appLayer, progressText, showProgressDialog, cancelable, onUnknownResponse);
                    }
                    else
                    {
                        // Retries are used up, so the count goes back to zero.
                        ResetRetryCount();
                        appLayer.DismissProgressDialog();
                        appLayer.ShowUnknownError();
                    }
                }
                catch (Exception ex)
                {
                    appLayer.DismissProgressDialog();
                    Logger.Error("Exception: " + ex.Message + " tostring: " + ex.ToString());
                    // Message text is matched for failures that carry the status only as text; for
                    // example, a message containing "404" shows the not-connected message.
                    if (ex.Message.Contains("404"))
                    {
                        appLayer.ShowNotConnectedToQuadarix();
                    }
                    else
                    {
                        appLayer.ShowUnknownError();
                    }
                }
                finally
                {
                    // The screen lock is taken before the operation, so it is released here however
                    // the request ends, after any retry has released its own.
                    appLayer.UnlockScreenFromSleeping();
                }

                // Reached after any handled failure that did not end in a retry.
                return false;
            }
            else
            {
                Logger.Debug("No network available");
                appLayer.ShowNotConnectedToQuadarix();
            }
            return false;
        }

        private static void ResetRetryCount()
        {
            _retryCount.Value = 0;
        }

        /// <summary>
        /// Should we retry because of TaskCanceledException? (max number of retries: 2)
        /// </summary>
        private static bool ShouldRetry()
        {
            // The count belongs to this request's flow: a later or concurrent request starts from
            // zero. Calls 1 and 2 return true and call 3 returns false, which allows two retries
            // after the first attempt.
            _retryCount.Value++;
            // Traced: the first cancellation raises the count to 1 and the second to 2, and both
            // retry; the third raises it to 3 and stops.
            return _retryCount.Value < 3;
        }
    }
}
