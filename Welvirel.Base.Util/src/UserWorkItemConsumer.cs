/*
 * Hands callbacks to the .NET thread pool, which runs them later on a pool thread; the
 * one-argument form passes null state.
 */
using System.Threading;

namespace Welvirel.Base.Util{
    public sealed class UserWorkItemConsumer
    {
        public UserWorkItemConsumer()
        {
        }

        public void QueueUserWorkItem(WaitCallback callback)
        {
            this.QueueUserWorkItem(callback, null);
        }

        public void QueueUserWorkItem(WaitCallback callback, object stateInfo)
        {
            ThreadPool.QueueUserWorkItem(callback, stateInfo);
        }
    }
}
