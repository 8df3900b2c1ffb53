/*
 * Builds a circular main view of gadget buttons and runs its decorative animations. The
 * constructor configures several System.Timers timers and then starts looping storyboards once the
 * XAML elements exist. LoadGadgetButtons creates up to five gadget buttons spaced evenly around
 * the circle. It then either plays a timed reveal, in which two mask timers sweep arcs open and a
 * later one-shot timer selects the remembered gadgets, or selects them at once. Timer callbacks
 * arrive off the UI thread, so every Elapsed handler marshals through the Dispatcher. Mouse and
 * touch input on a container button is hit-tested and forwarded to the gadget buttons.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Aegis.Controls
{
  /// <summary>
  /// It shows mainbuttons and gadgets.
  /// </summary>
  public partial class MainButton : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// A const double value indicates the biggest angle that shows rotation of 334 and 335. The unit is degree.
    /// </summary>
    const double BIGGEST_CIRCLE_ROTATE_ANGLE = 15;

    /// <summary>
    /// A const double value indicates the interval of m_rotateBiggestCircleTimer. The unit is ms.
    /// </summary>
    const double BIGGEST_CIRCLE_TIMER_INTERVAL = 10000;

    /// <summary>
    /// A const double value indicates the interval of m_breathAnimationDelayTimer. The unit is ms.
    /// </summary>
    const double ANIMATION_DELAY_TIMER_INTERVAL = 1000;

    /// <summary>
    /// A const double value indicates the interval of m_biggestCircleMaskAnimationTimer and
    /// m_MiddleCircleMaskAnimationTimer. The unit is ms.
    /// </summary>
    const double MASK_TIMER_INTERVAL = 20;

    /// <summary>
    /// A const double value indicates the increased mask angle with each interval. The unit is degree.
    /// </summary>
    const double INCREASE_MASK_ANGLE = 10;

    /// <summary>
    /// A const double value indicates the max angle the mask should be.. The unit is degree.
    /// </summary>
    const double MAX_MASK_ANGLE = 360;

    /// <summary>
    /// A const double value indicates the interval of m_showAnimationTimer. The unit is ms.
    /// </summary>
    const double SHOW_GADGET_TIMER_INTERVAL = 1800;

    /// <summary>
    /// A Point value indicates where has been clicked.
    /// </summary>
    private Point m_clickPoint;

    /// <summary>
    /// It contains all gadget button's instance.
    /// </summary>
    private GadgetButton[] m_gadgetButtons;

    /// <summary>
    /// It's the animation which rotates the biggest circle.
    /// </summary>
    private Storyboard m_rotateBiggestCircleAnimation;

    /// <summary>
    /// It's the timer which starts m_rotateBiggestCircleAnimation animation.
    /// </summary>
    private System.Timers.Timer m_rotateBiggestCircleTimer;

    /// <summary>
    /// It's the timer which starts breath animation of a delay.
    /// </summary>
    private System.Timers.Timer m_breathAnimationDelayTimer;

    /// <summary>
    /// It's the animation which rotates the radar.
    /// </summary>
    private Storyboard m_rotateRadarAnimation;

    /// <summary>
    /// It's the angle of biggest circle's mask. The unit is degree.
    /// </summary>
    private double m_biggestCircleMaskAngle;

    /// <summary>
    /// It's the angle of middle circle's mask. The unit is degree.
    /// </summary>
    private double m_middleCircleMaskAngle;

    /// <summary>
    /// It's the timer which control the animation of biggest circle's mask.
    /// </summary>
    private System.Timers.Timer m_biggestCircleMaskAnimationTimer;

    /// <summary>
    /// It's the timer which control the animation of middle circle's mask.
    /// </summary>
    private System.Timers.Timer m_MiddleCircleMaskAnimationTimer;

    /// <summary>
    /// It's the timer which control the animation of gadgets.
    /// </summary>
    private System.Timers.Timer m_showGadgetAnimationTimer;

    /// <summary>
    /// Constructor.
    /// </summary>
    public MainButton()
    {
      // None of the timers is started here. StartAnimation starts the rotate and breath timers
      // only after InitializeComponent has created the resources and named elements they use.
      m_clickPoint = new Point( 0.0, 0.0 );
      m_gadgetButtons = null;
      m_rotateBiggestCircleAnimation = null;
      m_rotateBiggestCircleTimer = new System.Timers.Timer();
      m_rotateBiggestCircleTimer.Interval = BIGGEST_CIRCLE_TIMER_INTERVAL;
      m_rotateBiggestCircleTimer.Enabled = false;
      // A one-shot timer: RotateBiggestCircleTimer_Elapsed restarts it after each tick, so the
      // next rotation begins 10 s after the previous one was started.
      m_rotateBiggestCircleTimer.AutoReset = false;
      m_rotateBiggestCircleTimer.Elapsed += RotateBiggestCircleTimer_Elapsed;
      m_rotateBiggestCircleTimer.Stop();
      m_breathAnimationDelayTimer = new System.Timers.Timer();
      m_breathAnimationDelayTimer.Interval = ANIMATION_DELAY_TIMER_INTERVAL;
      m_breathAnimationDelayTimer.Enabled = false;
      m_breathAnimationDelayTimer.AutoReset = false;
      m_breathAnimationDelayTimer.Elapsed += BreathAnimationDelayTimer_Elapsed;
      m_breathAnimationDelayTimer.Stop();
      m_rotateRadarAnimation = null;
      // Negative start angles act as delays, because the mask handlers return early while the
      // angle is not above zero. At 10° per 20 ms tick, the biggest circle first shows on tick 31
      // (about 620 ms) and the middle one on tick 37 (about 740 ms).
      m_biggestCircleMaskAngle = -300.0;
      m_middleCircleMaskAngle = -360.0;
      m_biggestCircleMaskAnimationTimer = new System.Timers.Timer();
      m_biggestCircleMaskAnimationTimer.Interval = MASK_TIMER_INTERVAL;
      m_biggestCircleMaskAnimationTimer.Enabled = false;
      // The mask timers repeat until their own handler stops them once the angle passes 360°.
      m_biggestCircleMaskAnimationTimer.AutoReset = true;
      m_biggestCircleMaskAnimationTimer.Elapsed += BiggestCircleMaskAnimationTimer_Elapsed;
      m_biggestCircleMaskAnimationTimer.Stop();
      m_MiddleCircleMaskAnimationTimer = new System.Timers.Timer();
      m_MiddleCircleMaskAnimationTimer.Interval = MASK_TIMER_INTERVAL;
      m_MiddleCircleMaskAnimationTimer.Enabled = false;
      m_MiddleCircleMaskAnimationTimer.AutoReset = true;
      m_MiddleCircleMaskAnimationTimer.Elapsed += MiddleCircleMaskAnimationTimer_Elapsed;
      m_MiddleCircleMaskAnimationTimer.Stop();
      m_showGadgetAnimationTimer = new System.Timers.Timer();
      m_showGadgetAnimationTimer.Interval = SHOW_GADGET_TIMER_INTERVAL;
      m_showGadgetAnimationTimer.Enabled = false;
      // One-shot: the 1800 ms delay falls after both mask sweeps end, at about 1340 ms and 1460
      // ms.
      m_showGadgetAnimationTimer.AutoReset = false;
      m_showGadgetAnimationTimer.Elapsed += ShowGadgetAnimationTimer_Elapsed;
      m_showGadgetAnimationTimer.Stop();

      // Must run before AfterInitializeComponent, since StartAnimation looks up XAML resources and
      // the handlers touch named elements.
      InitializeComponent();

      AfterInitializeComponent();
    }

    /// <summary>
    /// Call StartAnimation() in this function after we get/initialize all windows or controls immediately.
    /// </summary>
    /// <returns>
    /// Indicate whether the content of this function has been executed successfully.
    /// </returns>
    protected bool AfterInitializeComponent()
    {
      bool Result;
      try
      {
        StartAnimation();

        Result = true;
      }
      catch ( System.Exception )
      {
        Result = false;
      }

      return Result;
    }

    /// <summary>
    /// Load the content of all gadget buttons.
    /// </summary>
    /// <returns>
    /// Indicate whether the content of this function has been executed successfully.
    /// </returns>
    public bool LoadGadgetButtons()
    {
      bool Result;
      try
      {
        // Five slots with a 72° step (360 / 5) give angles 0, 72, 144, 216 and 288 when all five
        // are shown.
        GadgetButton[] GadgetButtons = new GadgetButton[5];
        double GadgetRotateAngle = 0.0;
        double GadgetRotateAngleDelta = 72.0;
        // The field refers to this same array, so the slots filled below are what
        // ShowGadgetAnimationTimer_Elapsed later reads by index.
        m_gadgetButtons = GadgetButtons;
        // Clearing first means a repeated call replaces the buttons rather than stacking a second
        // set in the grid.
        GadgetButtonContainerGrid.Children.Clear();

        // Loads TurboGear gadget button
        MainDllControl TurboGear = CommonTools.GetMainDllControlByName( "Turbo Gear" );
        GadgetButtons[0] = new GadgetButton();
        GadgetButtons[0].SetMainDllControl( TurboGear );
        if ( false == CommonTools.IsTurboGearSupported() )
        {
          // Without support, slot 0 still holds a button but is not added to the grid. The other
          // four are respaced at a 90° step, giving 45, 135, 225 and 315.
          GadgetRotateAngle = 45;
          GadgetRotateAngleDelta = 90;
          TurboGear.Show( false );
          TurboGear.Hide();
        }
        else
        {
          GadgetButtons[0].SetRotateAngle( GadgetRotateAngle );
          GadgetRotateAngle += GadgetRotateAngleDelta;
          GadgetButtonContainerGrid.Children.Add( GadgetButtons[0] );
        }

        // Loads ThresholdSetting gadget button
        MainDllControl ThresholdSetting = CommonTools.GetMainDllControlByName( "Threshold Setting" );
        GadgetButtons[1] = new GadgetButton();
        GadgetButtons[1].SetMainDllControl( ThresholdSetting );
        GadgetButtons[1].SetRotateAngle( GadgetRotateAngle );
        GadgetRotateAngle += GadgetRotateAngleDelta;
        GadgetButtonContainerGrid.Children.Add( GadgetButtons[1] );

        // Loads Performance gadget button
        MainDllControl Performance = CommonTools.GetMainDllControlByName( "Performance" );
        GadgetButtons[2] = new GadgetButton();
        GadgetButtons[2].SetMainDllControl( Performance );
        GadgetButtons[2].SetRotateAngle( GadgetRotateAngle );
        GadgetRotateAngle += GadgetRotateAngleDelta;
        GadgetButtonContainerGrid.Children.Add( GadgetButtons[2] );

        // Loads AlertSetting gadget button
        MainDllControl AlertSetting = CommonTools.GetMainDllControlByName( "Alert Setting" );
        GadgetButtons[3] = new GadgetButton();
        GadgetButtons[3].SetMainDllControl( AlertSetting );
        GadgetButtons[3].SetRotateAngle( GadgetRotateAngle );
        GadgetRotateAngle += GadgetRotateAngleDelta;
        GadgetButtonContainerGrid.Children.Add( GadgetButtons[3] );

        // Loads CPUInformation gadget button
        MainDllControl CPUInformation = CommonTools.GetMainDllControlByName( "CPU Information" );
        GadgetButtons[4] = new GadgetButton();
        GadgetButtons[4].SetMainDllControl( CPUInformation );
        GadgetButtons[4].SetRotateAngle( GadgetRotateAngle );
        GadgetRotateAngle += GadgetRotateAngleDelta;
        GadgetButtonContainerGrid.Children.Add( GadgetButtons[4] );

        // Slots 1 and 2, and slots 3 and 4, are linked to each other as pairs; slot 0 has no
        // partner. The selection code below picks exactly one button from each pair.
        GadgetButtons[1].SetClickAnimationType( GadgetButton.ClickAnimationType.Paired, GadgetButtons[2] );
        GadgetButtons[2].SetClickAnimationType( GadgetButton.ClickAnimationType.Paired, GadgetButtons[1] );
        GadgetButtons[3].SetClickAnimationType( GadgetButton.ClickAnimationType.Paired, GadgetButtons[4] );
        GadgetButtons[4].SetClickAnimationType( GadgetButton.ClickAnimationType.Paired, GadgetButtons[3] );

        // A failure in this block shows a message box, but the method still reports success
        // because Result is set after it.
        try
        {
          // If the start mode is 0, we run the animation, and then we show/open the gadget buttons;
          // otherwise we show/open them at once
          bool IsDefaultStartMode = ( 0 == CommonTools.RootWindow.StartMode );
          // In the default mode the reveal storyboard and all three timers start together. Their
          // Elapsed handlers then fire in turn: the biggest mask first, then the middle mask, then
          // the gadget selection.
          if ( IsDefaultStartMode )
          {
            Storyboard ShowContentGridSB = this.FindResource( "ShowContentGridAnimationSB" ) as Storyboard;
            if ( null != ShowContentGridSB )
            {
              ShowContentGridSB.Begin();
            }
            m_biggestCircleMaskAnimationTimer.Start();
            m_MiddleCircleMaskAnimationTimer.Start();
            m_showGadgetAnimationTimer.Start();
          }
          else
          {
            // A stored state of 1 for id 2 selects slot 1, and anything else selects slot 2.
            // Likewise, 1 for id 4 selects slot 3, and anything else slot 4. For example, a state
            // of 0 for both selects slots 2 and 4.
            int LastOpenGadgetId = GadgetButtonSetting.GetOpenStateById( 2 );
            int LastOpenGadgetId2 = GadgetButtonSetting.GetOpenStateById( 4 );
            LastOpenGadgetId = 1 == LastOpenGadgetId ? 1 : 2;
            LastOpenGadgetId2 = 1 == LastOpenGadgetId2 ? 3 : 4;
            // The same selections as ShowGadgetAnimationTimer_Elapsed, but passing false as the
            // second argument where that handler passes true.
            m_gadgetButtons[LastOpenGadgetId2].SetSelected( true, false );
            m_gadgetButtons[LastOpenGadgetId].SetSelected( true, false );
            // Slot 0 is only selected when it was added to the grid, which needs the same support
            // check.
            if ( CommonTools.IsTurboGearSupported() && 1 == GadgetButtonSetting.GetOpenStateById( 1 ) )
            {
              m_gadgetButtons[0].SetSelected( true, false );
            }
            // The count check keeps index 5 in range when fewer than six controls are registered.
            if ( CommonTools.MainDllControls.Count >= 6 )
            {
              CommonTools.MainDllControls[5].Show( false );
            }
            // Only this immediate path calls SwitchMode; the animated path leaves the mode
            // unchanged.
            CommonTools.RootWindow.SwitchMode( false );
          }
        }
        catch ( System.Exception )
        {
          System.Windows.MessageBox.Show( "Exception occurs in MainButton.LoadGadgetButtons()..." );
        }

        Result = true;
      }
      catch ( System.Exception Exception )
      {
        // Because the field was assigned before the slots were filled, a failure here can leave
        // m_gadgetButtons partly populated.
        Debug.WriteLine( "[BRIVERIA AEGIS] MainButton.LoadGadgetButtons() : Exception : " + Exception.ToString() );
        Result = false;
      }

      return Result;
    }

    /// <summary>
    /// Run radar animation forever.
    /// </summary>
    /// <returns>
    /// Indicate whether the content of this function has been executed successfully.
    /// </returns>
    public bool StartRadarAnimation()
    {
      bool Result;
      try
      {
        // The storyboard is looked up once and cached. If the lookup yields null, Begin throws,
        // the call returns false, and the field stays null, so the next call retries the lookup.
        if ( null == m_rotateRadarAnimation )
        {
          m_rotateRadarAnimation = this.FindResource( "RotateRadarAnimationSB_02" ) as Storyboard;
        }
        m_rotateRadarAnimation.Begin();

        Result = true;
      }
      catch ( System.Exception Exception )
      {
        Debug.WriteLine( "[BRIVERIA AEGIS] MainButton.StartRadarAnimation() : Exception : " + Exception.ToString() );
        Result = false;
      }

      return Result;
    }

    /// <summary>
    /// Start some Storyboard animation here.
    /// </summary>
    /// <returns>
    /// Indicate whether the content of this function has been executed successfully.
    /// </returns>
    protected bool StartAnimation()
    {
      bool Result;
      try
      {
        // Turn 334 图片微亮框(呼吸动画)
        Storyboard BreathAnimationSB = this.FindResource( "BreathAnimationSB" ) as Storyboard;
        if ( null != BreathAnimationSB )
        {
          BreathAnimationSB.Begin();
        }

        // Turn 336 图片被扫过(跑边缘)
        Storyboard RunEdgeAnimationSB = this.FindResource( "RunEdgeAnimationSB" ) as Storyboard;
        if ( null != RunEdgeAnimationSB )
        {
          RunEdgeAnimationSB.Begin();
        }

        // The rotation starts from -15°. The first timer tick adds 15, so the first Begin runs
        // from 0°, and later ones from 15°, 30° and so on.
        m_rotateBiggestCircleAnimation = this.FindResource( "RotateBiggestCircleAnimationSB" ) as Storyboard;
        if ( null != m_rotateBiggestCircleAnimation )
        {
          DoubleAnimation DA = m_rotateBiggestCircleAnimation.Children[0] as DoubleAnimation;
          if ( null != DA )
          {
            DA.From = -BIGGEST_CIRCLE_ROTATE_ANGLE;
            // The rotate timer is started only when the storyboard's first child is a
            // DoubleAnimation, because the Elapsed handler adjusts that child's From.
            m_rotateBiggestCircleTimer.Start();
          }
        }
        // If any FindResource above throws, this line is skipped and the second breath animation
        // never starts.
        m_breathAnimationDelayTimer.Start();

        Result = true;
      }
      catch ( System.Exception )
      {
        Result = false;
      }

      return Result;
    }

    /// <summary>
    /// Returns the first GadgetButton in Children order whose MyHitTest accepts the point, or null
    /// when none does or an exception occurs. Callers pass a point relative to the container button
    /// that raised the event.
    /// </summary>
    protected GadgetButton GetTargetGadgetButton( Point point )
    {
      try
      {
        foreach ( object child in GadgetButtonContainerGrid.Children )
        {
          GadgetButton GB = child as GadgetButton;
          if ( null == GB )
          {
            continue;
          }
          bool IsContain = GB.MyHitTest( point );
          if ( IsContain )
          {
            return GB;
          }
        }
      }
      catch ( System.Exception )
      {
      }

      return null;
    }

    protected void RotateBiggestCircleTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
      try
      {
        // Invoke blocks the timer thread until the UI thread has run the delegate. Exceptions
        // thrown inside it come back here and are discarded.
        this.Dispatcher.Invoke( () =>
        {
          DoubleAnimation DA = m_rotateBiggestCircleAnimation.Children[0] as DoubleAnimation;
          if ( null != DA )
          {
            // Each tick moves the start angle by 15°, wrapping with the 360 constant. For example,
            // a From of 345 becomes 360 and then 0.
            DA.From += BIGGEST_CIRCLE_ROTATE_ANGLE;
            DA.From %= MAX_MASK_ANGLE;
            m_rotateBiggestCircleAnimation.Begin();
            // Restarting only after Begin keeps the one-shot chain going. If the first child is
            // not a DoubleAnimation, the chain stops.
            m_rotateBiggestCircleTimer.Start();
          }
        } );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void BreathAnimationDelayTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
      try
      {
        this.Dispatcher.Invoke( () =>
        {
          Storyboard BreathAnimationSB_02 = FindResource( "BreathAnimationSB_02" ) as Storyboard;
          if ( null != BreathAnimationSB_02 )
          {
            // The second breath image stays hidden for the first second and becomes visible just
            // as its storyboard begins.
            BreathImg_02.Visibility = Visibility.Visible;
            BreathAnimationSB_02.Begin();
          }
        } );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void BiggestCircleMaskAnimationTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
      try
      {
        this.Dispatcher.Invoke( () =>
        {
          // The angle is advanced before the checks, so every tick, including the delay ticks,
          // moves it by 10°.
          m_biggestCircleMaskAngle += INCREASE_MASK_ANGLE;
          double Angle = m_biggestCircleMaskAngle;
          if ( Angle <= 0 )
          {
            return;
          }

          BiggestCircleImg.Visibility = Visibility.Visible;
          // An angle of exactly 360 is nudged just below it. The arc end then does not land on its
          // start point at the top, where the arc would collapse. A full circle is drawn on that
          // tick, and the next tick (370) stops the timer.
          if ( MAX_MASK_ANGLE == Angle )
          {
            Angle -= 0.00001;
          }

          if ( MAX_MASK_ANGLE <= Angle )
          {
            m_biggestCircleMaskAnimationTimer.Stop();
            Angle = MAX_MASK_ANGLE - 0.00001;
          }
          else
          {
            // The end point lies on a 170-radius circle centred at (170,170), measured clockwise
            // from the top, since Y grows downward. At 90° it is (340,170); at 180° it is
            // (170,340).
            double Sine = 170 * Math.Sin( Angle * Math.PI / 180 );
            double Cosine = -170 * Math.Cos( Angle * Math.PI / 180 );
            Point point = new Point( 170 + Sine, 170 + Cosine );
            BiggestCircleMaskArcSegment.Point = point;
            // X falls below the centre only past 180°, which is when the sweep covers more than
            // half the circle. For example, at 270° the point is (0,170), so the arc is drawn as a
            // large arc.
            BiggestCircleMaskArcSegment.IsLargeArc = ( point.X < 170 );
          }
        } );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void MiddleCircleMaskAnimationTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
      try
      {
        this.Dispatcher.Invoke( () =>
        {
          // Starts at -360, so this sweep begins 60° of ticks after the biggest circle's and
          // finishes later.
          m_middleCircleMaskAngle += INCREASE_MASK_ANGLE;
          double Angle = m_middleCircleMaskAngle;
          if ( Angle <= 0 )
          {
            return;
          }

          MiddleCircleImg.Visibility = Visibility.Visible;
          if ( MAX_MASK_ANGLE == Angle )
          {
            Angle -= 0.00001;
          }

          if ( MAX_MASK_ANGLE <= Angle )
          {
            m_MiddleCircleMaskAnimationTimer.Stop();
            Angle = MAX_MASK_ANGLE - 0.00001;
          }
          else
          {
            // The same geometry as the biggest circle, on a 175-radius circle centred at
            // (175,175).
            double Sine = 175 * Math.Sin( Angle * Math.PI / 180 );
            double Cosine = -175 * Math.Cos( Angle * Math.PI / 180 );
            Point point = new Point( 175 + Sine, 175 + Cosine );
            MiddleCircleMaskArcSegment.Point = point;
            MiddleCircleMaskArcSegment.IsLargeArc = ( point.X < 175 );
          }
        } );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void ShowGadgetAnimationTimer_Elapsed( object sender, System.Timers.ElapsedEventArgs e )
    {
      try
      {
        this.Dispatcher.Invoke( () =>
        {
          // Runs once, after LoadGadgetButtons has filled m_gadgetButtons. It repeats the
          // immediate-path selection but passes true as the second argument.
          int LastOpenGadgetId = GadgetButtonSetting.GetOpenStateById( 2 );
          int LastOpenGadgetId2 = GadgetButtonSetting.GetOpenStateById( 4 );
          LastOpenGadgetId = 1 == LastOpenGadgetId ? 1 : 2;
          LastOpenGadgetId2 = 1 == LastOpenGadgetId2 ? 3 : 4;

          m_gadgetButtons[LastOpenGadgetId2].SetSelected( true, true );
          m_gadgetButtons[LastOpenGadgetId].SetSelected( true, true );
          if ( CommonTools.IsTurboGearSupported() && 1 == GadgetButtonSetting.GetOpenStateById( 1 ) )
          {
            m_gadgetButtons[0].SetSelected( true, true );
          }

          if ( CommonTools.MainDllControls.Count >= 6 )
          {
            CommonTools.MainDllControls[5].Show( true );
          }

        } );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_Click( object sender, RoutedEventArgs e )
    {
      try
      {
        // Click carries no position, so the point recorded by the preview mouse or touch handler,
        // which run before Click, picks the target.
        GadgetButton TargetGadgetButton = GetTargetGadgetButton( m_clickPoint );
        if ( null != TargetGadgetButton )
        {
          TargetGadgetButton.MyRaiseEvent( e );
          return;
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_PreviewMouseDown( object sender, MouseEventArgs e )
    {
      try
      {
        // Stored relative to the sender so it matches the frame GetTargetGadgetButton receives
        // from the other handlers.
        m_clickPoint = e.GetPosition( (UIElement)sender );
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_PreviewTouchDown( object sender, TouchEventArgs e )
    {
      try
      {
        m_clickPoint = e.GetTouchPoint( (UIElement)sender ).Position;
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_MouseMove( object sender, MouseEventArgs e )
    {
      try
      {
        // Moves are forwarded to every gadget button without hit-testing, leaving each button to
        // judge the position itself.
        foreach ( object child in GadgetButtonContainerGrid.Children )
        {
          GadgetButton GB = child as GadgetButton;
          if ( null == GB )
          {
            continue;
          }

          GB.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_TouchMove( object sender, TouchEventArgs e )
    {
      try
      {
        // Touch moves are likewise sent to all gadget buttons, not only the one under the finger.
        foreach ( object child in GadgetButtonContainerGrid.Children )
        {
          GadgetButton GB = child as GadgetButton;
          if ( null == GB )
          {
            continue;
          }

          GB.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_MouseEnter( object sender, MouseEventArgs e )
    {
      try
      {
        // Only the button under the entry point receives the enter event.
        Point point = e.GetPosition( (UIElement)sender );
        GadgetButton TargetGadgetButton = GetTargetGadgetButton( point );
        if ( null != TargetGadgetButton )
        {
          TargetGadgetButton.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_MouseLeave( object sender, MouseEventArgs e )
    {
      try
      {
        // Leave is sent to every gadget button, so any button that took an earlier enter also sees
        // the leave.
        foreach ( object child in GadgetButtonContainerGrid.Children )
        {
          GadgetButton GB = child as GadgetButton;
          if ( null == GB )
          {
            continue;
          }

          GB.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_TouchEnter( object sender, TouchEventArgs e )
    {
      try
      {
        // Touch entry is hit-tested the same way as mouse entry.
        Point point = e.GetTouchPoint( (UIElement)sender ).Position;
        GadgetButton TargetGadgetButton = GetTargetGadgetButton( point );
        if ( null != TargetGadgetButton )
        {
          TargetGadgetButton.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_TouchLeave( object sender, TouchEventArgs e )
    {
      try
      {
        // All gadget buttons receive the touch leave, as with the mouse leave.
        foreach ( object child in GadgetButtonContainerGrid.Children )
        {
          GadgetButton GB = child as GadgetButton;
          if ( null == GB )
          {
            continue;
          }

          GB.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }

    protected void GadgetButtonContainerBtn_TouchUp( object sender, TouchEventArgs e )
    {
      try
      {
        // The lift-off point, not the earlier press point, decides which button receives TouchUp.
        Point point = e.GetTouchPoint( (UIElement)sender ).Position;
        GadgetButton TargetGadgetButton = GetTargetGadgetButton( point );
        if ( null != TargetGadgetButton )
        {
          TargetGadgetButton.MyRaiseEvent( e );
        }
      }
      catch ( System.Exception )
      {
      }
    }
  }
}
