/*
 * Copies the Msg, WParam and LParam values out of any object that exposes those three properties,
 * using reflection. TranslateToMessage wraps this copy and returns null when it fails, so callers
 * get either a filled instance or nothing.
 */
using System;

namespace TurboGearUI {
	/// <summary>
	/// Holds the Msg, WParam and LParam data
	/// </summary>
	public class Message {
	    private int _uMsg;
		private IntPtr _wParam;
		private IntPtr _lParam;
		public Message() {
            Msg = 0;
            WParam = IntPtr.Zero;
            LParam = IntPtr.Zero;
		}

		/// <summary>
		/// Any failure, including a null argument, ends in null rather than an exception.
		/// </summary>
		public static Message TranslateToMessage(object obj) {
		    try {
		        var message = new Message();
                if (message.RetrieveValue(obj) == false)
					return null;

		        return message;
            }
		    catch (Exception) {
		        return null;
		    }
		}

		/// <summary>
		/// Each property must exist and box exactly an int or an IntPtr. A missing property or
		/// another type throws and is caught, returning false, but fields already assigned keep
		/// their new values.
		/// </summary>
		public bool RetrieveValue(object obj)
		{
		    try {
                var type = obj.GetType();

                Msg = (int) type.GetProperty("Msg").GetValue(obj);
                WParam = (IntPtr) type.GetProperty("WParam").GetValue(obj);
                LParam = (IntPtr) type.GetProperty("LParam").GetValue(obj);
            }
		    catch (Exception) {
		        return false;
            }
		    return true;
		}

		#region Parameters
		public Int32 Msg {
			get { return _uMsg; }
			set { _uMsg = value; }
		}

		public IntPtr WParam {
			get { return _wParam; }
			set { _wParam = value; }
		}

		public IntPtr LParam {
			get { return _lParam; }
			set { _lParam = value; }
		}
		#endregion
	}
}
