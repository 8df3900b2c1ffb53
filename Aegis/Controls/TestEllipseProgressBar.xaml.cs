/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
namespace Aegis.Controls {
    
    
    /// <summary>
    /// TestEllipseProgressBar
    /// </summary>
    public partial class TestEllipseProgressBar : System.Windows.Controls.UserControl {
		public TestEllipseProgressBar()
		{
			this.InitializeComponent();
		}
    }
}
