// Stand-in for the monitoring service outside this code, which reads the machine's sensors and
// writes the readings that Aegis, its gadgets and AegisGadget read from
// %LOCALAPPDATA%\BRIVERIA\AEGIS\. It writes System.ini with [System] finish=1 and, about once a
// second, the CPU, memory and network readings that .NET gives on every OS (it has no per-core
// figures, so each core shows the total load). The temperature, voltage and fan sensors, the
// turbo levels and the sound switch are plain values, written only where missing, so what the
// apps write (SoundPlayer, MainButtonOpenState, sensors' Enable, Alert and thresholds) is kept.
// It also writes Default.ini (the factory sensor settings) and appends to alert.ini when a sensor
// whose Alert is 1 passes its threshold. Stop it with Ctrl+C.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace SystemMonitor
{
    class Program
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, uint size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        // Section, key and value of each sensor entry; Current is refreshed, the rest kept.
        static readonly string[][] Sensors =
        {
            new[] { "Temperature-0", "Name=CPU", "Current=45", "Enable=1", "Alert=1", "Default=80", "Threshold=20", "ThresholdHigh=100" },
            new[] { "Temperature-1", "Name=System", "Current=38", "Enable=1", "Alert=1", "Default=70", "Threshold=20", "ThresholdHigh=90" },
            new[] { "Voltage-0", "Name=CPU Core", "Current=1200", "Enable=1", "Alert=1", "Default_High=1450", "Default_Low=900", "Threshold=800", "ThresholdHigh=1600" },
            new[] { "Voltage-1", "Name=+12V", "Current=12096", "Enable=1", "Alert=0", "Default_High=13200", "Default_Low=10800", "Threshold=10000", "ThresholdHigh=14000" },
            new[] { "Speed-0", "Name=CPU Fan", "Current=1500", "Enable=1", "Alert=1", "Default=600", "Threshold=0", "ThresholdHigh=3000" },
            new[] { "Speed-1", "Name=Chassis Fan", "Current=1100", "Enable=1", "Alert=0", "Default=400", "Threshold=0", "ThresholdHigh=2500" },
        };

        static readonly string[][] Settings =
        {
            new[] { "Temperature", "Count=2", "unit=0" },
            new[] { "Voltage", "Count=2" },
            new[] { "Speed", "Count=2" },
            new[] { "Turbo Gear", "count=3", "0=Standard", "1=Turbo", "2=Extreme" },
            new[] { "SoundPlayer", "Switch=OFF" },
        };

        static string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        static string Folder = LocalAppData + "\\BRIVERIA\\AEGIS\\";
        static string SystemIni = Folder + "System.ini";
        static Dictionary<int, TimeSpan> ProcessTimes = new Dictionary<int, TimeSpan>();
        static HashSet<string> Passed = new HashSet<string>();
        static long LastRx = -1, LastTx = -1, MaxRate = 0;

        static void Main()
        {
            Directory.CreateDirectory(Path.Combine(LocalAppData, "BRIVERIA", "AEGIS"));
            foreach (string[] entry in Settings)
            {
                WriteEntry(Folder + "Default.ini", entry, false);
                WriteEntry(SystemIni, entry, true);
            }
            foreach (string[] entry in Sensors)
            {
                WriteEntry(Folder + "Default.ini", entry, false);
                WriteEntry(SystemIni, entry, true);
            }

            Console.WriteLine("Writing " + SystemIni + " every second; Ctrl+C stops.");
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                double seconds = clock.Elapsed.TotalSeconds;
                clock.Restart();
                WriteReadings(seconds);
                CheckAlerts();
                WritePrivateProfileString("System", "finish", "1", SystemIni);
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Writes every key=value of the entry; onlyMissing keeps a value already in the file.
        /// </summary>
        static void WriteEntry(string file, string[] entry, bool onlyMissing)
        {
            for (int i = 1; i < entry.Length; i++)
            {
                string[] pair = entry[i].Split('=', 2);
                if (!onlyMissing || "\u0001" == Read(entry[0], pair[0], "\u0001"))
                {
                    WritePrivateProfileString(entry[0], pair[0], pair[1], file);
                }
            }
        }

        static string Read(string section, string key, string def)
        {
            StringBuilder value = new StringBuilder(256);
            GetPrivateProfileString(section, key, def, value, 256, SystemIni);
            return value.ToString();
        }

        static void WriteReadings(double seconds)
        {
            // CPU load: the processor time all processes used since the last pass, over the time
            // all cores had; stored as percent x 1000.
            TimeSpan used = TimeSpan.Zero;
            Dictionary<int, TimeSpan> times = new Dictionary<int, TimeSpan>();
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    TimeSpan total = process.TotalProcessorTime;
                    TimeSpan last;
                    if (ProcessTimes.TryGetValue(process.Id, out last) && total >= last)
                    {
                        used += total - last;
                    }
                    times[process.Id] = total;
                }
                catch (Exception)
                {
                }
                process.Dispose();
            }
            ProcessTimes = times;
            int cores = Environment.ProcessorCount;
            long load = (long)Math.Min(100000, used.TotalSeconds / (seconds * cores) * 100000);
            WritePrivateProfileString("System", "Core Count", cores.ToString(), SystemIni);
            for (int k = 0; k < cores; k++)
            {
                WritePrivateProfileString("System", "Core" + k + " Loading", load.ToString(), SystemIni);
            }
            WritePrivateProfileString("System", "CPU Loading", load.ToString(), SystemIni);

            // Memory in KB.
            // The figures are those of the last collection, so one is made first.
            GC.Collect(0);
            GCMemoryInfo memory = GC.GetGCMemoryInfo();
            WritePrivateProfileString("System", "Memory Total", (memory.TotalAvailableMemoryBytes / 1024).ToString(), SystemIni);
            WritePrivateProfileString("System", "Memory Available", ((memory.TotalAvailableMemoryBytes - memory.MemoryLoadBytes) / 1024).ToString(), SystemIni);

            // Network in bits per second over all interfaces.
            long rx = 0, tx = 0;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                try
                {
                    IPInterfaceStatistics statistics = nic.GetIPStatistics();
                    rx += statistics.BytesReceived;
                    tx += statistics.BytesSent;
                }
                catch (Exception)
                {
                }
            }
            long rxRate = (LastRx < 0) ? 0 : (long)(Math.Max(0, rx - LastRx) * 8 / seconds);
            long txRate = (LastTx < 0) ? 0 : (long)(Math.Max(0, tx - LastTx) * 8 / seconds);
            LastRx = rx;
            LastTx = tx;
            MaxRate = Math.Max(MaxRate, Math.Max(rxRate, txRate));
            WritePrivateProfileString("System", "Network rx", rxRate.ToString(), SystemIni);
            WritePrivateProfileString("System", "Network tx", txRate.ToString(), SystemIni);
            WritePrivateProfileString("System", "Max", MaxRate.ToString(), SystemIni);

            foreach (string[] entry in Sensors)
            {
                WritePrivateProfileString(entry[0], "Current", entry[2].Substring("Current=".Length), SystemIni);
            }
        }

        /// <summary>
        /// A sensor passes its threshold when a temperature is above Default, a voltage outside
        /// Default_Low..Default_High, or a fan below Default; each pass is logged once.
        /// </summary>
        static void CheckAlerts()
        {
            foreach (string[] entry in Sensors)
            {
                string section = entry[0];
                double current = Number(section, "Current");
                bool passed;
                string text;
                if (section.StartsWith("Voltage"))
                {
                    passed = current > Number(section, "Default_High") || current < Number(section, "Default_Low");
                    text = (current / 1000).ToString() + " V outside " + (Number(section, "Default_Low") / 1000).ToString() + " - " + (Number(section, "Default_High") / 1000).ToString() + " V";
                }
                else if (section.StartsWith("Speed"))
                {
                    passed = current < Number(section, "Default");
                    text = current.ToString() + " RPM below " + Number(section, "Default").ToString() + " RPM";
                }
                else
                {
                    passed = current > Number(section, "Default");
                    text = current.ToString() + " over " + Number(section, "Default").ToString();
                }

                if (passed && "1" == Read(section, "Alert", "0") && Passed.Add(section))
                {
                    string alertIni = Folder + "alert.ini";
                    StringBuilder value = new StringBuilder(32);
                    GetPrivateProfileString("main", "count", "0", value, 32, alertIni);
                    int count = int.Parse(value.ToString()) + 1;
                    WritePrivateProfileString(count.ToString(), "Item", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "  " + Read(section, "Name", section) + " " + text, alertIni);
                    WritePrivateProfileString("main", "count", count.ToString(), alertIni);
                }
                else if (!passed)
                {
                    Passed.Remove(section);
                }
            }
        }

        static double Number(string section, string key)
        {
            double value = 0;
            double.TryParse(Read(section, key, "0"), out value);
            return value;
        }
    }
}
