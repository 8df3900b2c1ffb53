/*
 * Holds a window message's Msg, WParam and LParam. It copies them by reflection from any object
 * that exposes public properties with those names, so the source type need not be known at compile
 * time.
 */
using System;

namespace AlertUI
{
    public class Message
    {
        public Message()
        {
            Msg = 0;
            WParam = IntPtr.Zero;
            LParam = IntPtr.Zero;
        }

        public static AlertUI.Message TranslateToMessage(object obj)
        {
            try
            {
                AlertUI.Message msg = new AlertUI.Message();
                // Any failure, including a null argument or a missing property, yields null
                // instead of a partly filled message.
                if (!msg.RetrieveValue(obj))
                {
                    return null;
                }
                return msg;
            }
            catch (Exception ex)
            {

            }
            return null;
        }

        public bool RetrieveValue(object obj)
        {
            try
            {
                Type objType = obj.GetType();
                // Each cast unboxes, so the properties must return exactly int and IntPtr. A
                // missing property makes GetProperty return null and the call throw; the catch
                // turns that into false, though fields assigned before the failure stay set.
                Msg = (int)objType.GetProperty("Msg").GetValue(obj);
                WParam = (IntPtr)objType.GetProperty("WParam").GetValue(obj);
                LParam = (IntPtr)objType.GetProperty("LParam").GetValue(obj);
                return true;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        private int _Msg;
        public int Msg
        {
            get
            {
                return this._Msg;
            }
            set
            {
                this._Msg = value;
            }
        }

        private IntPtr _WParam;
        public IntPtr WParam
        {
            get
            {
                return this._WParam;
            }
            set
            {
                this._WParam = value;
            }
        }

        private IntPtr _LParam;
        public IntPtr LParam
        {
            get
            {
                return this._LParam;
            }
            set
            {
                this._LParam = value;
            }
        }
    }

}
