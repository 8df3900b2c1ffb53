/*
 * Shared helpers for the gadget and the programs it talks to: a reflection-based copy of a window
 * message, constant message names, command codes and executable names, and thin wrappers over
 * User32 messaging. Message.TranslateToMessage reads Msg, WParam and LParam from any object that
 * exposes them, so callers need not reference that object's type. CommonFunction turns the
 * constant strings into registered message ids and sends or posts messages to every top-level
 * window through the broadcast handle. Each wrapper reports failure as false or 0 instead of
 * throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Aegis.CommonFolder
{
    public class Message
    {
        int m_Msg;
        IntPtr m_WParam;
        IntPtr m_LParam;

        public Message()
        {
            Msg = 0;
            WParam = IntPtr.Zero;
            LParam = IntPtr.Zero;
        }

        /// <summary>
        /// Returns null rather than a half-filled Message when any of the three properties cannot
        /// be read, so a non-null result always carries all three values.
        /// </summary>
        public static Message TranslateToMessage(Object obj)
        {
            try
            {
                Message message = new Message();

                if (false == message.RetrieveValue(obj))
                {
                    return null;
                }

                return message;
            }
            catch (System.Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Reads the properties by name through reflection, so any object with public Msg (int),
        /// WParam and LParam (IntPtr) properties works. A missing property makes GetProperty return
        /// null and the call throw, and a different type fails the cast; both end in false. Fields
        /// set before the failure keep their new values.
        /// </summary>
        public bool RetrieveValue(Object obj)
        {
            try
            {
                System.Type type = obj.GetType();

                Msg = (int)type.GetProperty("Msg").GetValue(obj);
                WParam = (IntPtr)type.GetProperty("WParam").GetValue(obj);
                LParam = (IntPtr)type.GetProperty("LParam").GetValue(obj);

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        public int Msg
        {
            get { return m_Msg; }
            set { m_Msg = value; }
        }
        public IntPtr WParam
        {
            get { return m_WParam; }
            set { m_WParam = value; }
        }
        public IntPtr LParam
        {
            get { return m_LParam; }
            set { m_LParam = value; }
        }
    }

    class Constants
    {
        /// <summary>
        /// The broadcast window handle: a message sent to it goes to every top-level window.
        /// </summary>
        public const UInt32 HWND_BROADCAST = 0xFFFF;
        public const UInt32 WM_CLOSE = 0x0010;
        public const UInt32 WM_USER = 0x0400;

        /// <summary>
        /// Names for RegisterWindowMessage. Every process that registers the same string gets the
        /// same message id, which lets separate programs agree on these messages.
        /// </summary>
        public const string MSTR_CLOSE_APPS = "BRIVERIA AEGIS Message - Close Apps";
        public const string MSTR_SEND_MSG = "BRIVERIA AEGIS Message - Send Msg";

        public const string MSTR_BRIVERIA_BROADCAST_MESSAGE = "WM_BRIVERIA_BROADCAST_MESSAGE";

        public const string GADGET_NAME_TURBO_GEAR = "Turbo Gear";
        public const string GADGET_NAME_THRESHOLD_SETTING = "Threshold Setting";
        public const string GADGET_NAME_PERFORMANCE = "Performance";
        public const string GADGET_NAME_ALERT_SETTING = "Alert Setting";
        public const string GADGET_NAME_CPU_INFORMATION = "CPU Information";

        public const UInt32 CMD_START = 0x10001;
        public const UInt32 CMD_SHOW = 0x10002;
        public const UInt32 CMD_HIDE = 0x10003;
        public const UInt32 CMD_EXIT = 0x10004;
        public const UInt32 CMD_SEND = 0x10005;
        
        public const string AEGIS_MATRIX_EXE_NAME = "Aegis.exe";
        public const string AEGIS_GADGET_EXE_NAME = "AegisGadget.exe";
        
        public const string AEGIS_MATRIX_ARG_MODE = "-mode";
    }

    class CommonFunction
    {
        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern uint RegisterWindowMessage(string lpMsgString);

        /// <summary>
        /// SendMessage to the broadcast handle waits until every top-level window has handled the
        /// message. The native result is discarded, so true only means the call returned without
        /// throwing.
        /// </summary>
        public static bool SendBroadcastMessage(UInt32 msg, UIntPtr wParam, IntPtr lParam)
        {
            try
            {
                SendMessage((IntPtr)Constants.HWND_BROADCAST, msg, wParam, lParam);

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("[BRIVERIA Aegis.CommonFolder] CommonFunction.SendBroadcastMessage() : Exception : " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same as SendBroadcastMessage, except that PostMessage queues the message and returns
        /// without waiting for the receivers.
        /// </summary>
        public static bool PostBroadcastMessage(UInt32 msg, UIntPtr wParam, IntPtr lParam)
        {
            try
            {
                PostMessage((IntPtr)Constants.HWND_BROADCAST, msg, wParam, lParam);

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("[BRIVERIA Aegis.CommonFolder] CommonFunction.PostBroadcastMessage() : Exception : " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// RegisterWindowMessage returns 0 on failure, and this wrapper also returns 0 when the
        /// call throws, so callers have one failure value to check.
        /// </summary>
        public static UInt32 GetRegisterWindowMessage(string msgString)
        {
            try
            {
                return RegisterWindowMessage(msgString);
            }
            catch (System.Exception ex)
            {
            }
            return 0;
        }

        /// <summary>
        /// GetCloseAppsWM and GetSendMsgWM are GetRegisterWindowMessage fixed to the two message
        /// names above.
        /// </summary>
        public static UInt32 GetCloseAppsWM()
        {
            try
            {
                return RegisterWindowMessage(Constants.MSTR_CLOSE_APPS);
            }
            catch (System.Exception ex)
            {
            }
            return 0;
        }

        public static UInt32 GetSendMsgWM()
        {
            try
            {
                return RegisterWindowMessage(Constants.MSTR_SEND_MSG);
            }
            catch (System.Exception ex)
            {
            }
            return 0;
        }
    }
}
