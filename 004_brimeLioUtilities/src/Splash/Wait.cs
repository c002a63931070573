/*
 * Shows a DevExpress wait form around a piece of work: it sets the caption and description only
 * when they are non-empty, and runs the callback with two setters that change the form's caption
 * and description while the work goes on. The form is closed in finally, even when the callback
 * throws.
 */
using System;
using DevExpress.XtraSplashScreen;

namespace brimeLio.Utilities.Splash
{
    public class Wait
    {
        public static void Progress(string caption, string description, Action<Action<string>, Action<string>> waitViewCallback)
        {
            try
            {
                SplashScreenManager.ShowForm(typeof (WaitView), false, false);

                if (!String.IsNullOrEmpty(caption))
                {
                    SplashScreenManager.Default.SetWaitFormCaption(caption);
                }

                if (!String.IsNullOrEmpty(description))
                {
                    SplashScreenManager.Default.SetWaitFormDescription(description);
                }

                if (waitViewCallback != null)
                {
                    Action<string> setNewCaption = (newCaption) => SplashScreenManager.Default.SetWaitFormCaption(newCaption);
                    Action<string> setNewDescription = (newDescription) => SplashScreenManager.Default.SetWaitFormDescription(newDescription);
                    // The callback runs on the calling thread while the form is shown and returns
                    // before the form closes.
                    waitViewCallback(setNewCaption, setNewDescription);
                }
            }
            finally
            {
                SplashScreenManager.CloseForm();
            }
        }
    }
}
