using System;
using System.Windows.Forms;
using System.Windows.Threading;

namespace EmailArchive.Utils
{
    /// <summary>
    /// Runs an action once on the UI thread after calls have paused for the given time; every call
    /// restarts the wait. Built on the Windows Forms timer, whose ticks are handled by the form's
    /// own message loop.
    /// </summary>
    public class DebounceDispatcher
    {
        private Timer timer;

        /// <summary>
        /// The timer's tick is already a low-priority message, so the priority is taken as given.
        /// </summary>
        public void Debounce(int interval, Action<object> action, object param = null,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            timer?.Dispose();

            var pending = new Timer { Interval = interval };
            pending.Tick += (s, e) =>
            {
                pending.Dispose();
                if (timer == pending) timer = null;
                action(param);
            };
            timer = pending;
            pending.Start();
        }
    }
}
