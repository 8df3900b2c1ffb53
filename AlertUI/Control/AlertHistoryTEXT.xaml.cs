/*
 * Shows one history line of text. When HightLight is set, the text colour starts at RGB 168,41,45
 * and later fades to 24,157,209. Texts longer than 56 characters pass themselves to the shared
 * tooltip state and raise TooltipEvnet on mouse move, then release the tooltip on leave.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AlertUI.Control
{
    /// <summary>
    /// Alert & Temperature Boost 歷史紀錄文字 設定
    /// </summary>
    public partial class AlertHistoryTEXT : UserControl
    {
        public event EventHandler TooltipEvnet;

        protected virtual void ShowSettingTooltip()
        {
            if (TooltipEvnet != null)  // 有事件就觸發，沒有就略過 (null事件是空事件的意思)
            {
                TooltipEvnet(this, EventArgs.Empty); // 把訊息傳出去，並把參數回傳
            }
        }

        /// <summary>
        /// 傳入文字字串及變色判斷，超過56字元時帶入字串給ToolTip判斷中繼站
        /// </summary>
        /// <param name="myHistoryText">傳入文字</param>
        /// <param name="HightLight">變色判斷</param>
        public AlertHistoryTEXT(string myHistoryText, bool HightLight)
        {
            InitializeComponent();
            BrushConverter foreground = new BrushConverter();
            ColorAnimation ca;
            SolidColorBrush sb = new SolidColorBrush(Color.FromRgb(168, 41, 45));//顯示的文字顏色
            HistoryTEXT.Text = myHistoryText;

            if (HightLight)
            {
                HistoryTEXT.Foreground = (Brush)foreground.ConvertFrom("#FFA8292D");
                HistoryTEXT.Foreground = sb;
                ca = new ColorAnimation();
                ca.To = Color.FromRgb(24, 157, 209);
                // The animation waits ten minutes after it starts and then shifts the brush colour
                // over five seconds, so a highlighted entry keeps its first colour for those ten
                // minutes.
                ca.BeginTime = TimeSpan.FromMinutes(10);
                ca.Duration = new Duration(TimeSpan.FromSeconds(5));
                sb.BeginAnimation(SolidColorBrush.ColorProperty, ca);
            }
        }

        private void HistoryTEXT_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only texts of 57 characters or more raise the tooltip. TextNameTip is filled before
            // the event fires, so handlers can read the full text from it.
            if (HistoryTEXT.Text.Length > 56)
            {
                ForSetButtonClass.TextNameTip = HistoryTEXT.Text;

                ShowSettingTooltip();
            }
        }

        private void HistoryTEXT_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clearing ToolTipVisable lets an open ToolTipUC's polling timer make its grid
            // visible, so the tooltip appears once the pointer has left the text rather than over
            // it.
            if (HistoryTEXT.Text.Length > 56)
            {
                ForToolTipClass.MouseLeave = true;
                ForToolTipClass.ToolTipVisable = false;
            }
        }
    }
}
