// Stand-in for the Thriple library's ContentControl3D, which no registry serves: a content
// control with a front (Content) and a back (BackContent) side that Rotate turns between. It
// shows one side at a time and draws no 3D turn.
using System.Windows;
using System.Windows.Controls;

namespace Thriple.Controls
{
    public class ContentControl3D : ContentControl
    {
        public static readonly DependencyProperty BackContentProperty = DependencyProperty.Register("BackContent", typeof(object), typeof(ContentControl3D));

        private object m_frontContent = null;

        public object BackContent
        {
            get { return GetValue(BackContentProperty); }
            set { SetValue(BackContentProperty, value); }
        }

        public bool IsFrontInView
        {
            get { return null == m_frontContent; }
        }

        /// <summary>
        /// Turns to the other side: the back side when the front is in view, and back again.
        /// </summary>
        public void Rotate()
        {
            if (IsFrontInView)
            {
                m_frontContent = Content;
                Content = BackContent;
            }
            else
            {
                Content = m_frontContent;
                m_frontContent = null;
            }
        }
    }
}
