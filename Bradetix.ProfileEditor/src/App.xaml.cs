/*
 * Starts the profile editor by making a new MainPage the root visual on startup.
 */
using System.Windows;

namespace Bradetix.ProfileEditor
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            RootVisual = new MainPage();
        }
    }
}
