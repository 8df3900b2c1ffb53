namespace AEGIS_Performance
{
    /// <summary>
    /// Sample history of one chart: Count series of TotalTime + 1 points each. Slot TotalTime
    /// holds the newest sample and slot 0 the oldest; X runs evenly from 0 to W_BG.
    /// </summary>
    public class PerformanceData
    {
        public int TotalTime;
        public double W_BG;
        public double H_BG;
        public double _Max;
        public int Count;
        /// <summary>
        /// Pixels per unit of the charted value, H_BG over the maximum.
        /// </summary>
        public double Unit_distance;
        public double[,] X_Point;
        public double[,] Y_Point;

        public PerformanceData(int totalTime, double w_BG, double h_BG, double max, int count)
        {
            TotalTime = totalTime;
            W_BG = w_BG;
            H_BG = h_BG;
            Count = (count > 0) ? count : 0;
            X_Point = new double[Count, TotalTime + 1];
            Y_Point = new double[Count, TotalTime + 1];
            changeMax(max);
        }

        /// <summary>
        /// For charts that store pixel heights: every sample starts on the baseline H_BG.
        /// </summary>
        public void InitData()
        {
            InitPoints(H_BG);
        }

        /// <summary>
        /// For charts that store raw rates and scale them when drawn: every sample starts at 0.
        /// </summary>
        public void InitData_DynamicScale()
        {
            InitPoints(0);
        }

        /// <summary>
        /// Shifts every series one slot toward 0 after a draw, so the next sample goes into slot
        /// TotalTime; the oldest sample drops out.
        /// </summary>
        public void MoveDate()
        {
            for (int k = 0; k < Count; k++)
            {
                for (int i = 0; i < TotalTime; i++)
                {
                    Y_Point[k, i] = Y_Point[k, i + 1];
                }
            }
        }

        public void changeMax(double max)
        {
            _Max = max;
            Unit_distance = H_BG / max;
        }

        void InitPoints(double y)
        {
            for (int k = 0; k < Count; k++)
            {
                for (int i = 0; i <= TotalTime; i++)
                {
                    X_Point[k, i] = W_BG * i / TotalTime;
                    Y_Point[k, i] = y;
                }
            }
        }
    }
}
