/*
 * Plays a one-shot ripple effect: two ellipses grow from small to a fixed size and fade out, with
 * an optional sound. The constructor picks one stroke brush for both ellipses from a numeric flag.
 * Each RepeatAnimation call reads a settings file to decide on sound, then starts all size and
 * opacity animations at once. Calling it again restarts every animated property from its From
 * value.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Diagnostics;

namespace TurboGearUI
{
    /// <summary>
    /// CircleAnimation.xaml 的互動邏輯
    /// </summary>
    public partial class CircleAnimation : UserControl
    {
        /// <summary>
        /// One player is kept per control and reused by every RepeatAnimation call.
        /// </summary>
        private MediaPlayer MediaPlayer1 = new MediaPlayer();
        //TurboNumber: 1 is ON , 2 is OFF

        public CircleAnimation(int TurboNumber)
        {
            InitializeComponent();
            //Circle Color
            var bc = new BrushConverter();
            // Only the value 1 gets the first stroke; any other value, not just 2, gets the
            // second.
            if (TurboNumber==1)
            {
                this.CircleEllipse.Stroke = (Brush)bc.ConvertFrom("#CC189DD1");
                this.CircleEllipse2.Stroke = (Brush)bc.ConvertFrom("#CC189DD1");
            }
            else 
            {
                this.CircleEllipse.Stroke = (Brush)bc.ConvertFrom("#FFDD312D");
                this.CircleEllipse2.Stroke = (Brush)bc.ConvertFrom("#FFDD312D");
            }
            
        }

        public void RepeatAnimation(Boolean MusicONOFF)
        {
            // Because of short-circuit evaluation, the settings file is read only when the caller
            // asks for music.
            if (MusicONOFF && CheckMusicINI())
            {
                // A siteoforigin pack URI resolves against the folder the application was launched
                // from, not against embedded resources.
                MediaPlayer1.Open(new Uri("pack://siteoforigin:,,,/TurboGear/resource/Music/TurboGearOO.wav"));
                MediaPlayer1.Play();
            }

            //dim effect
            DoubleAnimation Animation = new DoubleAnimation();
            // The outer ring stays opaque for 0.3 s, then fades over 0.2 s, so it vanishes at 0.5
            // s, just as its growth ends.
            Animation.From = 1.0;
            Animation.To = 0.0;
            Animation.BeginTime = TimeSpan.FromSeconds(0.3);
            Animation.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            this.CircleEllipse.BeginAnimation(UIElement.OpacityProperty, Animation);

            DoubleAnimation Animation2 = new DoubleAnimation();
            Animation2.From = 1.0;
            Animation2.To = 0.0;
            // The inner ring fades from 0.4 s to 0.7 s, so it disappears 0.1 s after it stops
            // growing at 0.6 s.
            Animation2.BeginTime = TimeSpan.FromSeconds(0.4);
            Animation2.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            this.CircleEllipse2.BeginAnimation(UIElement.OpacityProperty, Animation2);

            //big circle(circle1)
            DoubleAnimation Big_Circle_Animation = new DoubleAnimation();
            Big_Circle_Animation.From = 20;
            Big_Circle_Animation.To = 135;
            Big_Circle_Animation.BeginTime = TimeSpan.FromSeconds(0);
            Big_Circle_Animation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            // One animation drives both width and height, so the ellipse stays a circle as it
            // grows from 20 to 135 over 0.5 s.
            this.CircleEllipse.BeginAnimation(FrameworkElement.WidthProperty, Big_Circle_Animation);
            this.CircleEllipse.BeginAnimation(FrameworkElement.HeightProperty, Big_Circle_Animation);

            // The panel grows with the outer ring, so the host area keeps pace with the largest
            // circle.
            this.CirclePanle.BeginAnimation(FrameworkElement.WidthProperty, Big_Circle_Animation);
            this.CirclePanle.BeginAnimation(FrameworkElement.HeightProperty, Big_Circle_Animation);

            //samll circle (circle2)
            DoubleAnimation Small_Circle_Animation = new DoubleAnimation();
            Small_Circle_Animation.From = 0;
            Small_Circle_Animation.To = 135;
            Small_Circle_Animation.BeginTime = TimeSpan.FromSeconds(0);
            Small_Circle_Animation.Duration = new Duration(TimeSpan.FromSeconds(0.6));
            this.CircleEllipse2.BeginAnimation(FrameworkElement.WidthProperty, Small_Circle_Animation);

            this.CircleEllipse2.BeginAnimation(FrameworkElement.HeightProperty, Small_Circle_Animation);
        }

        private bool CheckMusicINI()
        {
            INIClass MyIni = new INIClass();
            // The settings file sits in a fixed subfolder of the user's local application data
            // folder.
            string SystemIni = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";
            MyIni.IniFile(SystemIni);
            string CheckMusicSwitch = MyIni.IniReadValue("SoundPlayer", "Switch");

            // Only an exact, case-sensitive "ON" enables sound; any other value, including empty,
            // disables it.
            if (CheckMusicSwitch == "ON") { return true; }
            else { return false; }

        }


    }
}
