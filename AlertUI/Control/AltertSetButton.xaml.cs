/*
 * A settings row with two toggles, BtnCheck for the Alert key and BtnGadget for the Enable key,
 * both written as "0" or "1" into one section of a temporary INI file. A press flips a toggle, may
 * play a sound, and records three things in ForSetButtonClass: which kind of button was pressed,
 * its group, and the resulting direction (NormalFlag true means off). While MouseDownFlag stays
 * set, moving across other rows of the same group copies that direction onto them and writes it
 * too, so one drag can switch several rows. The check_d and check_n resources mark on and off; the
 * variants ending in o are used while the pointer is over the button.
 */
using AlertUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlertUI.Control;

namespace AlertUI.Control
{
    /// <summary>
    /// Alert & Temperature Boost 設定按鈕事件
    /// </summary>
    public partial class AltertSetButton : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each control has one player, and every press reopens the same sound file on it before
        /// playing.
        /// </summary>
        private MediaPlayer MediaPlayer = new MediaPlayer();
        /// <summary>
        /// Section name in the temp INI file that every write from this control goes to.
        /// </summary>
        public String GlobalINItag;
        /// <summary>
        /// Current Enable state shown by BtnGadget; it is true whenever its background is check_d
        /// or check_do.
        /// </summary>
        public bool GadgetFlag = false;
        /// <summary>
        /// Current Alert state shown by BtnCheck, following the same picture rule as GadgetFlag.
        /// </summary>
        public bool CheckFlag = false;
        /// <summary>
        /// Compared with ForSetButtonClass.WhichGroup, so a drag only changes rows of the group
        /// where the press began. Group 3 also keeps the full grid width.
        /// </summary>
        public int GlobalGroup = 0;
        public bool AlertINIFlag = false;
        public bool EnableSensorFlag = false;

        /*
         設定按鈕滑出事件
         */
        public event EventHandler ChangeEvnet;

        /// <summary>
        /// Raised at the start of both press handlers, before the flag is flipped, so subscribers
        /// still see the old GadgetFlag or CheckFlag.
        /// </summary>
        protected virtual void OnChangBackground()
        {
            if (ChangeEvnet != null)  // 有事件就觸發，沒有就略過 (null事件是空事件的意思)
            {
                ChangeEvnet(this, EventArgs.Empty); // 把訊息傳出去，並把參數回傳
            }
        }
        //設定按鈕滑出事件 -E

        /*
         歷史紀錄文字過長滑出事件
         */
        public event EventHandler TooltipEvnet;

        /// <summary>
        /// Raised only from TextName_PreviewMouseMove, after ForSetButtonClass.TextNameTip holds
        /// the full text.
        /// </summary>
        protected virtual void ShowSettingTooltip()
        {
            if (TooltipEvnet != null)  // 有事件就觸發，沒有就略過 (null事件是空事件的意思)
            {
                TooltipEvnet(this, EventArgs.Empty); // 把訊息傳出去，並把參數回傳
            }
        }
        //歷史紀錄文字過長滑出事件 -E

        /*
         init值於此
         */
        public AltertSetButton(string ShowTEXT, int GroupNumber, String DefaultINItag, bool AlertINI, bool EnableSensor)
        {
            InitializeComponent();
            TextName.Text = ShowTEXT;

            GlobalGroup = GroupNumber;
            GlobalINItag = DefaultINItag;

            // Rows outside group 3 lose 24 units of width. The tooltip handlers below compare
            // against 195 and 171, which differ by exactly these 24.
            if (GroupNumber != 3)
                SetGrid.Width = SetGrid.Width - 24;

            // The initial states only set the picture and the flag; nothing is written to the INI
            // file here.
            if (AlertINI == true)
            {
                BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                CheckFlag = true;
            }

            if (EnableSensor == true)
            {
                BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                GadgetFlag = true;
            }
        }
        //init值於此 -E

        /*
         Gadget滑動事件
         */
        private void BtnGadget_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // During a drag that began on a Gadget button of the same group, entering this button
            // copies the pressed direction into this row and writes Enable. With NormalFlag true
            // it writes "0" and clears GadgetFlag.
            if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.GadgetButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
                    TempINI("Enable", "0");
                    GadgetFlag = false;
                }
                else
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                    TempINI("Enable", "1");
                    GadgetFlag = true;
                }
            }
            else
            {
                // Without a matching drag, this only repaints the hover picture that matches the
                // stored state.
                if (GadgetFlag)
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                else
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
            }
        }

        /*
         Gadget離開事件
         */
        private void BtnGadget_MouseLeave(object sender, MouseEventArgs e)
        {
            // On leave, the picture switches to the variant without the trailing o. During a
            // matching drag it follows NormalFlag; otherwise it follows the row's own flag.
            if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.GadgetButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
                }
                else
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                }
            }
            else
            {
                if (GadgetFlag)
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                else
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
            }
        }

        /*
         Alert滑動事件
         */
        private void BtnCheck_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Same drag rule as the Gadget handler, but keyed on CheckButtonFlag and writing the
            // Alert key.
            if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.CheckButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
                    TempINI("Alert", "0");
                    CheckFlag = false;
                }
                else
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                    TempINI("Alert", "1");
                    CheckFlag = true;
                }
            }
            else
            {
                if (CheckFlag)
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                else
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
            }
        }

        /*
         Alert離開事件
         */
        private void BtnCheck_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.CheckButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
                }
                else
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                }
            }
            else
            {
                if (CheckFlag)
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                else
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
            }
        }

        /*
         Gadget按鈕左鍵下去事件
         */
        private void BtnGadget_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //音樂
            if (CheckMusicINI())
            {
                // Sound plays only when CheckMusicINI finds the switch set to ON. The file is
                // resolved relative to the application's site of origin.
                MediaPlayer.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingV.wav"));
                MediaPlayer.Play();
            }
            //音樂
            OnChangBackground();
            // The press flips the state and stores the opposite of the new value in NormalFlag.
            // Example: GadgetFlag true becomes false, writes Enable=0 and sets NormalFlag true, so
            // a following drag turns rows off as well.
            if (GadgetFlag)
            {
                BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
                GadgetFlag = false;
                ForSetButtonClass.NormalFlag = true;
                TempINI("Enable", "0");
            }
            else
            {
                BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                GadgetFlag = true;
                ForSetButtonClass.NormalFlag = false;
                TempINI("Enable", "1");
            }

            // Marks a Gadget drag for this group. The move handlers need this together with
            // MouseDownFlag, which this class only reads.
            ForSetButtonClass.GadgetButtonFlag = true;
            ForSetButtonClass.WhichGroup = GlobalGroup;
        }

        /*
         Alert按鈕左鍵下去事件
         */
        private void BtnCheck_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //音樂
            if (CheckMusicINI())
            {
                MediaPlayer.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingV.wav"));
                MediaPlayer.Play();
            }
            //音樂
            OnChangBackground();
            // Mirrors the Gadget press, but for CheckFlag and the Alert key, and it marks
            // CheckButtonFlag afterwards.
            if (CheckFlag)
            {
                BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_no");
                CheckFlag = false;
                TempINI("Alert", "0");
                ForSetButtonClass.NormalFlag = true;
            }
            else
            {
                BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_do");
                CheckFlag = true;
                TempINI("Alert", "1");
                ForSetButtonClass.NormalFlag = false;
            }

            ForSetButtonClass.CheckButtonFlag = true;
            ForSetButtonClass.WhichGroup = GlobalGroup;
        }

        /*
         設定按鈕滑過事件
         */
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving over the row's grid applies the drag direction as well, using the pictures
            // without the trailing o because the pointer is not on the button itself. When both
            // button-kind flags are set, the Gadget branch is taken.
            if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.GadgetButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
                    TempINI("Enable", "0");
                    GadgetFlag = false;
                }
                else
                {
                    BtnGadget.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                    TempINI("Enable", "1");
                    GadgetFlag = true;
                }
            }
            else if (ForSetButtonClass.MouseDownFlag
                && ForSetButtonClass.CheckButtonFlag
                && ForSetButtonClass.WhichGroup == GlobalGroup)
            {
                if (ForSetButtonClass.NormalFlag)
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_n");
                    TempINI("Alert", "0");
                    CheckFlag = false;
                }
                else
                {
                    BtnCheck.Background = (System.Windows.Media.Brush)this.FindResource("check_d");
                    TempINI("Alert", "1");
                    CheckFlag = true;
                }
            }
        }

        /*
         寫入設定值
         */
        public void TempINI(String AlertOrEnable, String ValueTemp)
        {
            // Opens a fresh INIClass on each call and writes ValueTemp under key AlertOrEnable in
            // section GlobalINItag of a fixed file below the local application data folder. For
            // example, TempINI("Alert","1") stores Alert=1.
            INIClass ini = new INIClass();
            var UserAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);//抓使用者appdata路徑
            string FilePath = UserAppDataPath + "\\BRIVERIA\\AEGIS\\AlertTempFile.ini";//AlertTempFile路徑
            ini.IniFile(FilePath);//讀取路徑
            ini.IniWriteValue(GlobalINItag, AlertOrEnable, ValueTemp);//以GlobalINItag區分section
        }
        //寫入設定值 -E

        /*
         歷史紀錄文字過長錯誤訊息滑出事件及傳送
         */
        private void TextName_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //正常模式文字過長超過13字或全開模式文字過長超過19字就滑出tooltip
            if ((SetGrid.Width == 195 && TextName.Text.Length > 19)
                || (SetGrid.Width == 171 && TextName.Text.Length > 13))
            {
                // Width 195 allows 19 characters and width 171 allows 13 before the tooltip is
                // offered. For example, a 15-character text raises it at width 171 but not at 195;
                // any other width never raises it.
                ForSetButtonClass.TextNameTip = TextName.Text;
                ShowSettingTooltip();
            }
        }

        /*
         歷史紀錄文字過長錯誤訊息滑出事件離開及傳送
         */
        private void TextName_MouseLeave(object sender, MouseEventArgs e)
        {
            //正常模式文字過長超過13字或全開模式文字過長超過19字就離開tooltip
            if ((SetGrid.Width == 195 && TextName.Text.Length > 19)
                || (SetGrid.Width == 171 && TextName.Text.Length > 13))
            {
                // Clearing ToolTipVisable lets an open ToolTipUC's polling timer show its grid, so
                // the tooltip appears after the pointer leaves the text.
                ForToolTipClass.MouseLeave = true;
                ForToolTipClass.ToolTipVisable = false;
            }
        }
        //歷史紀錄文字過長錯誤訊息滑出事件及傳送 -E

        /*
         讀取System.ini是否開啟音樂
         */
        private bool CheckMusicINI()
        {
            // Reads key Switch of section SoundPlayer from System.ini in the same folder as the
            // temp file. A missing file or key reads as an empty string and gives false, and the
            // comparison is case-sensitive, so "on" also gives false.
            INIClass ini = new INIClass();
            var UserAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);//抓使用者appdata路徑
            string FilePath = UserAppDataPath + "\\BRIVERIA\\AEGIS\\System.ini";//System路徑
            ini.IniFile(FilePath);
            string MusicIniString = ini.IniReadValue("SoundPlayer", "Switch");//抓System.ini裡面Music的值
            if (MusicIniString != "ON")
                return false;
            else
                return true;
        }
        //讀取System.ini是否開啟音樂  -E

    }
}
