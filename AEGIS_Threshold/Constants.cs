/*
 * Holds shared command codes for starting, showing, hiding and exiting the gadget, plus a message
 * name string.
 */
namespace AEGIS_Threshold
{
    static class Constants
    {
        // 啟動與結束 Gadget 的 Event
        public const uint CMD_START_GADGET = 0x00010001;
        public const uint CMD_SHOW_GADGET = 0x00010002;
        public const uint CMD_HIDE_GADGET = 0x00010003;
        public const uint CMD_EXIT_GADGET = 0x00010004;

        public const string MSTR_SEND_MSG = "BRIVERIA AEGIS Message - Send Msg";
    }
}
