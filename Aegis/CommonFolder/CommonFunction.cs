/*
 * Thin wrappers over user32 that broadcast window messages to every top-level window and look up
 * the session-wide message IDs for the custom message strings in Constants. Every wrapper catches
 * exceptions, reports false or 0 instead, and logs only for the two broadcasts.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using IntPtr = System.IntPtr;
using UIntPtr = System.UIntPtr;

namespace Aegis.CommonFolder
{
	class CommonFunction
	{
		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll")]
		static extern uint RegisterWindowMessage(String lpMsgString);

		public static bool SendBroadcastMessage(uint msg, UIntPtr wParam, IntPtr lParam)
		{
			try
			{
				// The SendMessage result is discarded, so true only means the call did not throw.
				// A broadcast SendMessage waits for each receiving window to handle it.
				SendMessage(new IntPtr(Constants.HWND_BROADCAST), msg, wParam, lParam);
				return true;
			}
			catch (Exception e)
			{
				Debug.WriteLine("[BRIVERIA Aegis.CommonFolder] CommonFunction.SendBroadcastMessage() : Exception : " + e.ToString());
			}

			return false;
		}

		public static bool PostBroadcastMessage(uint msg, UIntPtr wParam, IntPtr lParam)
		{
			try
			{
				// PostMessage queues the message and returns without waiting for any receiver.
				PostMessage(new IntPtr(Constants.HWND_BROADCAST), msg, wParam, lParam);
				return true;
			}
			catch (Exception e)
			{
				Debug.WriteLine("[BRIVERIA Aegis.CommonFolder] CommonFunction.PostBroadcastMessage() : Exception : " + e.ToString());
			}

			return false;
		}

		/// <summary>
		/// RegisterWindowMessage returns the same ID for the same string in every process of the
		/// session, and 0 when registration fails.
		/// </summary>
		public static uint GetRegisterWindowMessage(String msgString)
		{
			try
			{
				return RegisterWindowMessage(msgString);
			}
			catch (Exception)
			{
			}

			return 0;
		}

		public static uint GetCloseAppsWM()
		{
			try
			{
				return RegisterWindowMessage(Constants.MSTR_CLOSE_APPS);
			}
			catch (Exception)
			{
			}

			return 0;
		}

		public static uint GetSendMsgWM()
		{
			try
			{
				return RegisterWindowMessage(Constants.MSTR_SEND_MSG);
			}
			catch (Exception)
			{
			}

			return 0;
		}
	}
}
