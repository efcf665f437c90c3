// Stand-in for the Silverlight runtime's DispatcherTimer: each tick runs on the dispatcher, and the
// next interval starts after the tick has run.
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private Timer m_timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            m_timer = new Timer(state => Deployment.Current.Dispatcher.BeginInvoke(OnTick), null, Interval, Timeout.InfiniteTimeSpan);
        }

        private void OnTick()
        {
            EventHandler handler = Tick;
            if (handler != null)
                handler(this, EventArgs.Empty);
            m_timer.Change(Interval, Timeout.InfiniteTimeSpan);
        }
    }
}
