/*
 * Shows system readings taken from an INI file under the local application data folder and lets
 * the user pick one of up to three levels through TurboGearControl. The constructor starts a
 * one-shot timer. Its first tick sets up the level buttons and the readings, then turns the timer
 * into a one-second repeating tick that rereads the INI file and pushes text into four dependency
 * properties bound from XAML. Timer callbacks run off the UI thread, so every change to controls
 * goes through Dispatcher.Invoke. Once the window handle exists, a message hook shuts the app down
 * on one message and, on a registered message, restarts a short one-shot timer that re-syncs the
 * checked level button. Mouse handlers drag the window and resize its height from a pull handle,
 * and scroll handlers keep a background scroll viewer in proportion with a foreground one.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Timers;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;

namespace AegisGadget
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Four string dependency properties carry the formatted readings, and XAML binds to them
		/// because the constructor sets DataContext to the window. They are registered without
		/// metadata, so each starts null until the constructor sets it to an empty string.
		/// </summary>
		public static readonly DependencyProperty CPUUsageContentProperty = DependencyProperty.Register("CPUUsageContent", typeof(string), typeof(MainWindow));
		public string CPUUsageContent
		{
			get
			{
				return (string)GetValue(CPUUsageContentProperty);
			}
			set
			{
				SetValue(CPUUsageContentProperty, value);
			}
		}

		public static readonly DependencyProperty MemoryContentProperty = DependencyProperty.Register("MemoryContent", typeof(string), typeof(MainWindow));
		public string MemoryContent
		{
			get
			{
				return (string)GetValue(MemoryContentProperty);
			}
			set
			{
				SetValue(MemoryContentProperty, value);
			}
		}

		public static readonly DependencyProperty InternetRXContentProperty = DependencyProperty.Register("InternetRXContent", typeof(string), typeof(MainWindow));
		public string InternetRXContent
		{
			get
			{
				return (string)GetValue(InternetRXContentProperty);
			}
			set
			{
				SetValue(InternetRXContentProperty, value);
			}
		}

		public static readonly DependencyProperty InternetTXContentProperty = DependencyProperty.Register("InternetTXContent", typeof(string), typeof(MainWindow));
		public string InternetTXContent
		{
			get
			{
				return (string)GetValue(InternetTXContentProperty);
			}
			set
			{
				SetValue(InternetTXContentProperty, value);
			}
		}

		/// <summary>
		/// Bounds for the pull-handle resize in MainWindow_PreviewMouseMove; a new height is taken
		/// only when it lies strictly between 250 and 500.
		/// </summary>
		protected const double MAX_WINDOW_HEIGHT = 500.0;
		protected const double MIN_WINDOW_HEIGHT = 250.0;
		/// <summary>
		/// Initial placement, applied in MainWindow_SourceInitialized: the window's right edge sits
		/// 3 units left of the work area's right edge, and its top sits 100 below the work area's
		/// top.
		/// </summary>
		protected const double START_WINDOW_TOP_OFFSET = 100.0;
		protected const double START_WINDOW_RIGHT_OFFSET = 3.0;

		/// <summary>
		/// The INI path is LocalApplicationData + this folder + System.ini. The folder string keeps
		/// its leading and trailing backslashes because it is concatenated directly between the
		/// special folder and the file name.
		/// </summary>
		protected const string INI_RELATIVE_FOLDER = @"\BRIVERIA\AEGIS\";
		protected const string INI_FILE_NAME = "System.ini";
		protected const string INI_SECTION_SYSTEM = "System";
		/// <summary>
		/// Keys in the System section. The CPU and network values are parsed as doubles and divided
		/// by 1000, and the memory values are read as integers in KB.
		/// </summary>
		protected const string INI_KEY_CPU_USAGE = "CPU Loading";
		protected const string INI_KEY_MEMORY_TOTAL = "Memory Total";        // KB
		protected const string INI_KEY_MEMORY_AVAILABLE = "Memory Available";    // KB
		protected const string INI_KEY_INTERNET_RX = "Network rx";
		protected const string INI_KEY_INTERNET_TX = "Network tx";

		/// <summary>
		/// Win32 INI reader that returns the key's integer value, or defaultValue when the section
		/// or key is missing.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern uint GetPrivateProfileInt(
			[MarshalAs(UnmanagedType.LPTStr)] string section,
			[MarshalAs(UnmanagedType.LPTStr)] string key,
			[MarshalAs(UnmanagedType.I4)] int defaultValue,
			[MarshalAs(UnmanagedType.LPTStr)] string filePath);

		/// <summary>
		/// Win32 INI reader that copies the key's text into returnValue, at most size characters
		/// including the terminator, or defaultValue when the key is missing; the returned count is
		/// not used here.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern uint GetPrivateProfileString(
			[MarshalAs(UnmanagedType.LPTStr)] string section,
			[MarshalAs(UnmanagedType.LPTStr)] string key,
			[MarshalAs(UnmanagedType.LPTStr)] string defaultValue,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder returnValue,
			[MarshalAs(UnmanagedType.U4)] uint size,
			[MarshalAs(UnmanagedType.LPTStr)] string filePath);

		/// <summary>
		/// DELAY_START_INTERVAL is both the 200 ms first delay of both timers and the marker
		/// ControlTimer_Elapsed checks to tell that the first tick has not yet switched to the 1000
		/// ms period. INI_UPDATE_TIMER_INTERVAL is also the divisor for CPU and network readings,
		/// so an INI value of 2500 is shown as 2.5.
		/// </summary>
		protected const double DELAY_START_INTERVAL = 200.0;
		protected const double INI_UPDATE_TIMER_INTERVAL = 1000.0;
		/// <summary>
		/// Capacity in characters of each StringBuilder passed to GetPrivateProfileString; longer
		/// values come back cut short.
		/// </summary>
		protected const uint BUFFER_SIZE = 256;
		/// <summary>
		/// m_controlTimer drives start-up and the per-second refresh, and m_turboGearHandlerTimer
		/// is a one-shot 200 ms timer restarted by WndProc. Both are System.Timers.Timer, so their
		/// Elapsed handlers run on pool threads, not the UI thread.
		/// </summary>
		private Timer m_controlTimer;
		private Timer m_turboGearHandlerTimer;
		private Storyboard m_firstBlockStartSB;
		private Storyboard m_secondBlockStartSB;
		/// <summary>
		/// Message ids matched in WndProc; they stay 0 until MainWindow_SourceInitialized fills
		/// them.
		/// </summary>
		private int m_closeAppsWM;
		private int m_turboGearChangedEventMsg;
		/// <summary>
		/// Set only after InitializeTurboGear and InitializeInformation both succeed; until then
		/// each control timer tick retries them instead of refreshing.
		/// </summary>
		private bool m_isInitialized;
		/// <summary>
		/// Holds the four formatted readings in the order CPU, memory, receive, transmit, which are
		/// then copied into the matching dependency properties.
		/// </summary>
		private string[] m_systemInfoControls;
		private List<ThresholdInfoComponent> m_temperatureInfoControls;
		private List<ThresholdInfoComponent> m_voltageInfoControls;
		private List<ThresholdInfoComponent> m_fanInfoControls;
		private string m_iniFilePath;
		/// <summary>
		/// Point where a left press on the pull handle began, relative to the sender grid; (0,0)
		/// means no resize drag is in progress.
		/// </summary>
		private Point m_dragStartPoint;
		/// <summary>
		/// Players for the click sounds; when ButtonBeep finishes playing, ButtonBeep_MediaEnded
		/// shuts the application down.
		/// </summary>
		private MediaPlayer ButtonBeep;
		private MediaPlayer Gadget123;

		public MainWindow()
		{
			DataContext = this;
			ButtonBeep = new MediaPlayer();
			ButtonBeep.MediaEnded += new EventHandler(ButtonBeep_MediaEnded);
			Gadget123 = new MediaPlayer();
			m_controlTimer = null;
			m_turboGearHandlerTimer = null;
			m_firstBlockStartSB = null;
			m_secondBlockStartSB = null;
			m_closeAppsWM = 0;
			m_turboGearChangedEventMsg = 0;
			m_isInitialized = false;
			m_systemInfoControls = null;
			m_temperatureInfoControls = null;
			m_voltageInfoControls = null;
			m_fanInfoControls = null;
			m_iniFilePath = null;
			m_dragStartPoint = new Point(0, 0);
			CPUUsageContent = "";
			MemoryContent = "";
			InternetRXContent = "";
			InternetTXContent = "";

			InitializeComponent();

			// This runs after the XAML is loaded, so the controls exist before the timer it starts
			// can touch them; a false result is only logged.
			if(!AfterInitializeComponent())
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow() : AfterInitializeComponent() return false.");
			}

			// SourceInitialized fires once the window handle exists, which the message hook needs;
			// this happens later than the constructor.
			SourceInitialized += new EventHandler(MainWindow_SourceInitialized);
		}

		/// <summary>
		/// The finalizer stops the control timer and uninitializes TurboGearControl through
		/// Destroy; Destroy's result changes nothing here.
		/// </summary>
		~MainWindow()
		{
			if(false == Destroy())
			{
				return;
			}
		}

		/// <summary>
		/// Wraps Initialize so that an exception becomes a false result.
		/// </summary>
		protected bool AfterInitializeComponent()
		{
			try
			{
				if(false == Initialize())
				{
					return false;
				}

				return true;
			}
			catch(Exception)
			{
			}

			return false;
		}

		protected void MainWindow_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				// With a work area right edge of 1920 and a Width of 300, Left becomes 1920 − 300
				// − 3 = 1617.
				Left = SystemParameters.WorkArea.Right - this.Width - START_WINDOW_RIGHT_OFFSET;
				this.Top = SystemParameters.WorkArea.Top + START_WINDOW_TOP_OFFSET;
				// The as cast gives null when a resource is not a Storyboard, which the check
				// below catches; FindResource throwing for a missing key is swallowed by the
				// catch.
				m_firstBlockStartSB = this.FindResource("FirstBlockStartSB") as Storyboard;
				m_secondBlockStartSB = this.FindResource("SecondBlockStartSB") as Storyboard;

				if(null == m_firstBlockStartSB ||
					null == m_secondBlockStartSB)
				{
					Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.MainWindow_SourceInitialized() : AnimationStoryboard is null");
					// Returning here leaves m_turboGearHandlerTimer null and installs no hook, so
					// window messages are not acted on.
					return;
				}

				m_firstBlockStartSB.Begin();
				m_secondBlockStartSB.Begin();
				// WndProc restarts this one-shot 200 ms timer, so a burst of level-change messages
				// leads to one UpdateTurboGear call 200 ms after the last message.
				m_turboGearHandlerTimer = new Timer();
				m_turboGearHandlerTimer.Interval = DELAY_START_INTERVAL;
				m_turboGearHandlerTimer.Enabled = false;
				m_turboGearHandlerTimer.AutoReset = false;
				m_turboGearHandlerTimer.Elapsed += new ElapsedEventHandler(TurboGearHandlerTimer_Elapsed);
				// Message ids are fetched before the hook is added, so WndProc never compares
				// against the initial 0 once it is live.
				m_closeAppsWM = (int)Aegis.CommonFolder.CommonFunction.GetCloseAppsWM();
				m_turboGearChangedEventMsg = (int)Aegis.CommonFolder.CommonFunction.GetRegisterWindowMessage(TurboGearControl.SYSTEM_LEVEL_UP_MESSAGE_STRING);
				IntPtr handle = new WindowInteropHelper(this).Handle;
				// Adds WndProc to the window's message chain so it sees each message before WPF's
				// own handling.
				HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Only starts the control timer as a one-shot 200 ms timer; the real set-up happens on its
		/// first tick in ControlTimer_Elapsed, off the UI thread. Returns false only if creating or
		/// starting the timer throws.
		/// </summary>
		protected bool Initialize()
		{
			try
			{
				m_controlTimer = new Timer();
				m_controlTimer.Interval = DELAY_START_INTERVAL;
				m_controlTimer.Enabled = false;
				m_controlTimer.AutoReset = false;
				m_controlTimer.Elapsed += new ElapsedEventHandler(ControlTimer_Elapsed);
				m_controlTimer.Start();

				return true;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Stops the control timer and uninitializes TurboGearControl. The uninitialize result is
		/// ignored, so true only means nothing threw.
		/// </summary>
		protected bool Destroy()
		{
			try
			{
				m_controlTimer.Stop();

				if(false == TurboGearControl.UnInitialize())
				{
					// DO NOTHING...
				}

				return true;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Runs on a timer thread. When TurboGearControl reports support, this initializes it and
		/// then, on the UI thread, fits the buttons to ModeCount and checks the one matching
		/// ItemValue; an ItemValue outside 0–2 disables all three. Without support, all three
		/// buttons are collapsed. Returns false when initialization fails or anything throws, which
		/// makes the control timer retry on its next tick.
		/// </summary>
		protected bool InitializeTurboGear()
		{
			try
			{
				if(TurboGearControl.IsSupported())
				{
					if(false == TurboGearControl.Initialize())
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.InitializeTurboGear() : TurboGear is supported but its initialization is failed...");
						return false;
					}

					Action delegateAction = new Action(delegate()
					{
						// A ModeCount of 3 keeps all three buttons and 2 collapses the third; any
						// other count leaves visibility unchanged.
						switch(TurboGearControl.ModeCount)
						{
							case 3:
								break;
							case 2:
								TurboGearLevelThreeTglBtn.Visibility = Visibility.Collapsed;
								break;
						}

						switch(TurboGearControl.ItemValue)
						{
							case 0:
								TurboGearLevelOneTglBtn.IsChecked = true;
								TurboGearLevelTwoTglBtn.IsChecked = false;
								TurboGearLevelThreeTglBtn.IsChecked = false;
								break;
							case 1:
								TurboGearLevelOneTglBtn.IsChecked = false;
								TurboGearLevelTwoTglBtn.IsChecked = true;
								TurboGearLevelThreeTglBtn.IsChecked = false;
								break;
							case 2:
								TurboGearLevelOneTglBtn.IsChecked = false;
								TurboGearLevelTwoTglBtn.IsChecked = false;
								TurboGearLevelThreeTglBtn.IsChecked = true;
								break;
							default:
								TurboGearLevelOneTglBtn.IsEnabled = false;
								TurboGearLevelTwoTglBtn.IsEnabled = false;
								TurboGearLevelThreeTglBtn.IsEnabled = false;
								break;
						}
					});

					// Invoke blocks this timer thread until the UI thread has run the delegate, so
					// the returned result comes after the button changes.
					this.Dispatcher.Invoke(delegateAction);
				}
				else
				{
					Action delegateAction = new Action(delegate()
					{
						TurboGearLevelOneTglBtn.Visibility = Visibility.Collapsed;
						TurboGearLevelTwoTglBtn.Visibility = Visibility.Collapsed;
						TurboGearLevelThreeTglBtn.Visibility = Visibility.Collapsed;
					});

					this.Dispatcher.Invoke(delegateAction);
				}

				return true;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Runs on a timer thread. Builds the INI path once, creates its folder if needed, and
		/// returns false while the file is absent so the next tick tries again. The readings and
		/// sensor panels are then built on the UI thread, and the result is true only when that
		/// delegate ran to its end.
		/// </summary>
		protected bool InitializeInformation()
		{
			try
			{
				// GET SPECIAL FOLDER.
				string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
				var retVal = new StringBuilder((int)BUFFER_SIZE);
				bool bResult = false;

				// The path is fixed on the first call and reused by UpdateInformation and by the
				// sound-setting reads in the click handlers.
				if(null == m_iniFilePath)
				{
					m_iniFilePath = specialFolder + INI_FILE_NAME;
				}

				// IF NOT, CREATE FOLDER.
				if(false == Directory.Exists(specialFolder))
				{
					Directory.CreateDirectory(specialFolder);
				}

				// IF STILL NOT EXIST, RETURN.
				if(false == Directory.Exists(specialFolder))
				{
					return false;
				}

				// This code never creates the file, so until it exists nothing is shown and
				// initialization is retried every second.
				if(false == File.Exists(m_iniFilePath))
				{
					return false;
				}

				Action delegateAction = new Action(delegate()
				{
					m_systemInfoControls = new string[4];
					GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_CPU_USAGE, "", retVal, BUFFER_SIZE, m_iniFilePath);
					// For a missing key GetPrivateProfileString returns the empty default, and
					// double.Parse of that throws, so the method returns false and the tick
					// retries.
					m_systemInfoControls[0] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();
					uint memoryTotal = GetPrivateProfileInt(INI_SECTION_SYSTEM, INI_KEY_MEMORY_TOTAL, 0, m_iniFilePath);	// KB
					uint memoryAvailable = GetPrivateProfileInt(INI_SECTION_SYSTEM, INI_KEY_MEMORY_AVAILABLE, 0, m_iniFilePath);  // KB
					// Used memory in MB: a total of 8388608 KB minus 4194304 KB available gives
					// 4194304 / 1024 = 4096, shown as 4096.000 by F3.
					double memVal = (memoryTotal - memoryAvailable) / 1024.0;   // CHANGE! KB --> MB
					m_systemInfoControls[1] = memVal.ToString("F3");
					GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_INTERNET_RX, "", retVal, BUFFER_SIZE, m_iniFilePath);
					m_systemInfoControls[2] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();
					GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_INTERNET_TX, "", retVal, BUFFER_SIZE, m_iniFilePath);
					m_systemInfoControls[3] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();
					CPUUsageContent = m_systemInfoControls[0];
					MemoryContent = m_systemInfoControls[1];
					InternetRXContent = m_systemInfoControls[2];
					InternetTXContent = m_systemInfoControls[3];
					// GetList supplies the sensor controls of each kind; if any list is null the
					// delegate returns early and bResult stays false.
					m_temperatureInfoControls = ThresholdInfoComponent.GetList(ThresholdInfoComponent.ThresholdInfoType.Temperature);
					m_voltageInfoControls = ThresholdInfoComponent.GetList(ThresholdInfoComponent.ThresholdInfoType.Voltage);
					m_fanInfoControls = ThresholdInfoComponent.GetList(ThresholdInfoComponent.ThresholdInfoType.Fan);

					if((null == m_temperatureInfoControls) ||
						(null == m_voltageInfoControls) ||
						(null == m_fanInfoControls))
					{
						return;
					}

					// Exactly one of the two unit grids is visible: the C grid when
					// TemperatureUnit is 0, the F grid otherwise.
					TemperatureCImageGrid.Visibility = (0 == ThresholdInfoComponent.TemperatureUnit) ? Visibility.Visible : Visibility.Collapsed;
					TemperatureFImageGrid.Visibility = (0 != ThresholdInfoComponent.TemperatureUnit) ? Visibility.Visible : Visibility.Collapsed;
					// The panels are cleared first, so a retried initialization does not add the
					// sensor controls twice.
					TemperatureSensorStkPnl.Children.Clear();
					VoltageSensorStkPnl.Children.Clear();
					FanSensorStkPnl.Children.Clear();

					foreach(var info in m_temperatureInfoControls)
					{
						TemperatureSensorStkPnl.Children.Add(info);
						info.UpdateToUI();
					}

					foreach(var info in m_voltageInfoControls)
					{
						VoltageSensorStkPnl.Children.Add(info);
						info.UpdateToUI();
					}

					foreach(var info in m_fanInfoControls)
					{
						FanSensorStkPnl.Children.Add(info);
						info.UpdateToUI();
					}

					bResult = true;
				});

				// bResult is captured by the delegate, and Invoke waits for it to finish, so its
				// value is final when read below.
				this.Dispatcher.Invoke(delegateAction);

				return bResult;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Runs on the turbo timer thread after a level-change message. Returns true when the
		/// feature is unsupported, so nothing is logged. Returns false when TurboGearControl is not
		/// initialized or GetValue fails. Otherwise it checks the button matching ItemValue on the
		/// UI thread.
		/// </summary>
		protected bool UpdateTurboGear()
		{
			try
			{
				int turboGearItemValue = -1;
				bool bResult = false;

				if(false == TurboGearControl.IsSupported())
				{
					return true;
				}

				if(false == TurboGearControl.IsInitialized ||
					false == TurboGearControl.GetValue(ref turboGearItemValue))
				{
					return false;
				}

				Action delegateAction = new Action(delegate()
				{
					// A value outside 0–2 leaves the buttons unchanged and makes the method return
					// false.
					switch(TurboGearControl.ItemValue)
					{
						case 0:
							TurboGearLevelOneTglBtn.IsChecked = true;
							TurboGearLevelTwoTglBtn.IsChecked = false;
							TurboGearLevelThreeTglBtn.IsChecked = false;
							break;
						case 1:
							TurboGearLevelOneTglBtn.IsChecked = false;
							TurboGearLevelTwoTglBtn.IsChecked = true;
							TurboGearLevelThreeTglBtn.IsChecked = false;
							break;
						case 2:
							TurboGearLevelOneTglBtn.IsChecked = false;
							TurboGearLevelTwoTglBtn.IsChecked = false;
							TurboGearLevelThreeTglBtn.IsChecked = true;
							break;
						default:
							bResult = false;
							return;
					}

					bResult = true;
				});

				this.Dispatcher.Invoke(delegateAction);

				return bResult;
			}
			catch(Exception e)
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.UpdateTurboGear() : Exception : " + e.ToString());
			}

			return false;
		}

		/// <summary>
		/// Runs each second once initialized. The INI reads, the parsing and the sensors'
		/// UpdateFromIni calls happen on the timer thread, and only the property writes and
		/// UpdateToUI calls go through the dispatcher. Temperature and fan controls reload all
		/// values, while voltage controls reload only the Uptime kind. A parse failure, such as an
		/// empty key, skips the whole UI update for that tick and returns false.
		/// </summary>
		protected bool UpdateInformation()
		{
			try
			{
				StringBuilder retVal = new StringBuilder((int)BUFFER_SIZE);

				GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_CPU_USAGE, "", retVal, BUFFER_SIZE, m_iniFilePath);
				m_systemInfoControls[0] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();
				uint memoryTotal = GetPrivateProfileInt(INI_SECTION_SYSTEM, INI_KEY_MEMORY_TOTAL, 0, m_iniFilePath);
				uint memoryAvailable = GetPrivateProfileInt(INI_SECTION_SYSTEM, INI_KEY_MEMORY_AVAILABLE, 0, m_iniFilePath);
				double memVal = (memoryTotal - memoryAvailable) / 1024.0;   // CHANGE! KB --> MB
				m_systemInfoControls[1] = memVal.ToString("F3");
				GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_INTERNET_RX, "", retVal, BUFFER_SIZE, m_iniFilePath);
				m_systemInfoControls[2] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();
				GetPrivateProfileString(INI_SECTION_SYSTEM, INI_KEY_INTERNET_TX, "", retVal, BUFFER_SIZE, m_iniFilePath);
				m_systemInfoControls[3] = (double.Parse(retVal.ToString()) / INI_UPDATE_TIMER_INTERVAL).ToString();

				foreach(var info in m_temperatureInfoControls)
				{
					info.UpdateFromIni((uint)ThresholdInfoComponent.UpdateValueType.All);
				}

				foreach(var info in m_voltageInfoControls)
				{
					info.UpdateFromIni((uint)ThresholdInfoComponent.UpdateValueType.Uptime);
				}

				foreach(var info in m_fanInfoControls)
				{
					info.UpdateFromIni((uint)ThresholdInfoComponent.UpdateValueType.All);
				}

				Action delegateAction = new Action(delegate()
				{
					CPUUsageContent = m_systemInfoControls[0];
					MemoryContent = m_systemInfoControls[1];
					InternetRXContent = m_systemInfoControls[2];
					InternetTXContent = m_systemInfoControls[3];

					foreach(var info in m_temperatureInfoControls)
					{
						info.UpdateToUI();
					}

					foreach(var info in m_voltageInfoControls)
					{
						info.UpdateToUI();
					}

					foreach(var info in m_fanInfoControls)
					{
						info.UpdateToUI();
					}
				});

				this.Dispatcher.Invoke(delegateAction);

				return true;
			}
			catch(Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// handled is never set and IntPtr.Zero is returned, so every message still reaches WPF's
		/// normal processing.
		/// </summary>
		protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			try
			{
				// The close message shuts the application down with exit code 0.
				if(msg == m_closeAppsWM)
				{
					Application.Current.Shutdown(0);
				}

				// Only the registered level message with the matching lParam counts. Stop followed
				// by Start restarts the 200 ms countdown, so repeated messages postpone the single
				// re-sync.
				if(msg == m_turboGearChangedEventMsg &&
					lParam == (IntPtr)TurboGearControl.SYSTEM_LEVEL_UP_CHANGED_LPARAM)
				{
					m_turboGearHandlerTimer.Stop();
					m_turboGearHandlerTimer.Start();
				}
			}
			catch(Exception e)
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.WndProc() : Exception : " + e.ToString());
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// The first tick, 200 ms after start, tries both initializers and then switches the timer
		/// to a repeating 1000 ms period. Later ticks repeat the initializers until both succeed,
		/// then call UpdateInformation each second.
		/// </summary>
		protected void ControlTimer_Elapsed(Object sender, ElapsedEventArgs e)
		{
			try
			{
				if(false == m_isInitialized)
				{
					// && short-circuits, so InitializeInformation runs only after
					// InitializeTurboGear succeeds.
					if(InitializeTurboGear() && InitializeInformation())
					{
						m_isInitialized = true;
					}
					else
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.ControlTimer_Elapsed() : initialization failed...");
					}

					// Interval is still 200 only on the first tick; later failed ticks skip this
					// block because AutoReset already keeps the timer running.
					if(DELAY_START_INTERVAL == m_controlTimer.Interval)
					{
						m_controlTimer.Interval = INI_UPDATE_TIMER_INTERVAL;
						m_controlTimer.AutoReset = true;
						m_controlTimer.Start();
					}
				}
				else
				{
					if(false == UpdateInformation())
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.ControlTimer_Elapsed() : UpdateInformation() return false...");
					}
				}
			}
			catch(Exception ex)
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.ControlTimer_Elapsed() : Exception : " + ex.ToString());
			}
		}

		/// <summary>
		/// Handler for the one-shot timer armed by WndProc; it re-syncs the checked level button
		/// with TurboGearControl.
		/// </summary>
		protected void TurboGearHandlerTimer_Elapsed(Object sender, ElapsedEventArgs e)
		{
			try
			{
				if(false == UpdateTurboGear())
				{
					Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearHandlerTimer_Elapsed() : return false...");
				}
			}
			catch(Exception ex)
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearHandlerTimer_Elapsed() : Exception " + ex.ToString());
			}
		}

		/// <summary>
		/// Handler for the storyboard's completion; it takes no action.
		/// </summary>
		protected void FirstBlockStartSB_Completed(object sender, EventArgs e)
		{
			try
			{
			}
			catch(Exception)
			{
			}
		}

		protected void SecondBlockStartSB_Completed(object sender, EventArgs e)
		{
			try
			{
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// A resize starts only when the press falls inside PullEdgeBtn's rectangle, worked out
		/// from the window size and the button's right and bottom margins. With a Width of 300, a
		/// right margin of 10 and a button width of 20, X must lie within 270 to 290; a press
		/// outside resets the point to (0,0).
		/// </summary>
		protected void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
		{
			try
			{
				m_dragStartPoint = e.GetPosition(sender as Grid);

				if((m_dragStartPoint.X < this.Width - PullEdgeBtn.Margin.Right - PullEdgeBtn.Width || m_dragStartPoint.X > this.Width - PullEdgeBtn.Margin.Right) ||
					(m_dragStartPoint.Y < this.Height - PullEdgeBtn.Margin.Bottom - PullEdgeBtn.Height || m_dragStartPoint.Y > this.Height - PullEdgeBtn.Margin.Bottom))
				{
					m_dragStartPoint.X = 0;
					m_dragStartPoint.Y = 0;
					return;
				}
			}
			catch(Exception)
			{
			}
		}

		protected void MainWindow_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				// (0,0) marks that no press on the pull handle was recorded.
				if(0 == m_dragStartPoint.X && 0 == m_dragStartPoint.Y)
				{
					return;
				}

				Point mousePoint = e.GetPosition(sender as Grid);

				// Resizes only while the left button is down, the pull handle holds mouse capture,
				// and the pointer has moved further vertically than the system drag threshold.
				if(MouseButtonState.Pressed == e.LeftButton &&
					true == PullEdgeBtn.IsMouseCaptured &&
					SystemParameters.MinimumVerticalDragDistance < Math.Abs(mousePoint.Y - m_dragStartPoint.Y))
				{
					// The pointer's Y within the grid becomes the new height; values at or beyond
					// 250 and 500 are ignored rather than clamped.
					double windowHeight = mousePoint.Y;

					if(MIN_WINDOW_HEIGHT < windowHeight && windowHeight < MAX_WINDOW_HEIGHT)
					{
						this.Height = windowHeight;
					}
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// The touch handlers only write a trace line.
		/// </summary>
		protected void MainWindow_PreviewTouchDown(object sender, TouchEventArgs e)
		{
			try
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow_PreviewTouchDown() : start~");
			}
			catch(Exception)
			{
			}
		}

		protected void MainWindow_PreviewTouchMove(object sender, TouchEventArgs e)
		{
			try
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow_PreviewTouchMove() : start~");
			}
			catch(Exception)
			{
			}
		}

		protected void MainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// DragMove moves the window with the mouse and throws when the left button is not
				// pressed, which the catch absorbs.
				DragMove();
			}
			catch(Exception)
			{
			}
		}

		protected void CloseBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Application.Current.Shutdown(0);
			}
			catch(Exception)
			{
			}
		}

		protected void MinimizeBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				WindowState = WindowState.Minimized;
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Plays the beep when the INI's SoundPlayer Switch value is exactly ON, then starts the
		/// executable named by the shared constant from this assembly's folder with the argument
		/// -mode 1. When the beep plays, its end shuts this app down through ButtonBeep_MediaEnded.
		/// </summary>
		protected void SwitchModeBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				StringBuilder retValSwitch = new StringBuilder((int)BUFFER_SIZE);
				GetPrivateProfileString("SoundPlayer", "Switch", "", retValSwitch, BUFFER_SIZE, m_iniFilePath);
				if (retValSwitch.ToString() == "ON")
				{
					ButtonBeep.Open(new Uri(@"pack://siteoforigin:,,,/resource/Music/9_Gadget_Button_Beep.wav"));
					ButtonBeep.Play();
				}
				// Built from the running assembly's folder plus a trailing backslash, so the
				// executable name and the working directory resolve beside this program.
				string basePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\";
				Process process = new Process()
				{
					StartInfo =
					{
						FileName = basePath + Aegis.CommonFolder.Constants.AEGIS_MATRIX_EXE_NAME,
						Arguments = "-mode 1",
						WorkingDirectory = basePath
					}
				};
				process.Start();
				// Aegis runs on by itself; only this handle to it is released.
				process.Dispose();
			}
			catch(Exception ex)
			{
				Debug.WriteLine("[BRIVERIA AEGIS GADGET] SwitchModeBtn_Click() : Exception : " + ex.ToString());
			}
		}

		/// <summary>
		/// Shuts the application down when the beep started by SwitchModeBtn_Click finishes.
		/// </summary>
		void ButtonBeep_MediaEnded(object sender, EventArgs e)
		{
			Application.Current.Shutdown();
		}

		/// <summary>
		/// Checks this level's button first, so the UI shows the choice even when TurboGearControl
		/// is not initialized or SetValue fails. The three level buttons map to values 0, 1 and 2.
		/// The click sound plays only when SoundPlayer/Switch reads ON.
		/// </summary>
		protected void TurboGearLevelOneTglBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				TurboGearLevelOneTglBtn.IsChecked = true;
				TurboGearLevelTwoTglBtn.IsChecked = false;
				TurboGearLevelThreeTglBtn.IsChecked = false;

				if(TurboGearControl.IsInitialized)
				{
					if(false == TurboGearControl.SetValue(0))
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelOneTglBtn_Click() : TurboGearControl.SetValue() failed...");
					}
				}
				else
				{
					Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelOneTglBtn_Click() : TurboGear is not initialized.");
				}
				StringBuilder retValSwitch = new StringBuilder((int)BUFFER_SIZE);
				GetPrivateProfileString("SoundPlayer", "Switch", "", retValSwitch, BUFFER_SIZE, m_iniFilePath);
				if (retValSwitch.ToString() == "ON")
				{
					Gadget123.Open(new Uri(@"pack://siteoforigin:,,,/resource/Music/9_Gaget_123.wav"));
					Gadget123.Play();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Same pattern as level one, sending value 1.
		/// </summary>
		protected void TurboGearLevelTwoTglBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				TurboGearLevelOneTglBtn.IsChecked = false;
				TurboGearLevelTwoTglBtn.IsChecked = true;
				TurboGearLevelThreeTglBtn.IsChecked = false;

				if(TurboGearControl.IsInitialized)
				{
					if(false == TurboGearControl.SetValue(1))
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelTwoTglBtn_Click() : TurboGearControl.SetValue() failed...");
					}
				}
				else
				{
					Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelTwoTglBtn_Click() : TurboGear is not initialized.");
				}
				StringBuilder retValSwitch = new StringBuilder((int)BUFFER_SIZE);
				GetPrivateProfileString("SoundPlayer", "Switch", "", retValSwitch, BUFFER_SIZE, m_iniFilePath);
				if (retValSwitch.ToString() == "ON")
				{
					Gadget123.Open(new Uri(@"pack://siteoforigin:,,,/resource/Music/9_Gaget_123.wav"));
					Gadget123.Play();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Same pattern as level one, sending value 2.
		/// </summary>
		protected void TurboGearLevelThreeTglBtn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				TurboGearLevelOneTglBtn.IsChecked = false;
				TurboGearLevelTwoTglBtn.IsChecked = false;
				TurboGearLevelThreeTglBtn.IsChecked = true;

				if(TurboGearControl.IsInitialized)
				{
					if(false == TurboGearControl.SetValue(2))
					{
						Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelThreeTglBtn_Click() : TurboGearControl.SetValue() failed...");
					}
				}
				else
				{
					Debug.WriteLine("[BRIVERIA AEGIS GADGET] MainWindow.TurboGearLevelThreeTglBtn_Click() : TurboGear is not initialized.");
				}
				StringBuilder retValSwitch = new StringBuilder((int)BUFFER_SIZE);
				GetPrivateProfileString("SoundPlayer", "Switch", "", retValSwitch, BUFFER_SIZE, m_iniFilePath);
				if (retValSwitch.ToString() == "ON")
				{
					Gadget123.Open(new Uri(@"pack://siteoforigin:,,,/resource/Music/9_Gaget_123.wav"));
					Gadget123.Play();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Keeps the background viewer in proportion to the foreground one: with scrollable heights
		/// of 200 and 100 the ratio is 2, so a foreground offset of 30 scrolls the background to
		/// 60. A zero scrollable height on either side returns early, avoiding division by zero.
		/// </summary>
		protected void SecondBlockFgSV_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			try
			{
				if(0 == SecondBlockBgSV.ScrollableHeight ||
					0 == SecondBlockFgSV.ScrollableHeight)
				{
					return;
				}

				double ratio = SecondBlockBgSV.ScrollableHeight / SecondBlockFgSV.ScrollableHeight;
				SecondBlockBgSV.ScrollToVerticalOffset(SecondBlockFgSV.VerticalOffset * ratio);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Disables the background viewer's vertical scroll bar when the foreground has nothing to
		/// scroll.
		/// </summary>
		protected void SecondBlockFgSV_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				if(0 >= SecondBlockFgSV.ScrollableHeight)
				{
					SecondBlockBgSV.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
				}
				else
				{
					SecondBlockBgSV.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Shows the background scroll bar when the stack panel is taller than the foreground
		/// viewer's visible height.
		/// </summary>
		protected void SecondBlockStkPnl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				if(SecondBlockStkPnl.ActualHeight > SecondBlockFgSV.ActualHeight)
				{
					SecondBlockBgSV.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
				}
				else
				{
					SecondBlockBgSV.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
				}
			}
			catch(Exception)
			{
			}
		}
	}
}
