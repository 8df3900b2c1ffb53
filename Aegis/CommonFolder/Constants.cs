/*
 * Shared constants: the broadcast handle and standard message values, the strings registered as
 * custom window messages, gadget display names, command codes and executable names with a mode
 * argument.
 */
namespace Aegis.CommonFolder
{
	class Constants
	{
		/// <summary>
		/// http://msdn.microsoft.com/zh-tw/library/windows/desktop/ms644952.aspx
		/// </summary>
		public const uint HWND_BROADCAST = 0xFFFF;

		/// <summary>
		/// http://msdn.microsoft.com/zh-tw/library/windows/desktop/ms632617.aspx
		/// </summary>
		public const uint WM_CLOSE = 0x0010;
		/// <summary>
		/// WM_USER is the first value of the range free for private messages.
		/// </summary>
		public const uint WM_USER = 0x0400;

		// User custom wm string
		public const string MSTR_CLOSE_APPS = "BRIVERIA AEGIS Message - Close Apps";
		/// <summary>
		/// These strings are passed to RegisterWindowMessage, so every cooperating process must use
		/// exactly the same text to get the same message ID.
		/// </summary>
		public const string MSTR_SEND_MSG = "BRIVERIA AEGIS Message - Send Msg";

		/// <summary>
		/// User custom broadcast message
		/// </summary>
		public const string MSTR_BRIVERIA_BROADCAST_MESSAGE = "WM_BRIVERIA_BROADCAST_MESSAGE";

		public const string GADGET_NAME_TURBO_GEAR = "Turbo Gear";
		public const string GADGET_NAME_THRESHOLD_SETTING = "Threshold Setting";
		public const string GADGET_NAME_PERFORMANCE = "Performance";
		public const string GADGET_NAME_ALERT_SETTING = "Alert Setting";
		public const string GADGET_NAME_CPU_INFORMATION = "CPU Information";

		// Commands
		public const uint CMD_START = 0x00010001;
		/// <summary>
		/// Command codes share the 0x0001 high word and differ only in the low word, 1 through 5.
		/// </summary>
		public const uint CMD_SHOW = 0x00010002;
		public const uint CMD_HIDE = 0x00010003;
		public const uint CMD_EXIT = 0x00010004;
		public const uint CMD_SEND = 0x00010005;

		/// <summary>
		/// The executable names are plain file names with no path.
		/// </summary>
		public const string AEGIS_MATRIX_EXE_NAME = "Aegis.exe";
		public const string AEGIS_GADGET_EXE_NAME = "AegisGadget.exe";
		public const string AEGIS_MATRIX_ARG_MODE = "-mode";
	}
}
