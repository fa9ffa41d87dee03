namespace QSUIV
{
	using Microsoft.Win32;
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Security.Cryptography;
	using System.ServiceProcess;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Navigation;
	using System.Windows.Threading;
	using System.Diagnostics;
	using System.Windows.Forms;
	
	public class MainApplication : System.Windows.Application
	{
		
		protected override void OnLoadCompleted(NavigationEventArgs e)
		{
			if (!IsWebBrowserApplication)
			{
				// The automatic sizing should only be done if the application is
				// not an xbap.  If it is, then the browser dictates sizing.
				this.MainWindow.SizeToContent = SizeToContent.WidthAndHeight;
			}

			// Content that is not a FrameworkElement, such as plain text, gets no size reset or
			// focus.
			FrameworkElement root = (this.MainWindow.Content as FrameworkElement);
			if (root != null)
			{
				// In case a user has manually specified the height or width of the
				// window, clear these properties.
				root.Height = double.NaN;
				root.Width = double.NaN;

				root.Focus();
			}
		}
		
		private bool IsWebBrowserApplication
		{
			get
			{
				try
				{
					System.Security.PermissionSet permissions = new System.Security.PermissionSet(
						System.Security.Permissions.PermissionState.None);
					permissions.AddPermission(
						new System.Security.Permissions.UIPermission(
							System.Security.Permissions.UIPermissionWindow.AllWindows));
					// Asserting full window access throws SecurityException under partial trust,
					// as in a browser-hosted application, so reaching the return means full trust.
					// The assertion ends with the getter.
					permissions.Assert();
					return false;
				}
				catch (System.Security.SecurityException)
				{
					return true;
				}
			}
		}
		
		/// <summary>
		///InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public void InitializeComponent()
		{
			StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
		}
		
		/// <summary>
		/// Application Entry Point.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.STAThread()]
		public static void Main()
		{
			MainApplication app = new MainApplication();
			// StartupUri must be set before Run, which opens that window and blocks until
			// shutdown.
			app.InitializeComponent();
			app.Run();
		}
	}
}
