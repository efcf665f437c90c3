/*
 * Base class that raises PropertyChanged on the application's dispatcher thread, so subclasses can
 * report changes from any thread.
 */
using System.ComponentModel;
using System.Windows;

namespace Bradetix.ProfileEditor
{
    public class PropertyChangedSmartDispatcher: INotifyPropertyChanged
    { 
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the call on the same handler, even if
            // subscribers change in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // On the dispatcher thread the event fires at once; from other threads it is
                // queued and fires after this method returns.
                if (Deployment.Current.Dispatcher.CheckAccess())
                    handler(this, new PropertyChangedEventArgs(propertyName));
                else
                    Deployment.Current.Dispatcher.BeginInvoke(() => handler(this, new PropertyChangedEventArgs(propertyName)));
            }
        }
    }
}
