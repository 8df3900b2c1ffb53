using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Timers;

namespace AlertUI.Control
{
    /// <summary>
    /// ToolTipUC.xaml 的互動邏輯
    /// </summary>
    public partial class ToolTipUC : UserControl
    {
        private System.Timers.Timer aTimer;
        private System.Timers.Timer TimerGridVisable;

        /// <summary>
        /// 從外層畫面傳入文字，並帶入顯示座標     
        /// </summary>
        /// <param name="ShowText">引數使用輸入文字</param>
        public ToolTipUC(String ShowText)
        {
            InitializeComponent();

            ToolTipTextBlock.Text = ShowText;

            // TipX and TipY must be set before this control is built; they are read only once.
            this.ToolTipGrid.Margin = new Thickness(ForToolTipClass.TipX, ForToolTipClass.TipY,
                0, 0);

            //5秒後於3秒內逐漸淡出
            DoubleAnimation da = new DoubleAnimation();
            // The fade starts at 5 s and ends at 8 s, the same moment aTimer fires.
            da.From = 1;
            da.To = 0;
            da.BeginTime = TimeSpan.FromSeconds(5);
            da.Duration = new Duration(TimeSpan.FromSeconds(3));
            ToolTipGrid.BeginAnimation(OpacityProperty, da);

            //8秒自動關閉這個畫面
            aTimer = new System.Timers.Timer(8000);
            // The Elapsed handlers run on a thread-pool thread, so any UI or shared-flag access
            // goes through Dispatcher.Invoke.
            aTimer.Interval = 8000;
            //指定事件處理
            aTimer.Enabled = true;
            // AutoReset is left on, so the handler stops the timer itself after the first tick.
            aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            //啟 動事件
            aTimer.Start();

            //每10毫秒，檢查鼠標是否在螢幕位置上，如果沒有，才顯示gird
            TimerGridVisable = new System.Timers.Timer(1000);
            // This overrides the 1000 passed to the constructor. Every 10 ms, until the tooltip
            // closes, the timer checks ToolTipVisable; the grid stays Hidden until a MouseLeave
            // handler clears that flag.
            TimerGridVisable.Interval = 10;
            TimerGridVisable.Enabled = true;
            TimerGridVisable.Elapsed += new ElapsedEventHandler(TimedVisableEvent);
            TimerGridVisable.Start();
        }

        /*
         關閉ToolTipUC畫面
         */
        protected void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            Action action = delegate()
            {
                ForToolTipClass.FinishToolTip = true;
            };
            this.Dispatcher.Invoke(action);
            aTimer.Stop();
            // The poll ends with the tooltip too, also when the pointer never left.
            TimerGridVisable.Stop();
        }

        /*
         判斷滑鼠是否移到畫面上，有則不顯示，以免擋到功能視窗
         */
        protected void TimedVisableEvent(object sender, ElapsedEventArgs e)
        {
            Action action = delegate()
            {
                if (!ForToolTipClass.ToolTipVisable)
                {
                    // Setting the flag back and stopping the timer make this run once per tooltip.
                    ForToolTipClass.ToolTipVisable = true;
                    ForToolTipClass.FinishToolTip = true;
                    ToolTipGrid.Visibility = Visibility.Visible;
                    TimerGridVisable.Stop();
                }
            };
            this.Dispatcher.Invoke(action);
        }

        private void ToolTipGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // While the pointer is over the grid it stays visible even before the poll has shown
            // it.
            ToolTipGrid.Visibility = Visibility.Visible;
        }
    }
}
