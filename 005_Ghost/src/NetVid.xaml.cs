/*
 * Hosts the main window, which resolves dependent assemblies from embedded resources and keeps the
 * app alive in the system tray. The constructor registers the resolver, then builds the UI, and on
 * failure shows the message and closes. The ApplicationModel arrives through DataContext, and on
 * load the window wires tray double-click to restore itself. Tray Exit and the model's close
 * request shut the model down and close the window, after which the model is initialized.
 */
using System;
using System.Windows;
using Ghost.ViewModels;
using System.Windows.Forms;
using System.Reflection;

namespace Ghost
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
	}
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		ApplicationModel model;
		public MainWindow()
		{
			try
			{
				// Registered before InitializeComponent so assemblies the XAML needs can be found
				// as resources named "Ghost.Resources." plus the simple assembly name plus ".dll";
				// returning null leaves resolution to fail as usual.
				AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
				{
				    String resourceName = "Ghost.Resources." + new AssemblyName(args.Name).Name + ".dll";
				    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
				    {
				        if (stream == null)
				            return null;
				        var assemblyData = new Byte[stream.Length];
				        stream.Read(assemblyData, 0, assemblyData.Length);
				        return Assembly.Load(assemblyData);
				    }
				};

				InitializeComponent();
			}
			catch(Exception mine)
			{
				System.Windows.MessageBox.Show(mine.Message, "Error", MessageBoxButton.OK);
				Close();
			}
		}

		// to minimize to system tray
		protected override void OnStateChanged(EventArgs e)
		{
			if (WindowState == System.Windows.WindowState.Minimized && ApplicationModel.MinimizeToSysTray)
			{
				this.Hide();
				model.SysTray.ShowBalloonTip(5000, "NetVidi is still running", "NetVidi is now running in the background", System.Windows.Forms.ToolTipIcon.Info);
			}
			base.OnStateChanged(e);
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The exit handlers set model to null before calling Close, which makes this check
			// false so those closes are not cancelled.
			if (!ApplicationModel.MinimizeToSysTray && model != null)
			{
				e.Cancel = true;
				this.Hide();
				model.SysTray.ShowBalloonTip(5000, "NetVidi is still running", "NetVidi is now running in the background", System.Windows.Forms.ToolTipIcon.Info);
			}
		}

		#region Event Handlers
		private void Window_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Window_Loaded relies on this having run with an ApplicationModel.
			model = this.DataContext as ApplicationModel;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			model.SysTray.DoubleClick += (sender1, args) =>
			{
				this.Show();
				this.WindowState = WindowState.Normal;
			};
			model.SysTray.ContextMenu.MenuItems.Add("Exit", (sender1, args) =>
			{
				model.Close();
				model = null;
				Close();
			});
			model.CloseApplicationRequested += (sender1, args) =>
			{
				model.Close();
				model = null;
				Close();
			};
			// The tray and close-request handlers are attached first, so they are in place before
			// the application starts.
			model.InitializeApplication();
		}
		#endregion

	}
}
