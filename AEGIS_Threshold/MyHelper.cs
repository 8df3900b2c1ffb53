/*
 * Converts between gauge values and angles: GetAngle scales a value linearly onto a 310-degree
 * sweep, and GetAngleR gives a point's angle in radians about the center (radius, radius + 6).
 */
using System;
using System.Windows;


// 角度计算工具类
namespace AEGIS_Threshold
{
    public static class MyHelper
    {
        // value:当前值
        // maximum: 最大值
        // minimum: 最小值
        public static double GetAngle(double value, double maximum, double minimum)
        {
            double angle = ((value - minimum) / (maximum - minimum)) * 310;
            // Values at or beyond the maximum are capped at 309.999; for example, 100 in the range
            // 0–100 gives 309.999.
            if (angle >= 310)
            {
                angle = 309.999;
            }
            return angle;
        }

        public static double GetAngleR(Point pos, double radius)
        {
            Point _centerPoint = new Point(radius, radius + 6);
            // 直角边1（横）
            double x = _centerPoint.X - pos.X;

            //直角边2 （纵）
            double y = _centerPoint.Y - pos.Y;

            // 斜边（半径）
            double r = Math.Sqrt(x * x + y * y);

            double c = Math.Acos((pos.Y - _centerPoint.Y) / r);

            Console.WriteLine("r:{0},y:{1},angle:{2}.", r, pos.Y, c);
            if (pos.X > radius)
            {
                c = (Math.PI * 2) - c;
            }

            // A point exactly at the center gives r = 0 and a NaN angle, which is returned as 0.
            if (Double.IsNaN(c))
            {
                return 0;
            }
            return c;
        }
    }
}
