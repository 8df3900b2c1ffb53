/*
 * Command IDs that the host passes to UserControl1.Command to start, show, hide and exit the
 * gadget, plus window message numbers counted up from the Win32 WM_USER base (0x400).
 */
using System;

namespace PCinfoUI
{
    internal static class Constants
    {
        public const UInt32 CMD_START_GADGET = 0x00010001;
        public const UInt32 CMD_SHOW_GADGET = 0x00010002;
        public const UInt32 CMD_HIDE_GADGET = 0x00010003;
        public const UInt32 CMD_EXIT_GADGET = 0x00010004;

        public const UInt32 WM_USER = 0x00000400;
        public const UInt32 WM_CLOSE_APPS = WM_USER + 296;
        public const UInt32 WM_SEND_MSG = WM_USER + 297;
        public const UInt32 WM_OPEN_GADGET = WM_USER + 305;
    }
}//end of namespace
