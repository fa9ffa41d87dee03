using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Effects;
namespace QSUIV
{
    public class MainApplication : System.Windows.Application
    {

        [DebuggerNonUserCode()]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
        }

        /// <summary>
        /// WPF windows need a single-threaded apartment thread.
        /// </summary>
        [STAThread()]
        [DebuggerNonUserCode()]
        public static void Main()
        {
            var app = new QSUIV.MainApplication();
            // Must precede Run, which opens StartupUri.
            app.InitializeComponent();
            app.Run();
        }
    }
}
