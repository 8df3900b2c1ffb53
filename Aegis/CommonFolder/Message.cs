/*
 * A plain holder for a window message's Msg, WParam and LParam. It can be filled by reflection
 * from any object exposing properties with those names.
 */
using System;
using System.Reflection;
using IntPtr = System.IntPtr;

namespace Aegis.CommonFolder
{
	public class Message
	{
		public Message()
		{
			this.Msg = 0;
			this.WParam = IntPtr.Zero;
			this.LParam = IntPtr.Zero;
		}

		/// <summary>
		/// Returns null rather than a half-filled Message when RetrieveValue fails.
		/// </summary>
		public static Message TranslateToMessage(object obj)
		{
			try
			{
				Message m = new Message();

				if (false == m.RetrieveValue(obj))
				{
					return null;
				}

				return m;
			}
			catch (Exception)
			{
			}

			return null;
		}

		public bool RetrieveValue(object obj)
		{
			try
			{
				Type type = obj.GetType();

				// Each cast needs the exact property type, int or IntPtr. A missing property, a
				// null obj or a type mismatch throws, and the method returns false.
				this.Msg = (int)type.GetProperty("Msg").GetValue(obj);
				this.WParam = (IntPtr)type.GetProperty("WParam").GetValue(obj);
				this.LParam = (IntPtr)type.GetProperty("LParam").GetValue(obj);

				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		public int Msg
		{
			get { return this.msg_; }
			set { this.msg_ = value; }
		}
		public IntPtr WParam
		{
			get { return this.wParam_; }
			set { this.wParam_ = value; }
		}
		public IntPtr LParam
		{
			get { return this.lParam_; }
			set { this.lParam_ = value; }
		}

		private int msg_;
		private IntPtr wParam_;
		private IntPtr lParam_;
	}
}
