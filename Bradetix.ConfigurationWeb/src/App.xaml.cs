/*
 * Makes a new MainPage the root visual at startup and forwards error dialogs to it;
 * ShowErrorDialog casts RootVisual to MainPage, so it needs the startup handler to have run first.
 */
using System.Windows;

namespace Bradetix.ConfigurationWeb
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        private void OnApplicationStartup(object sender, StartupEventArgs e)
        {
            RootVisual = new MainPage();
        }

        /// <summary>
        /// Forwards to the page's single message dialog.
        /// </summary>
        public void ShowErrorDialog(string title, string message)
        {
            ((MainPage)RootVisual).ShowErrorDialog(title, message);
        }
    }
}
