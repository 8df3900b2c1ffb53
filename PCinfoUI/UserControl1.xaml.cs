/*
 * A WPF control that shows a world map with a pulsing marker on the user's home country, the
 * weekday, the month, the day of the month and a digital clock drawn from per-digit images, plus a
 * sound toggle button. The host drives it through Command: a show command fills every part at once
 * and starts a one-second System.Timers.Timer, and each tick marshals the same refresh onto the UI
 * thread through the Dispatcher. Hide and exit dispose that timer. The sound switch is stored as
 * "ON" or "OFF" in System.ini under local application data. The constructor and CheckMusicINI read
 * it, WriteVoiceINI writes it, and VoiceONFlag holds the in-memory copy that picks the button
 * images. The backing track loops because its MediaEnded handler reopens and replays it.
 */
using PCinfoUI.Properties;
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace PCinfoUI
{
    public partial class UserControl1 : UserControl
    {
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();
        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoId);
        /// <summary>
        /// Writes the requested GEO_* property of the given geo ID into lpGeoData, up to cchData
        /// characters, in the language given by langid.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid, int GeoType, StringBuilder lpGeoData, int cchData, int langid);
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();
        /// <summary>
        /// Set to true by the first CMD_START_GADGET; later start commands leave it as it is.
        /// </summary>
        private bool initIF = false;
        const double INIT_TIMER_INTERVAL = 1000d;
        const double TIMER_INTERVAL = 1000d;
        /// <summary>
        /// Geo class passed to GetUserGeoID so that it returns the user's nation-level location,
        /// not a finer region.
        /// </summary>
        const int GEOCLASS_NATION = 16;
        const int GEO_NATION = 1;//Country ID code 
        const int GEO_LATITUDE = 2;//Latitude 
        const int GEO_LONGITUDE = 3;//Longitude 
        const int GEO_ISO2 = 4;// 2-letter ISO country code 
        const int GEO_ISO3 = 5;// 3-letter ISO country code 
        const int GEO_RFC1766 = 6;// RFC 1766 country code 
        const int GEO_LCID = 7;// LCID for the country 
        const int GEO_FRIENDLYNAME = 8;//Friendly country name 
        const int GEO_OFFICIALNAME = 9;//Official country name 
        const int GEO_TIMEZONES = 10;// timezone(s) for the country 
        const int GEO_OFFICIALLANGUAGES = 11;//List of official languages for this country 
        /// <summary>
        /// Null until the first show. Each show creates a new timer, and hide or exit disposes it.
        /// </summary>
        private System.Timers.Timer m_updateDataTimer;
        /// <summary>
        /// Mirrors the Switch value in System.ini and decides both the button images and what the
        /// next click does.
        /// </summary>
        public bool VoiceONFlag = true;
        /// <summary>
        /// Overwritten with the current time at the start of each date and time method, so no stale
        /// value carries between them.
        /// </summary>
        private DateTime dt = DateTime.Now;
        /// <summary>
        /// Plays the short on/off cues, so those never interrupt the backing track on the other
        /// player.
        /// </summary>
        private System.Windows.Media.MediaPlayer MediaPlayer = new System.Windows.Media.MediaPlayer();
        private System.Windows.Media.MediaPlayer BackingMusic = new System.Windows.Media.MediaPlayer();

        /// <summary>
        /// The sound state is decided only by an exact "ON". A missing file or key (empty string),
        /// or any other text, starts the control with sound off.
        /// </summary>
        public UserControl1()
        {
            this.InitializeComponent();
            INIClass iniclass = new INIClass();
            // The same path is built again in WriteVoiceINI and CheckMusicINI, so a change here
            // must be made in all three places.
            string defaultfolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\" + "System.ini";
            iniclass.IniFile(defaultfolder);
            string insection = iniclass.IniReadValue("SoundPlayer", @"Switch");
            if (insection == "ON")
            {
                // Resource keys ending in _n are the images used while the pointer is away from
                // the button, and keys ending in _o the ones used while it hovers (see the mouse
                // handlers).
                this.BtnVoice.Background = (ImageBrush)this.FindResource("voiceon_n");           
                VoiceONFlag = true;
            }
            else
            {
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceoff_n");              
                VoiceONFlag = false;
            }
        }

        /// <summary>
        /// The map fades in over 1 s. The grid starts widening from 0 to 481 at 0.8 s and runs for
        /// 1.5 s, so the two animations overlap for 0.2 s and everything settles at 2.3 s.
        /// </summary>
        private void MapAnimation()
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = 0.0;
            doubleAnimation.To = 1.0;
            doubleAnimation.BeginTime = TimeSpan.FromSeconds(0.0);
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            this.WorldMapImage.BeginAnimation(Image.OpacityProperty, doubleAnimation);
            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.From = 0.0;
            doubleAnimation1.To = 481;
            doubleAnimation1.BeginTime = TimeSpan.FromSeconds(0.8);
            doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(1.5));
            this.WordGrid.BeginAnimation(Image.WidthProperty, doubleAnimation1);
        }

        /// <summary>
        /// Returns true for the four known command IDs and false for any other.
        /// </summary>
        public bool Command(uint commandid, object initData = null)
        {
            switch (commandid)
            {
                case Constants.CMD_START_GADGET:
                    if (!this.initIF)
                    {
                        this.initIF = true;
                    }
                    return true;
                // Every part is filled at once here, so the display is correct before the first
                // timer tick, which comes one second later.
                case Constants.CMD_SHOW_GADGET:
                    this.MainGrid.Visibility = Visibility.Visible;
                    this.MapAnimation();
                    this.GetDayTEXT();
                    this.GetDayImage();
                    this.ChangeTIMEImage();
                    this.LoadINIinfomation();
                    this.LocationAnimation();
                    // A new timer is created on every show. The Elapsed handler is attached to
                    // this instance only, so it runs only while this instance lives.
                    m_updateDataTimer = new System.Timers.Timer();
                    m_updateDataTimer.Interval = INIT_TIMER_INTERVAL;
                    m_updateDataTimer.Enabled = true;
                    m_updateDataTimer.AutoReset = true;
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
                    // handler goes through the Dispatcher before touching any control.
                    m_updateDataTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateDataTimer_Elapsed);
                    m_updateDataTimer.Start();
                    // This test reads the file, not VoiceONFlag, so what a click wrote earlier is
                    // what takes effect on the next show.
                    if (CheckMusicINI())
                    {
                        BackingMusic.Open(new System.Uri("pack://siteoforigin:,,,/PC Info/resource/Music/Backing.wav"));
                        // Detached first, so the track repeats once however often it is started.
                        BackingMusic.MediaEnded -= MediaPlayerRepeat;
                        BackingMusic.MediaEnded += MediaPlayerRepeat;
                        BackingMusic.Play();
                    }
                    return true;
                case Constants.CMD_HIDE_GADGET:
                    this.MainGrid.Visibility = Visibility.Hidden;
                    // The refresh timer ends here; the next show starts a new one.
                    if (m_updateDataTimer != null) m_updateDataTimer.Dispose();
                    return true;
                // Exit only releases the timer. Visibility and both media players are left as they
                // are.
                case Constants.CMD_EXIT_GADGET:
                    if (m_updateDataTimer != null) m_updateDataTimer.Dispose();
                    return true;
                // Lets the caller tell an unknown command ID apart from one that was handled.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Finds the user's home country as a two-letter ISO code and uses it as the section name in
        /// MapCountry.ini beside the executable.
        /// </summary>
        public void LoadINIinfomation()
        {
            INIClass iniclass = new INIClass();
            // MapCountry.ini has one section per ISO country code, with keys X, Y and Location.
            // The path is built from BaseDirectory, not from the site-of-origin URIs used for the
            // images.
            string defaultfolder=System.AppDomain.CurrentDomain.BaseDirectory + @"PC Info\" + "MapCountry.ini";
            iniclass.IniFile(defaultfolder);
            // The user's geo ID is converted to a two-letter code such as "US" through GEO_ISO2,
            // and that code names the section to read.
            int geoId = UserControl1.GetUserGeoID(GEOCLASS_NATION);
            int userDefaultLcid = UserControl1.GetUserDefaultLCID();
            StringBuilder lpGeoData = new StringBuilder(50);
            UserControl1.GetGeoInfo(geoId, GEO_ISO2, lpGeoData, lpGeoData.Capacity, userDefaultLcid);
            string countryCode = lpGeoData.ToString();
            string X = iniclass.IniReadValue(countryCode, "X");
            string Y = iniclass.IniReadValue(countryCode, "Y");
            if ((X != "") && (Y != ""))
            {
                LocationPosistion.Visibility = Visibility.Visible;
                // The marker's top-left is placed 9 px left of and above the stored point. For
                // example, X=300 and Y=120 give a left margin of 291 and a top margin of 111.
                LocationPosistion.Margin = new Thickness(Convert.ToDouble(X) - 9, Convert.ToDouble(Y) - 9, 0, 0);
                CountryName.Text = iniclass.IniReadValue(countryCode, "Location").ToUpper();
            }
            else
            {
                LocationPosistion.Visibility = Visibility.Hidden;
                CountryName.Text ="";
            }
            TEXT_ID.Text = "ID:"+Dns.GetHostName();
        }

        /// <summary>
        /// The marker's opacity pulses from 1.0 to 0.4 and back, forever. No Duration is set, so
        /// each direction takes the default 1 s, and SpeedRatio 0.5 stretches that to 2 s, giving a
        /// 4 s full cycle.
        /// </summary>
        public void LocationAnimation()
        {
            DoubleAnimation buttonAnimation = new DoubleAnimation();
            buttonAnimation.AutoReverse = true;
            buttonAnimation.SpeedRatio = 0.5;
            buttonAnimation.RepeatBehavior = RepeatBehavior.Forever;
            buttonAnimation.From = 1.0;
            buttonAnimation.To = 0.40;
            this.LocationPosistion.BeginAnimation(Image.OpacityProperty, buttonAnimation);
        }
        public void GetDayTEXT()
        {
            dt = DateTime.Now;
            // The enum name is used, so the weekday is always in English whatever the culture,
            // e.g. "MONDAY".
            TEXT_Day.Text = dt.DayOfWeek.ToString().ToUpper();
            // Month is always between 1 and 12, so one of the cases sets the text. The names are
            // fixed English text and do not follow the culture.
            switch (dt.Month)
            {
                case 1:
                    TEXT_Month.Text = "JANUARY";
                    break;
                case 2:
                    TEXT_Month.Text = "FEBRUARY";
                    break;
                case 3:
                    TEXT_Month.Text = "MARCH";
                    break;
                case 4:
                    TEXT_Month.Text = "APRIL";
                    break;
                case 5:
                    TEXT_Month.Text = "MAY";
                    break;
                case 6:
                    TEXT_Month.Text = "JUNE";
                    break;
                case 7:
                    TEXT_Month.Text = "JULY";
                    break;
                case 8:
                    TEXT_Month.Text = "AUGUST";
                    break;
                case 9:
                    TEXT_Month.Text = "SEPTEMBER";
                    break;
                case 10:
                    TEXT_Month.Text = "OCTOBER";
                    break;
                case 11:
                    TEXT_Month.Text = "NOVEMBER";
                    break;
                case 12:
                    TEXT_Month.Text = "DECEMBER";
                    break;
            }
        }
        /// <summary>
        /// The day of the month is split into two digit images. Day 7 gives date_0.png and
        /// date_7.png, and day 23 gives date_2.png and date_3.png.
        /// </summary>
        public void GetDayImage()
        {
            dt = DateTime.Now;
            int Day = dt.Day;

            string imgFile;

            if (Day < 10)
            {
                imgFile = "/PC Info/resource/date/date_0.png";
                // The path starts with a slash, so it resolves from the root of the site of
                // origin, the application's launch location.
                DayDigitInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/date/date_" + Day + ".png";
                DayDigitInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));

            }
            else
            {
                imgFile = "/PC Info/resource/date/date_" + Day.ToString().Substring(0, 1) + ".png";
                DayDigitInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/date/date_" + Day.ToString().Substring(1, 1) + ".png";
                DayDigitInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
            }
        }
        /// <summary>
        /// Hours (24-hour, 0 to 23), minutes and seconds each become a tens image and a ones image.
        /// At 09:05:42 the images are clock_0 and clock_9 for the hours, clock_0 and clock_5 for
        /// the minutes, and clock_4 and clock_2 for the seconds.
        /// </summary>
        public void ChangeTIMEImage()
        {
            dt = DateTime.Now;
            int Second = dt.Second;
            int Minute = dt.Minute;
            int Hour = dt.Hour;

            string imgFile;

            // Below 10 the value is a single character, so Substring(0, 1) is the digit itself and
            // the tens place is padded with clock_0.
            if (Second < 10)
            {
                imgFile = "/PC Info/resource/clock/clock_0.png";
                ClockSecondInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Second.ToString().Substring(0, 1) + ".png";
                ClockSecondInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));

            }
            else
            {
                imgFile = "/PC Info/resource/clock/clock_" + Second.ToString().Substring(0, 1) + ".png";
                ClockSecondInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Second.ToString().Substring(1, 1) + ".png";
                ClockSecondInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
            }


            if (Minute < 10)
            {
                imgFile = "/PC Info/resource/clock/clock_0.png";
                ClockMinutesInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Minute.ToString().Substring(0, 1) + ".png";
                ClockMinutesInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));

            }
            else
            {
                imgFile = "/PC Info/resource/clock/clock_" + Minute.ToString().Substring(0, 1) + ".png";
                ClockMinutesInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Minute.ToString().Substring(1, 1) + ".png";
                ClockMinutesInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
            }



            if (Hour < 10)
            {
                imgFile = "/PC Info/resource/clock/clock_0.png";
                ClockHoursInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Hour.ToString().Substring(0, 1) + ".png";
                ClockHoursInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));

            }
            else
            {
                imgFile = "/PC Info/resource/clock/clock_" + Hour.ToString().Substring(0, 1) + ".png";
                ClockHoursInTens.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
                imgFile = "/PC Info/resource/clock/clock_" + Hour.ToString().Substring(1, 1) + ".png";
                ClockHoursInOnes.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), imgFile));
            }
        }

        /// <summary>
        /// Invoke blocks the timer thread until the UI thread has run the refresh. Touching the
        /// controls directly from here would throw, because they belong to the UI thread.
        /// </summary>
        protected void UpdateDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Action action = delegate()
            {
                GetDayTEXT();
                GetDayImage();
                ChangeTIMEImage();
                // This runs on every tick, so MapCountry.ini and the geo lookup are read again
                // each second. Edits to the file or a change of region show up within about a
                // second.
                LoadINIinfomation();
            };

            this.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Shows the hover image that matches the current sound state. MouseLeave restores the
        /// normal image.
        /// </summary>
        private void BtnVoice_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (VoiceONFlag)
            {
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceon_o");
            }
            else
            {
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceoff_o");
            }
        }
        private void BtnVoice_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (VoiceONFlag)
            {
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceon_n");
            }
            else
            {
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceoff_n");
            }
        }
        /// <summary>
        /// Toggles the sound state and shows the hover image for the new state, since the pointer
        /// is still over the button. It plays the matching cue, saves the state to System.ini, then
        /// stops the backing track or restarts it from the beginning.
        /// </summary>
        private void BtnVoice_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (VoiceONFlag)
            {
                VoiceONFlag = false;
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceoff_o");
                // Open replaces whatever cue this player had loaded, so quick repeated clicks cut
                // off the earlier cue.
                MediaPlayer.Open(new System.Uri("pack://siteoforigin:,,,/PC Info/resource/Music/Speaker-off.wav"));
                MediaPlayer.Play();
                WriteVoiceINI("OFF");
                BackingMusic.Stop();
            }
            else
            {
                VoiceONFlag = true;
                BtnVoice.Background = (ImageBrush)this.FindResource("voiceon_o");
                MediaPlayer.Open(new System.Uri("pack://siteoforigin:,,,/PC Info/resource/Music/Speaker-on.wav"));
                MediaPlayer.Play();
                WriteVoiceINI("ON");
                BackingMusic.Open(new System.Uri("pack://siteoforigin:,,,/PC Info/resource/Music/Backing.wav"));
                // The handler is detached before it is attached, so repeated toggling never leaves
                // more than one copy of it, and each ending triggers a single restart.
                BackingMusic.MediaEnded -= MediaPlayerRepeat;
                BackingMusic.MediaEnded += MediaPlayerRepeat;
                BackingMusic.Play();
            }
        }

        /// <summary>
        /// Reopening the file and playing it each time the track ends makes it loop from the start.
        /// </summary>
        private void MediaPlayerRepeat(object sender, EventArgs e)
        {
            BackingMusic.Open(new System.Uri("pack://siteoforigin:,,,/PC Info/resource/Music/Backing.wav"));
            BackingMusic.Play();
        }

        /// <summary>
        /// Writes to the same section and key that the constructor and CheckMusicINI read.
        /// </summary>
        private void WriteVoiceINI(string OnOffTag)
        {
            INIClass iniclass = new INIClass();
            string defaultfolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\" + "System.ini";
            iniclass.IniFile(defaultfolder);
            iniclass.IniWriteValue("SoundPlayer", "Switch", OnOffTag);
        }

        /// <summary>
        /// True only for the exact, case-sensitive text "ON". Lowercase "on", an empty value or a
        /// missing file all return false.
        /// </summary>
        private bool CheckMusicINI()
        {
            INIClass iniclass = new INIClass();
            string defaultfolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\" + "System.ini";
            iniclass.IniFile(defaultfolder);
            string insection = iniclass.IniReadValue("SoundPlayer", @"Switch");
            if (insection != "ON") return false;
            return true;
        }
    }
}//end of namespace
