/*
 * Plays a touch-feedback storyboard and, on a 30 ms repeating timer, sweeps an arc mask around a
 * circle in 36-degree steps until it closes. The timer callback runs off the UI thread and hands
 * each update to the dispatcher, where the shared angle is advanced and the ArcSegment end point
 * is set.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Aegis.Controls {
	/// <summary>
	/// TouchSpot.xaml 的互動邏輯
	/// </summary>
	public partial class TouchSpot : System.Windows.Controls.UserControl
    {
		/// <summary>
		/// The same 30 is used as the timer period in milliseconds and as the arc's radius and
		/// centre coordinate.
		/// </summary>
		private const double TIMER_INTERVAL = 30.0;
		private const double INCREASE_MASK_ANGLE = 36.0;
		private const double MAX_MASK_ANGLE = 360.0;

		// animation control member
		private System.Windows.Media.Animation.Storyboard m_storyboard;

		// imgae mask member
		private double m_maskAngle;
		private System.Timers.Timer m_maskAnimationTimer;


		public TouchSpot()
		{
			InitializeComponent();

			// 初始化成員變數並設定初始狀態
			this.m_storyboard = this.FindResource("TouchSpotAnimationSB") as System.Windows.Media.Animation.Storyboard;
			this.m_maskAngle = 0.0;
			this.m_maskAnimationTimer = new System.Timers.Timer();
			this.m_maskAnimationTimer.Interval = TIMER_INTERVAL;
			this.m_maskAnimationTimer.Enabled = false;
			this.m_maskAnimationTimer.AutoReset = true;
			this.m_maskAnimationTimer.Elapsed += this.MaskAnimationTimer_Elapsed;
			this.m_maskAnimationTimer.Stop();
		}

		public bool ShowAnimation()
		{
			try
			{
				//檢查必要元件是否健全
				if (null == this.m_storyboard)
				{
					this.m_storyboard = this.FindResource("TouchSpotAnimationSB") as System.Windows.Media.Animation.Storyboard;
				}
				if (null == this.m_storyboard)
				{
					return false;
				}

				//停止可能正在執行的舊動畫並執行動畫
				this.m_storyboard.Stop();
				this.m_storyboard.Begin();

				// start trigger to show the ImgMask
				this.m_maskAngle = INCREASE_MASK_ANGLE;
				this.m_maskAnimationTimer.Start();

				return true;
			}
			catch (System.Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		protected void MaskAnimationTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			Action UpdateMask = () =>
			{
				//角度變化360度後結束著色動畫
				this.m_maskAngle += INCREASE_MASK_ANGLE;
				double angle = this.m_maskAngle;
				{
					// At exactly 360 the angle is pulled back to 359 so the arc is drawn almost
					// closed instead of collapsing; the next tick, at 396, stops the timer. The
					// first tick draws 72 degrees, since the angle is raised before drawing.
					if (MAX_MASK_ANGLE == angle)
					{
						angle--;
					}
					if (angle >= MAX_MASK_ANGLE)
					{
						// reach the max angle, end up the ripped timer
						this.m_maskAnimationTimer.Stop();
					}
					else
					{
						double dRX = TIMER_INTERVAL * Math.Sin((angle * Math.PI) / 180);
						double dRY = -TIMER_INTERVAL * Math.Cos((angle * Math.PI) / 180);
						System.Windows.Point pointToArc = new System.Windows.Point(TIMER_INTERVAL + dRX, TIMER_INTERVAL + dRY);
						this.MaskArcSegment.Point = pointToArc;
						// Example: at 72 degrees the point is about (58.5, 20.7) and a small arc
						// is used; at 359 its X is about 29.5, left of the centre, so the
						// large-arc flag is set for sweeps past 180 degrees.
						this.MaskArcSegment.IsLargeArc = ((pointToArc.X < TIMER_INTERVAL) ? true : false);
					}
				}
			};
			try
			{
				this.Dispatcher.Invoke(UpdateMask);
			}
			catch (System.Exception)
			{
			}
		}
	}
}
