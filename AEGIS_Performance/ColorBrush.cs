/*
 * Builds the chart brushes into static fields that drawing code reads; every field stays null
 * until SetColorBrushData runs, and each call replaces all five with new brush objects.
 */
using System.Windows.Media;

namespace AEGIS_Performance
{
    /// <summary>
    /// Brushes of the charts, in the gadget's cyan palette. SetColorBrushData must run before the
    /// first draw.
    /// </summary>
    public static class ColorBrush
    {
        public static Brush CPUBrush;
        public static Brush Internetsquare;
        public static Brush InternetLineBrush;
        public static Brush MemoryBrushShadowL;
        public static Brush MemoryBrushShadowD;

        public static void SetColorBrushData()
        {
            // Vertical fade from (0.5,0) at the top to (0.5,1) at the bottom: the same RGB drops
            // from alpha 178 (about 70%) to 25 (about 10%).
            LinearGradientBrush cpu = new LinearGradientBrush();
            cpu.StartPoint = new System.Windows.Point(0.5, 0);
            cpu.EndPoint = new System.Windows.Point(0.5, 1);
            cpu.GradientStops.Add(new GradientStop(Color.FromArgb(178, 34, 213, 255), 0));
            cpu.GradientStops.Add(new GradientStop(Color.FromArgb(25, 34, 213, 255), 1));
            CPUBrush = cpu;
            Internetsquare = new SolidColorBrush(Color.FromArgb(255, 34, 213, 255));
            InternetLineBrush = new SolidColorBrush(Color.FromArgb(127, 34, 213, 255));
            MemoryBrushShadowL = new SolidColorBrush(Color.FromArgb(102, 34, 213, 255));
            // Unlike the other four, this shadow uses a darker RGB, at the same alpha 102 as its
            // light partner.
            MemoryBrushShadowD = new SolidColorBrush(Color.FromArgb(102, 10, 64, 77));
        }
    }
}
