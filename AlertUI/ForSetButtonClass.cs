/*
 * Static state shared by every AltertSetButton and the history text controls: the drag state,
 * which button kind and group started the drag, and the tooltip text.
 */
namespace AlertUI
{
    /// <summary>
    /// 拿來判斷滑鼠左鍵是否按下，設定項目數值取反，以及那個section上，即時更新
    /// </summary>
    class ForSetButtonClass
    {
        public static bool MouseDownFlag = false;
        public static bool NormalFlag = true;
        public static bool CheckButtonFlag = false;
        public static bool GadgetButtonFlag = false;
        public static int WhichGroup = 0;
        public static string TextNameTip = "";
    }
}
