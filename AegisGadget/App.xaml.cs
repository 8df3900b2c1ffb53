using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AegisGadget
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held in a static field so the handle stays open while this process lives.
        /// </summary>
        private static readonly Semaphore singleInstanceWatcher_;
        private static readonly bool createdNew_;

        /// <summary>
        /// The named semaphore is system-wide and keyed on the assembly name, so a second process
        /// finds it already created and exits before any window opens.
        /// </summary>
        static App()
        {
            // Only allow a single instance of the application to  run.
            singleInstanceWatcher_ = new Semaphore(
                0, 1, Assembly.GetExecutingAssembly().GetName().Name, out createdNew_);

            if (!createdNew_)
            {
                System.Environment.Exit(-1);
            }
        }
    }
}
