// Stand-in for the Silverlight runtime's dispatcher, not the runtime itself: one thread with a queue,
// which is also that thread's SynchronizationContext, as the plug-in's UI thread is.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows
{
    public class Deployment
    {
        private static readonly Deployment s_current = new Deployment();

        public static Deployment Current { get { return s_current; } }

        public System.Windows.Threading.Dispatcher Dispatcher { get; private set; }

        private Deployment()
        {
            Dispatcher = new System.Windows.Threading.Dispatcher();
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        private readonly Thread m_thread;

        internal Dispatcher()
        {
            m_thread = new Thread(Run) { IsBackground = true, Name = "Dispatcher" };
            m_thread.Start();
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == m_thread;
        }

        public void BeginInvoke(Action action)
        {
            m_queue.Add(action);
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            BeginInvoke(() => callback(state));
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            // An action that throws is not caught here; Silverlight reports it through
            // Application.UnhandledException.
            foreach (Action action in m_queue.GetConsumingEnumerable())
                action();
        }
    }
}
