/*
 * Tracks a horizontal touch swipe and shows a mask grid whose width follows the finger. A swipe
 * reaching half the grid's MaxWidth starts a storyboard and, 200 ms later, asks the root window to
 * switch mode. The host must feed touch down, move and up points to the three handlers. A one-shot
 * timer doubles as the busy flag: while it runs, down and up events leave the control untouched so
 * the running animation is not reset.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Aegis.Controls {
	/// <summary>
	/// TouchSlide.xaml 的互動邏輯
	/// </summary>
	public partial class TouchSlide : System.Windows.Controls.UserControl
	{
		public const double TOUCH_SLIDE_TOLERABLE_Y = 50.0;
		public const double TOUCH_SLIDE_THRESHOLD_X = 50.0;
		public const double TOUCH_SLIDE_ANIMATION_RATIO = 200.0;

		private System.Windows.Point m_touchDownPoint;
		/// <summary>
		/// True from a touch down until the finger strays too far vertically or lifts; move events
		/// are acted on only while it is set.
		/// </summary>
		private bool m_isTolerable;
		private System.Windows.Media.Animation.Storyboard m_touchSlideSB;
		/// <summary>
		/// With AutoReset false the timer disables itself when it fires, so Enabled is true only
		/// while the slide-out animation is running.
		/// </summary>
		private System.Timers.Timer m_controlTimer;
		
		public TouchSlide()
		{
			this.InitializeComponent();

			//初始化成員變數並設定初始狀態
			this.m_touchDownPoint = new System.Windows.Point(0.0, 0.0);
			this.m_isTolerable = false;
			this.m_touchSlideSB = this.FindResource("TouchSlideAnimationSB") as System.Windows.Media.Animation.Storyboard;

			this.m_controlTimer = new System.Timers.Timer();
			this.m_controlTimer.Interval = double.MaxValue;
			this.m_controlTimer.AutoReset = false;
			this.m_controlTimer.Enabled = false;
			this.m_controlTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ControlTimer_Elapsed);
			this.m_controlTimer.Stop();
		}

        /// <summary>
        /// 檢查slide是否可以被觸發，主要會檢查是否目前沒有在進行動畫
        /// </summary>
		public bool TouchDownHandler(System.Windows.Point touchDownPoint)
		{
			try
			{
				//檢查slide是否可以被觸發
				if (true == this.m_controlTimer.Enabled)
				{
					//目前正在進行slide動畫
					//不做任何動作
				}
				else
				{
					// 清除上次殘餘的slide物件與狀態
					this.m_touchSlideSB.Stop();
					this.TouchSlideMaskGrid.Width = 0.0;
					// Starting hidden is what lets TouchMoveHandler treat the gesture as not yet
					// triggered.
					this.Visibility = System.Windows.Visibility.Hidden;

					//記錄按下的位置並允許滑動判斷
					this.m_touchDownPoint = touchDownPoint;
					this.m_isTolerable = true;
				}

				return true;
			}
			catch (System.Exception)
			{
				//不處理錯誤
			}

			return false;
		}

        /// <summary>
        /// 判斷是否開始進行滑出或是滑入動作
        /// </summary>
		public bool TouchMoveHandler(System.Windows.Point touchMovePoint)
		{
			try
			{
				//確認目前是否有進行slide滑出或是滑入的動作
				if (true == this.m_isTolerable && false == this.m_controlTimer.Enabled)
				{
					//計算按下到目前的距離
					double offsetX = touchMovePoint.X - this.m_touchDownPoint.X;
					// Example: down at (100, 200) and move to (170, 210) give offsetX 70 and
					// offsetY 10; the drift is within 50 and 70 passes the 50 threshold, so the
					// control becomes visible with a 70-wide mask. Leftward moves give a negative
					// offsetX and never trigger.
					double offsetY = touchMovePoint.Y - this.m_touchDownPoint.Y;

					//確認目前slide是否已經啟動, 來決定slide動作的實際行為
					if (System.Windows.Visibility.Visible != this.Visibility)
					{
						// 確認是否超過最大的容許同一直線的偏離值
						if (System.Math.Abs(offsetY) > TOUCH_SLIDE_TOLERABLE_Y)
						{
							// 移除觸控屬性, 直到觸控釋放為止都不需要執行偏離值判斷
							this.m_isTolerable = false;
						}
						// 確認是否達到最小滑出觸發距離
						else if (offsetX > TOUCH_SLIDE_THRESHOLD_X)
						{
							// 觸發slide滑出顯示, 顯示slide物件
							this.Visibility = System.Windows.Visibility.Visible;
							
							// Once visible, vertical drift is no longer checked; the mask follows
							// offsetX until it reaches half of the grid's MaxWidth.
							this.TouchSlideMaskGrid.Width = offsetX;
						}
					}
					else
					{
						// 確認是否超過最大滑出觸發距離
						if (offsetX >= (this.TouchSlideMaskGrid.MaxWidth / 2.0))
						{
							//確認動畫是否合用
							if (null == this.m_touchSlideSB)
							{
								// The storyboard is looked up again in case the constructor's
								// lookup found none; without it the move is reported as failed.
								this.m_touchSlideSB = this.FindResource("TouchSlideAnimationSB") as System.Windows.Media.Animation.Storyboard;
								if (null == this.m_touchSlideSB)
								{
									return false;
								}
							}

							//持續slide滑出動畫
							System.Windows.Media.Animation.DoubleAnimation doubleAnimation = this.m_touchSlideSB.Children[0] as System.Windows.Media.Animation.DoubleAnimation;
							// The storyboard's first child must be a DoubleAnimation, otherwise
							// the slide-out is not started.
							if (null == doubleAnimation)
							{
								return false;
							}

							//執行動畫
							this.m_touchSlideSB.Begin();

							//給與計時器slide滑出動畫的時間長度, 結束後切換模式
							this.m_controlTimer.Interval = TOUCH_SLIDE_ANIMATION_RATIO;
							// Starting the timer both marks the control busy and schedules
							// ControlTimer_Elapsed 200 ms later; visibility and width are not
							// reset here, so the mask stays shown until a later down or up event.
							this.m_controlTimer.Start();
						}
						else
						{
							//判斷最佳化後的滑出距離是否合理
							this.TouchSlideMaskGrid.Width = (offsetX >= 0.0) ? offsetX : 0.0;
						}
					}
				}

				return true;
			}
			catch (System.Exception)
			{
				//不處理錯誤
			}

			return false;
		}

        /// <summary>
        /// 判斷是否已經可以進行退離和收回控制物件
        /// </summary>
		public bool TouchUpHandler(System.Windows.Point touchUpPoint)
		{
			try
			{
				//檢查是否可以進行退離和收回控制物件
				if (true == this.m_controlTimer.Enabled)
				{
					//目前正在進行slide動畫
					//不做任何動作
				}
				else
				{
					// 清除上次殘餘的slide物件與狀態
					this.m_touchSlideSB.Stop();
					this.TouchSlideMaskGrid.Width = 0.0;
					// Unless the animation is running, lifting the finger collapses the slide, so
					// a swipe that stops short of half of MaxWidth is discarded.
					this.Visibility = System.Windows.Visibility.Hidden;

					// clear the touch TouchDownPoint attribute and isOffsetToleration
					this.m_touchDownPoint = new System.Windows.Point(0.0, 0.0);
					this.m_isTolerable = false;
				}

				return true;
			}
			catch (System.Exception)
			{
				//不處理錯誤
			}

			return false;
		}


        /// <summary>
        /// 計時器callback，要求主視窗切換模式
        /// </summary>
		protected void ControlTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				System.Action RequestModeSwitch = () =>
				{
					// The timer fires on a worker thread, so the window call is marshalled onto
					// this control's dispatcher, and Invoke waits until it completes.
					CommonTools.RootWindow.SwitchMode(true);
				};
				this.Dispatcher.Invoke(RequestModeSwitch);
			}
			catch (System.Exception)
			{
				//不處理錯誤
			}
		}
	}
}
