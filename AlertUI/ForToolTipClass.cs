/*
 * Static flags and position shared between the controls that raise tooltips and ToolTipUC, which
 * uses TipX and TipY as its margin.
 */
namespace AlertUI
{
    /// <summary>
    /// 拿來限制指定section移動時不要被錯誤訊息及時出現影響
    /// </summary>
    class ForToolTipClass
    {
        public static bool FinishToolTip = true;
        public static bool MouseLeave = true;
        public static double TipX=0;
        public static double TipY=0;
        public static bool ToolTipVisable = true;
    }
}
