/*
 * Wires the application's lifetime events in the constructor, so that at startup a new Page
 * becomes the root visual that hosts the whole interface.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Tanks
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // In Silverlight the root visual can be set only once, so this Page stays the
            // displayed root for the application's lifetime.
            this.RootVisual = new Page();
        }

        private void Application_Exit(object sender, EventArgs e)
        {

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {

        }
    }
}
