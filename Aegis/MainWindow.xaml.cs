using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using Aegis.Controls;
using Aegis.CommonFolder;

namespace Aegis
{
	/// <summary>
	/// The main window: it hosts the gadget ring and every gadget's control, feeds the touch slide
	/// and spot, and hands window messages on to the gadgets.
	/// </summary>
	public partial class MainWindow : Window
	{
		private uint m_closeAppsWM;
		private uint m_sendMsgWM;
		private uint m_broadcastWM;

		/// <summary>
		/// RootWindow is set before InitializeComponent, because the controls reach it.
		/// </summary>
		public MainWindow()
		{
			this.StartMode = GetStartMode(Environment.GetCommandLineArgs());
			CommonTools.RootWindow = this;

			InitializeComponent();

			CommonTools.MainButton = MainButtonCtrl;
			SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
		}

		/// <summary>
		/// 0 plays the start animation; any other mode (AegisGadget starts "Aegis.exe -mode 1")
		/// opens the gadgets at once.
		/// </summary>
		public int StartMode { get; set; }

		/// <summary>
		/// The number after -mode, or 0 when it is missing or not a number.
		/// </summary>
		protected static int GetStartMode(string[] args)
		{
			try
			{
				int index = Array.IndexOf(args, Constants.AEGIS_MATRIX_ARG_MODE);
				int mode = 0;

				if ((0 <= index) && (index + 1 < args.Length) && int.TryParse(args[index + 1], out mode))
				{
					return mode;
				}
			}
			catch (Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// true leaves for the small widget: AegisGadget.exe is started from this folder and Aegis
		/// exits. false closes a running AegisGadget, which does not always close itself.
		/// </summary>
		public bool SwitchMode(bool isGadgetMode)
		{
			try
			{
				string basePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";

				if (isGadgetMode)
				{
					Process.Start(new ProcessStartInfo(basePath + Constants.AEGIS_GADGET_EXE_NAME) { WorkingDirectory = basePath });
					DestroyGadgets();
					Application.Current.Shutdown(0);
				}
				else
				{
					foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Constants.AEGIS_GADGET_EXE_NAME)))
					{
						process.CloseMainWindow();
					}
				}

				return true;
			}
			catch (Exception e)
			{
				Debug.WriteLine("[BRIVERIA AEGIS] MainWindow.SwitchMode() : Exception : " + e.ToString());
			}

			return false;
		}

		protected bool DestroyGadgets()
		{
			try
			{
				if (null != CommonTools.MainDllControls)
				{
					foreach (MainDllControl mdc in CommonTools.MainDllControls)
					{
						mdc.Destroy();
					}
				}

				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Places every loaded gadget at its offset and layer, under the ring, then starts the ring.
		/// </summary>
		protected void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (false == CommonTools.LoadMainDllControls())
				{
					Debug.WriteLine("[BRIVERIA AEGIS] MainWindow.MainWindow_Loaded() : LoadMainDllControls() return false...");
				}

				foreach (MainDllControl mdc in CommonTools.MainDllControls)
				{
					if (null == mdc.GadgetObject)
					{
						continue;
					}

					Canvas.SetLeft(mdc.GadgetObject, mdc.OffsetX);
					Canvas.SetTop(mdc.GadgetObject, mdc.OffsetY);
					Panel.SetZIndex(mdc.GadgetObject, mdc.ZIndex);
					GadgetCanvas.Children.Add(mdc.GadgetObject);
				}

				LogoPyramidCtrl.StartRotationAnimation();
				MainButtonCtrl.LoadGadgetButtons();
				MainButtonCtrl.StartRadarAnimation();
			}
			catch (Exception ex)
			{
				Debug.WriteLine("[BRIVERIA AEGIS] MainWindow.MainWindow_Loaded() : Exception : " + ex.ToString());
			}
		}

		protected void MainWindow_Closed(object sender, EventArgs e)
		{
			DestroyGadgets();
		}

		protected void MainWindow_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				m_closeAppsWM = CommonFunction.GetCloseAppsWM();
				m_sendMsgWM = CommonFunction.GetSendMsgWM();
				m_broadcastWM = CommonFunction.GetRegisterWindowMessage(Constants.MSTR_BRIVERIA_BROADCAST_MESSAGE);
				IntPtr handle = new WindowInteropHelper(this).Handle;
				HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Close Apps destroys the gadgets and exits; Send Msg and the broadcast message go to every
		/// gadget, which picks out what it acts on.
		/// </summary>
		protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			try
			{
				if ((uint)msg == m_closeAppsWM)
				{
					DestroyGadgets();
					Application.Current.Shutdown(0);
				}
				else if (((uint)msg == m_sendMsgWM || (uint)msg == m_broadcastWM) && null != CommonTools.MainDllControls)
				{
					Message message = new Message();
					message.Msg = msg;
					message.WParam = wParam;
					message.LParam = lParam;

					foreach (MainDllControl mdc in CommonTools.MainDllControls)
					{
						mdc.SendMsg(message);
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("[BRIVERIA AEGIS] MainWindow.WndProc() : Exception : " + e.ToString());
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// A press shows the touch spot where it lands and may start the touch slide.
		/// </summary>
		protected void PointerDown(Point point)
		{
			Canvas.SetLeft(TouchSpotCtrl, point.X - TouchSpotCtrl.ActualWidth / 2.0);
			Canvas.SetTop(TouchSpotCtrl, point.Y - TouchSpotCtrl.ActualHeight / 2.0);
			TouchSpotCtrl.ShowAnimation();
			TouchSlideCtrl.TouchDownHandler(point);
		}

		// Mouse events that a touch raises as well are left to the touch handlers.
		protected void MainWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null == e.StylusDevice)
			{
				PointerDown(e.GetPosition(RootCanvas));
			}
		}

		protected void MainWindow_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (null == e.StylusDevice)
			{
				TouchSlideCtrl.TouchMoveHandler(e.GetPosition(RootCanvas));
			}
		}

		protected void MainWindow_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (null == e.StylusDevice)
			{
				TouchSlideCtrl.TouchUpHandler(e.GetPosition(RootCanvas));
			}
		}

		protected void MainWindow_PreviewTouchDown(object sender, TouchEventArgs e)
		{
			PointerDown(e.GetTouchPoint(RootCanvas).Position);
		}

		protected void MainWindow_PreviewTouchMove(object sender, TouchEventArgs e)
		{
			TouchSlideCtrl.TouchMoveHandler(e.GetTouchPoint(RootCanvas).Position);
		}

		protected void MainWindow_PreviewTouchUp(object sender, TouchEventArgs e)
		{
			TouchSlideCtrl.TouchUpHandler(e.GetTouchPoint(RootCanvas).Position);
		}
	}
}
