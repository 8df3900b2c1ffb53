using System;
using System.Windows;
using System.Windows.Controls;

namespace CPUInfoUI
{
    /// <summary>
    /// The gadget that the host loads: it hosts the CPU information panel and answers the host's
    /// command codes.
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false for an unknown code, or when show gets an arg that is not a bool.
        /// </summary>
        public bool Command(uint commandid, object arg)
        {
            try
            {
                switch (commandid)
                {
                    case 0x00010001:  //initialize
                        return true;
                    case 0x00010002:  //show
                        // The flag gates the show sound, as in the alert gadget.
                        ForMusicClass.Music = (bool)arg;
                        MainGrid.Visibility = Visibility.Visible;
                        CPUAnimation.RepeatAnimation();
                        return true;
                    case 0x00010003:  //hide
                        MainGrid.Visibility = Visibility.Hidden;
                        return true;
                    case 0x00010004:  //destroy
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
