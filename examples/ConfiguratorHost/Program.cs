// Does the Silverlight host's part for the configurator on this machine: the page's address, the
// model on the dispatcher thread, and the link started as MainPage does on Loaded.
// Usage: ConfiguratorHost [page address, default http://localhost/]
using System;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb.Examples
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            HtmlPage.Document.DocumentUri = new Uri(args.Length > 0 ? args[0] : "http://localhost/");

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                DeviceModel model = DeviceModel.Instance;
                model.PropertyChanged += (s, e) => Console.WriteLine("{0:HH:mm:ss} {1}", DateTime.Now, model.DeviceConnectionState);
                model.DeviceParameter.PropertyChanged += (s, e) =>
                    Console.WriteLine("{0:HH:mm:ss} {1} = {2}", DateTime.Now, e.PropertyName, model.DeviceParameter.GetType().GetProperty(e.PropertyName).GetValue(model.DeviceParameter));
                model.ConnectionStateMachine.StartConnectionStateMachine();
            });

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
        }
    }
}
