/*
 * Shows the wait cursor until the UI dispatcher next goes idle. WaitCursor sets a shared busy flag
 * and the cursor override, then schedules an idle-priority timer whose tick clears both.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace DrabeNia
{
    public static class UiServices
    {
        static bool IsBusy;

        public static void WaitCursor()
        {
            SetBusyState(true);
        }

        private static void SetBusyState(bool busy)
        {
            // Only a change of state does anything, so repeated calls while already busy do not
            // stack extra timers.
            if (busy != IsBusy)
            {
                IsBusy = busy;
                
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;
                if (IsBusy)
                {
                    // The DispatcherTimer constructor that takes a callback starts the timer at
                    // once. With a zero interval and ApplicationIdle priority, it ticks once
                    // higher-priority work, such as layout and rendering, has run.
                    new DispatcherTimer(
                        TimeSpan.FromSeconds(0),
                        DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick,
                        Application.Current.Dispatcher);
                }
            }
        }

        static void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var dispatcherTimer = sender as DispatcherTimer;
            if (dispatcherTimer != null)
            {
                // Clears the flag and the override before stopping the timer, so the tick fires
                // only once for each busy period.
                SetBusyState(false);
                dispatcherTimer.Stop();
            }
        }
    }
}
