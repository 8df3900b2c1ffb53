/*
 * A 3D logo control that stays hidden until it is made visible, and can start a looping rotation
 * storyboard taken from its resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Media.Animation;

namespace Aegis.Controls
{
    /// <summary>
    /// LogoPyramid.xaml 的互動邏輯
    /// </summary>
    public partial class LogoPyramid : UserControl
    {
        private Storyboard m_rotationAnimation;

        /// <summary>
        /// The grid is hidden at construction; Visible3DIcon or StartRotationAnimation shows it.
        /// </summary>
        public LogoPyramid()
        {
            InitializeComponent();

            // Indicates grid be hiding.
            MainGrid.Visibility = Visibility.Hidden;

            m_rotationAnimation = null;
        }

        public bool Visible3DIcon()
        {
            try
            {
                MainGrid.Visibility = Visibility.Visible;

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public bool StartRotationAnimation()
        {
            try
            {
                // Looked up on each call; if the resource is missing, the method returns false and
                // the grid stays hidden.
                m_rotationAnimation = this.FindResource("RotateLogoAnimationSB") as Storyboard;
                if (null == m_rotationAnimation)
                {
                    return false;
                }

                MainGrid.Visibility = Visibility.Visible;
                m_rotationAnimation.Begin();

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
