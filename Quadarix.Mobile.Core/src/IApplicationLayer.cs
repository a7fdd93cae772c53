/*
 * Platform services the core relies on. These cover progress and wait dialogs, alerts, prompts
 * with one to three buttons, error dialogs, network checks, vibration, running work on the UI
 * thread, opening a browser and keeping the screen awake. It extends ITranslator, so one object
 * also supplies translated text.
 */
using System;

namespace Quadarix.Mobile.Core
{
    public interface IApplicationLayer : ITranslator
    {
        void UpdateProgressText(string newMessage, bool cancelable = false);
        /// <summary>
        /// Shows a wait for the given number of seconds, then invokes the callback.
        /// </summary>
        void ShowWaitProgress(int seconds, Action completedCallback);
        void ShowAlert(string message);
        bool IsNetworkAvailable();
        void ShowProgressDialog(string message, bool cancel = false);
        void DismissProgressDialog();

        void ShortVibrate();

        /// <summary>
        /// Button callbacks are optional, and prompts are not cancelable unless requested.
        /// </summary>
        void ShowPromptWithOneOption(string title, string message, string buttonText, Action okSelectedAction = null, bool cancelable = false);
        void ShowPromptWithTwoOptions(string title, string message, string firstText, string secondText, Action firstAction = null, Action secondAction = null, bool cancelable = false);
        void ShowPromptWithThreeOptions(string title, string message, string firstText, string secondText, string thirdText, Action firstAction = null, Action secondAction = null, Action thirdAction = null, bool cancelable = false);
        void ShowErrorDialog(string title, string message, string firstText, Action firstAction = null);

        void RunOnUiThread(Action actionToInvoke);

        void OpenBrowser(string url);

        /// <summary>
        /// Paired with UnlockScreenFromSleeping to keep the screen awake for a span of work.
        /// </summary>
        void LockScreenFromSleeping();

        void UnlockScreenFromSleeping();

        void ShowNotConnectedToQuadarix();
        void ShowUnknownError();
    }
}
