// Replacement for the CPU information library, which no registry serves. It reads what the
// processor reports about itself through CPUID and, on Windows, takes from Win32_Processor what
// CPUID does not tell; a field neither can fill stays empty.
using System;
using System.Management;
using System.Runtime.Intrinsics.X86;

namespace CPUInfoLibrary
{
    public class InstructionsSetClass
    {
        public bool AMDcpu, MMX, ExtendedMMX, SSE, SSE2, SSE3, SSSE3, SSE41, SSE42, SSE4A, EM64T, VTX, AES, AVX, AVX2, XOP, FMA3, FMA4, AMDV, ThreeDNow, Extended3DNow;
    }

    public class CPUInfoClass
    {
        public string Manufacturer = "", Caption = "", Name = "", SocketDesignation = "";
        public string Family = "", Model = "", SteppingID = "", ExtendedFamily = "", Extendedmodel = "";
        public string Cache1Data = "", Cache1Inst = "", Cache2Size = "", Cache3Size = "";
        /// <summary>
        /// In GHz, without the unit.
        /// </summary>
        public string MaxClockSpeed = "";
        public InstructionsSetClass InstructionsSet = new InstructionsSetClass();
    }

    public class CPUIDLibraryClass
    {
        public static CPUInfoClass CPUInformationFunction()
        {
            CPUInfoClass cpu = new CPUInfoClass();
            try
            {
                if (X86Base.IsSupported)
                {
                    ReadCpuId(cpu);
                }
                if (OperatingSystem.IsWindows())
                {
                    ReadWin32Processor(cpu);
                }
            }
            catch (Exception)
            {
            }

            return cpu;
        }

        static void ReadCpuId(CPUInfoClass cpu)
        {
            var leaf0 = X86Base.CpuId(0, 0);
            int maxLeaf = leaf0.Eax;
            cpu.Manufacturer = Text(leaf0.Ebx) + Text(leaf0.Edx) + Text(leaf0.Ecx);
            bool amd = "AuthenticAMD" == cpu.Manufacturer;
            int maxExtLeaf = X86Base.CpuId(unchecked((int)0x80000000), 0).Eax;

            var leaf1 = X86Base.CpuId(1, 0);
            int family = (leaf1.Eax >> 8) & 0xF, model = (leaf1.Eax >> 4) & 0xF;
            int extFamily = (leaf1.Eax >> 20) & 0xFF, extModel = (leaf1.Eax >> 16) & 0xF;
            cpu.Family = family.ToString("X");
            cpu.Model = model.ToString("X");
            cpu.SteppingID = (leaf1.Eax & 0xF).ToString("X");
            cpu.ExtendedFamily = (0xF == family ? family + extFamily : family).ToString("X");
            cpu.Extendedmodel = (0xF == family || 0x6 == family ? (extModel << 4) + model : model).ToString("X");

            (int Eax, int Ebx, int Ecx, int Edx) leaf7 = (maxLeaf >= 7) ? X86Base.CpuId(7, 0) : (0, 0, 0, 0);
            (int Eax, int Ebx, int Ecx, int Edx) ext1 = (maxExtLeaf >= unchecked((int)0x80000001)) ? X86Base.CpuId(unchecked((int)0x80000001), 0) : (0, 0, 0, 0);
            InstructionsSetClass set = cpu.InstructionsSet;
            set.AMDcpu = amd;
            set.MMX = Bit(leaf1.Edx, 23);
            set.ExtendedMMX = amd && Bit(ext1.Edx, 22);
            set.SSE = Bit(leaf1.Edx, 25);
            set.SSE2 = Bit(leaf1.Edx, 26);
            set.SSE3 = Bit(leaf1.Ecx, 0);
            set.SSSE3 = Bit(leaf1.Ecx, 9);
            set.SSE41 = Bit(leaf1.Ecx, 19);
            set.SSE42 = Bit(leaf1.Ecx, 20);
            set.SSE4A = Bit(ext1.Ecx, 6);
            set.EM64T = Bit(ext1.Edx, 29);
            set.VTX = Bit(leaf1.Ecx, 5);
            set.AES = Bit(leaf1.Ecx, 25);
            set.AVX = Bit(leaf1.Ecx, 28);
            set.AVX2 = Bit(leaf7.Ebx, 5);
            set.XOP = Bit(ext1.Ecx, 11);
            set.FMA3 = Bit(leaf1.Ecx, 12);
            set.FMA4 = Bit(ext1.Ecx, 16);
            set.AMDV = Bit(ext1.Ecx, 2);
            set.ThreeDNow = amd && Bit(ext1.Edx, 31);
            set.Extended3DNow = amd && Bit(ext1.Edx, 30);

            if (maxExtLeaf >= unchecked((int)0x80000004))
            {
                string brand = "";
                for (int leaf = unchecked((int)0x80000002); leaf <= unchecked((int)0x80000004); leaf++)
                {
                    var r = X86Base.CpuId(leaf, 0);
                    brand += Text(r.Eax) + Text(r.Ebx) + Text(r.Ecx) + Text(r.Edx);
                }
                cpu.Name = brand.Trim('\0', ' ');
            }

            if (!amd && maxLeaf >= 4)
            {
                // Deterministic cache parameters: one sub-leaf per cache until type 0.
                for (int i = 0; i < 16; i++)
                {
                    var r = X86Base.CpuId(4, i);
                    int type = r.Eax & 0x1F;
                    if (0 == type)
                    {
                        break;
                    }
                    long size = (long)(((r.Ebx >> 22) & 0x3FF) + 1) * (((r.Ebx >> 12) & 0x3FF) + 1) * ((r.Ebx & 0xFFF) + 1) * ((long)r.Ecx + 1);
                    SetCache(cpu, (r.Eax >> 5) & 0x7, type, size / 1024);
                }
            }
            else if (maxExtLeaf >= unchecked((int)0x80000006))
            {
                var l1 = X86Base.CpuId(unchecked((int)0x80000005), 0);
                var l23 = X86Base.CpuId(unchecked((int)0x80000006), 0);
                SetCache(cpu, 1, 1, (l1.Ecx >> 24) & 0xFF);
                SetCache(cpu, 1, 2, (l1.Edx >> 24) & 0xFF);
                SetCache(cpu, 2, 3, (l23.Ecx >> 16) & 0xFFFF);
                SetCache(cpu, 3, 3, (long)((l23.Edx >> 18) & 0x3FFF) * 512);
            }

            if (maxLeaf >= 0x16 && 0 != (X86Base.CpuId(0x16, 0).Ebx & 0xFFFF))
            {
                cpu.MaxClockSpeed = ((X86Base.CpuId(0x16, 0).Ebx & 0xFFFF) / 1000.0).ToString("0.00");
            }
        }

        /// <summary>
        /// Type 1 is data, 2 instruction, 3 unified; a size of 0 KB leaves the field empty.
        /// </summary>
        static void SetCache(CPUInfoClass cpu, int level, int type, long sizeKB)
        {
            if (sizeKB <= 0)
            {
                return;
            }

            string text = (sizeKB >= 1024 && 0 == sizeKB % 1024) ? (sizeKB / 1024) + " MBytes" : sizeKB + " KBytes";
            if (1 == level && 1 == type) cpu.Cache1Data = text;
            else if (1 == level && 2 == type) cpu.Cache1Inst = text;
            else if (2 == level) cpu.Cache2Size = text;
            else if (3 == level) cpu.Cache3Size = text;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        static void ReadWin32Processor(CPUInfoClass cpu)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Manufacturer, Caption, Name, SocketDesignation, MaxClockSpeed FROM Win32_Processor"))
            {
                foreach (ManagementBaseObject processor in searcher.Get())
                {
                    cpu.Caption = Fill(cpu.Caption, processor["Caption"]);
                    cpu.Manufacturer = Fill(cpu.Manufacturer, processor["Manufacturer"]);
                    cpu.Name = Fill(cpu.Name, processor["Name"]);
                    cpu.SocketDesignation = Fill(cpu.SocketDesignation, processor["SocketDesignation"]);
                    if ("" == cpu.MaxClockSpeed && null != processor["MaxClockSpeed"])
                    {
                        cpu.MaxClockSpeed = (Convert.ToDouble(processor["MaxClockSpeed"]) / 1000.0).ToString("0.00");
                    }
                    break;
                }
            }
        }

        static string Fill(string current, object value)
        {
            return ("" == current && null != value) ? value.ToString().Trim() : current;
        }

        static bool Bit(int register, int bit)
        {
            return 0 != ((register >> bit) & 1);
        }

        static string Text(int register)
        {
            return new string(new char[] { (char)(register & 0xFF), (char)((register >> 8) & 0xFF), (char)((register >> 16) & 0xFF), (char)((register >> 24) & 0xFF) });
        }
    }
}
