namespace AEGIS_Performance
{
    public static class mkSystem
    {
        /// <summary>
        /// The host's command codes for initialize, show and hide; REDRAW is the gadget's own.
        /// </summary>
        public enum EventID : uint
        {
            GADGET_INIT = 0x00010001,
            GADGET_SHOW = 0x00010002,
            GADGET_HIDE = 0x00010003,
            GADGET_REDRAW = 0x00010006,
        }
    }
}
