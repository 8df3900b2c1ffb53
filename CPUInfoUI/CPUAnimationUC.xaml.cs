/*
 * Runs a staged WPF grow-in animation across the control's grids and fills its text blocks with
 * processor details. RepeatAnimation starts the timed animations, then loads data one of two ways:
 * if the hidden CPUID.ini under local application data does not exist, CPUIDFunction queries
 * CPUIDLibraryClass and WriteCPUInfomationToINI saves the shown text; otherwise
 * ReadCPUInfomationFormINI restores the text from that file. Either path sets the shared
 * CPUManufacturer field, which RepeatAnimation then reads to shift four elements for "AMD". When
 * the title animation completes, Music1End plays a sound, but only if both ForMusicClass.Music and
 * the System.ini switch allow it.
 */
using System;
using CPUInfoLibrary;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CPUInfoUI
{

    public partial class CPUAnimationUC : UserControl
    {
        /// <summary>
        /// One player is kept for the control's lifetime, and each Music1End call reopens the same
        /// file on it.
        /// </summary>
        private MediaPlayer MediaPlayer2 = new MediaPlayer();
        /// <summary>
        /// Holds "AMD" or "Intel" after CPUIDFunction, or whatever the INI stores after
        /// ReadCPUInfomationFormINI; it is null until one of them runs.
        /// </summary>
        string CPUManufacturer;
        
        public CPUAnimationUC()
        {
            InitializeComponent();
            // IniInitial has to run before Translate because it sets the language file path that
            // Translate reads. Its bool result is ignored, and Translate's default value is the
            // key itself, so an unmatched key shows as the English text.
            Multi_Language.IniInitial();
            CPUInfoText.Text = Multi_Language.Translate("CPU Information");            
        }

        public void RepeatAnimation()
        {
            DoubleAnimation height = new DoubleAnimation();
            DoubleAnimation Width = new DoubleAnimation();
            DoubleAnimation BackWidth = new DoubleAnimation();
            DoubleAnimation TagWidth = new DoubleAnimation();

            // This local named Width hides the control's own Width property inside this method.
            Width.From = 0;
            Width.To = 526;
            Width.BeginTime = TimeSpan.FromSeconds(0.0);
            Width.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            LineTopGrid.BeginAnimation(Grid.WidthProperty, Width);

            height.From = 0;
            height.To = 347;
            height.BeginTime = TimeSpan.FromSeconds(0.2);
            height.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            LineMiddleGrid.BeginAnimation(Grid.HeightProperty, height);

            // The same animation object is reused for the bottom line with a 0.4 s start, so the
            // bottom line follows the top line and the middle height in sequence.
            Width.From = 0;
            Width.To = 526;
            Width.BeginTime = TimeSpan.FromSeconds(0.4);
            Width.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            LineDownGrid.BeginAnimation(Grid.WidthProperty, Width);

            BackWidth.From = 50;
            BackWidth.To = 526;
            BackWidth.BeginTime = TimeSpan.FromSeconds(0.6);
            BackWidth.Duration = new Duration(TimeSpan.FromSeconds(0.8));           
            BackGrid.BeginAnimation(Grid.WidthProperty, BackWidth);

            // The title grids start at 495 rather than 50, so over the same 0.8 s they grow only
            // the last 31 units to 526. The Completed handler attached here is what triggers the
            // sound.
            BackWidth.From = 495;
            BackWidth.To = 526;
            BackWidth.Completed += Music1End;
            BackWidth.BeginTime = TimeSpan.FromSeconds(0.6);
            BackWidth.Duration = new Duration(TimeSpan.FromSeconds(0.8));       
            TitleGrid.BeginAnimation(Grid.WidthProperty, BackWidth);
            OutSideTitleGrid.BeginAnimation(Grid.WidthProperty, BackWidth);

            // If the file exists, cached values are shown instead of querying the processor again,
            // and nothing here rewrites the file once it is present. The same path is built in
            // WriteCPUInfomationToINI and ReadCPUInfomationFormINI.
            if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BRIVERIA\\AEGIS\\CPUID.ini"))
                CPUIDFunction();
            else
                ReadCPUInfomationFormINI();


            // This check runs after both load paths, so CPUManufacturer is already set. The
            // margins are only moved for AMD and are never reset here.
            if (CPUManufacturer == "AMD")
            {
                Processor_CPU.Margin = new Thickness(109, 118, 0, 0);
                Processor_Socket.Margin = new Thickness(109, 97, 0, 0);
                SpecificationTEXT.Margin = new Thickness(0, 118, 427, 0);
                PackageTEXT.Margin = new Thickness(0, 97, 427, 0);
            }

            // TagGrid1 and RAMGrid grow from 420, while TagGrid2 and CPUInfoGrid grow from 0; all
            // four reach 526 over 1 s.
            TagWidth.From = 420;
            TagWidth.To = 526;
            TagWidth.BeginTime = TimeSpan.FromSeconds(1.4);
            TagWidth.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            TagGrid1.BeginAnimation(Grid.WidthProperty, TagWidth);

            TagWidth.From = 0;
            TagWidth.To = 526;
            TagWidth.BeginTime = TimeSpan.FromSeconds(1.4);
            TagWidth.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            TagGrid2.BeginAnimation(Grid.WidthProperty, TagWidth);

            TagWidth.From = 0;
            TagWidth.To = 526;
            TagWidth.BeginTime = TimeSpan.FromSeconds(1.4);
            TagWidth.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            CPUInfoGrid.BeginAnimation(Grid.WidthProperty, TagWidth);

            TagWidth.From = 420;
            TagWidth.To = 526;
            TagWidth.BeginTime = TimeSpan.FromSeconds(1.4);
            TagWidth.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            RAMGrid.BeginAnimation(Grid.WidthProperty, TagWidth);
        }

        //Play music
        private void Music1End(object sender, EventArgs e)
        {
            // Because of the && short-circuit, System.ini is only read when ForMusicClass.Music is
            // true.
            if (ForMusicClass.Music == true && CheckMusicINI() == true)
            {
                // A siteoforigin pack URI resolves against the application's launch location, so
                // the wav must exist on disk there rather than as an embedded resource.
                MediaPlayer2.Open(new Uri("pack://siteoforigin:,,,/CPUID/resource/Music/CPUInformationShow2.wav"));
                MediaPlayer2.Play();
            }
        }

        //Read CPU Information and Save as INI
        public void CPUIDFunction()
        {
            CPUInfoClass cpu;
            // Every member used below is assigned straight into a text block, so the writer can
            // later save the text block contents as they are.
            cpu = CPUIDLibraryClass.CPUInformationFunction();
            Processor_OS.Text = cpu.Manufacturer;             //------------Processor OS
            Processor_Info.Text = cpu.Caption;                //------------Processor Caption
            Processor_CPU.Text = cpu.Name;                    //------------Processor CPU
            Processor_Socket.Text = cpu.SocketDesignation;    //------------Processor Socket

            //Processor InstructionSet
            String ProInstructionSet = "";
            // Any processor that is not flagged AMD is labeled Intel.
            if (cpu.InstructionsSet.AMDcpu == true) 
                CPUManufacturer = "AMD";
            else
                CPUManufacturer = "Intel";

            // MMX opens the list without a separator and every later flag appends ", name". For
            // example, MMX with ExtendedMMX plus SSE and SSE2 yields "MMX(+), SSE, SSE2".
            if (cpu.InstructionsSet.MMX == true && cpu.InstructionsSet.ExtendedMMX == true) 
                ProInstructionSet = "MMX(+)";
            else if (cpu.InstructionsSet.MMX == true && cpu.InstructionsSet.ExtendedMMX == false) 
                ProInstructionSet = "MMX";
            if (cpu.InstructionsSet.SSE == true) 
                ProInstructionSet = ProInstructionSet + ", SSE";
            if (cpu.InstructionsSet.SSE2 == true) 
                ProInstructionSet = ProInstructionSet + ", SSE2";
            if (cpu.InstructionsSet.SSE3 == true) 
                ProInstructionSet = ProInstructionSet + ", SSE3";
            if (cpu.InstructionsSet.SSSE3 == true) 
                ProInstructionSet = ProInstructionSet + ", SSSE3";
            if (cpu.InstructionsSet.SSE41 == true) 
                ProInstructionSet = ProInstructionSet + ", SSE4.1";
            if (cpu.InstructionsSet.SSE42 == true) 
                ProInstructionSet = ProInstructionSet + ", SSE4.2";
            // SSE4A and XOP are listed only when the AMD flag is also set, whereas FMA4, AMD-V and
            // the 3DNow flags are listed whenever they are true.
            if (cpu.InstructionsSet.AMDcpu == true && cpu.InstructionsSet.SSE4A == true) 
                ProInstructionSet = ProInstructionSet + ", SSE4A";
            // The one EM64T flag is labeled x86-64 for AMD and EM64T otherwise.
            if (cpu.InstructionsSet.EM64T == true)
                if (cpu.InstructionsSet.AMDcpu == true)
                    ProInstructionSet = ProInstructionSet + ", x86-64";
                else
                    ProInstructionSet = ProInstructionSet + ", EM64T";
            if (cpu.InstructionsSet.VTX == true) 
                ProInstructionSet = ProInstructionSet + ", VT-x";
            if (cpu.InstructionsSet.AES == true) 
                ProInstructionSet = ProInstructionSet + ", AES";
            if (cpu.InstructionsSet.AVX == true) 
                ProInstructionSet = ProInstructionSet + ", AVX";
            if (cpu.InstructionsSet.AVX2 == true) 
                ProInstructionSet = ProInstructionSet + ", AVX2";
            if (cpu.InstructionsSet.AMDcpu == true && cpu.InstructionsSet.XOP == true) 
                ProInstructionSet = ProInstructionSet + ", XOP";
            if (cpu.InstructionsSet.FMA3 == true) 
                ProInstructionSet = ProInstructionSet + ", FMA3";
            if (cpu.InstructionsSet.FMA4 == true) 
                ProInstructionSet = ProInstructionSet + ", FMA4";
            if (cpu.InstructionsSet.AMDV == true) 
                ProInstructionSet = ProInstructionSet + ", AMD-V";
            if (cpu.InstructionsSet.ThreeDNow == true) 
                ProInstructionSet = ProInstructionSet + ", 3DNow!";
            if (cpu.InstructionsSet.Extended3DNow == true)
                ProInstructionSet = ProInstructionSet + ", Extended 3DNow!";
            Processor_InstSet.Text = ProInstructionSet;       //------------Processor InstructionSet

            Processor_Series.Text = cpu.Family;               //------------Processor Series
            Processor_Type.Text = cpu.Model;                  //------------Processor Type
            Processor_Step.Text = cpu.SteppingID;             //------------Processor Step
            Processor_ExSeries.Text = cpu.ExtendedFamily;     //------------Processor ExSeries
            Processor_ExType.Text = cpu.Extendedmodel;        //------------Processor ExType
            RAM_L1Info.Text = cpu.Cache1Data;                 //------------Cache 1 Size Data
            RAM_L1Inst.Text = cpu.Cache1Inst;                 //------------Cache 1 Size Inst
            RAM_L2.Text = cpu.Cache2Size;                     //------------Cache 2 Size
            // An empty L3 value hides both its label and its value; the text is still assigned
            // below, and nothing here makes them visible again.
            if (cpu.Cache3Size == "")
            {
                L3.Visibility = System.Windows.Visibility.Hidden;
                RAM_L3.Visibility = System.Windows.Visibility.Hidden;
            }
            RAM_L3.Text = cpu.Cache3Size;                     //------------Cache 3 Size

            // The "GHz" suffix is added to MaxClockSpeed as it is, so the cached INI stores the
            // suffixed text.
            CPU_thread.Text = cpu.MaxClockSpeed + "GHz";      //------------Processor MaxClockSpeed

            // This call must come last, because the writer reads the text blocks rather than the
            // cpu object.
            WriteCPUInfomationToINI();                        //----Write CPU Information to INI
        }

        //---Write CPU Information to INI
        public void WriteCPUInfomationToINI()
        {
            // Every key is written under the "CPU Infomation" section, which must match the
            // section and key names that ReadCPUInfomationFormINI uses.
            string inipath;
            INIClass ini = new INIClass();
            inipath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BRIVERIA\\AEGIS\\CPUID.ini";
            ini.IniFile(inipath);
            ini.IniWriteValue("CPU Infomation", "Processor_Manufacturer", CPUManufacturer);
            ini.IniWriteValue("CPU Infomation", "Processor_OS", Processor_OS.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_Info", Processor_Info.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_CPU", Processor_CPU.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_Socket", Processor_Socket.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_InstSet", Processor_InstSet.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_Series", Processor_Series.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_Type", Processor_Type.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_Step", Processor_Step.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_ExSeries", Processor_ExSeries.Text);
            ini.IniWriteValue("CPU Infomation", "Processor_ExType", Processor_ExType.Text);
            ini.IniWriteValue("CPU Infomation", "RAM_L1Info", RAM_L1Info.Text);
            ini.IniWriteValue("CPU Infomation", "RAM_L1Inst", RAM_L1Inst.Text);
            ini.IniWriteValue("CPU Infomation", "RAM_L2", RAM_L2.Text);
            ini.IniWriteValue("CPU Infomation", "RAM_L3", RAM_L3.Text);
            ini.IniWriteValue("CPU Infomation", "CPU_thread", CPU_thread.Text);
            // File.SetAttributes replaces all existing attributes, leaving the file with Hidden
            // only.
            File.SetAttributes(inipath, FileAttributes.Hidden);
        }

        /// <summary>
        /// Restores the same keys that WriteCPUInfomationToINI saves. The hidden state of L3 is not
        /// stored, so it is worked out again from the restored text.
        /// </summary>
        public void ReadCPUInfomationFormINI()
        {
            INIClass ini = new INIClass();
            ini.IniFile(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BRIVERIA\\AEGIS\\CPUID.ini");
            // CPUManufacturer comes back as it was written, normally "AMD" or "Intel", and
            // RepeatAnimation depends on this value.
            CPUManufacturer = ini.IniReadValue("CPU Infomation", "Processor_Manufacturer");
            Processor_OS.Text = ini.IniReadValue("CPU Infomation", "Processor_OS");
            Processor_Info.Text = ini.IniReadValue("CPU Infomation", "Processor_Info");
            Processor_CPU.Text = ini.IniReadValue("CPU Infomation", "Processor_CPU");
            Processor_Socket.Text = ini.IniReadValue("CPU Infomation", "Processor_Socket");
            Processor_InstSet.Text = ini.IniReadValue("CPU Infomation", "Processor_InstSet");
            Processor_Series.Text = ini.IniReadValue("CPU Infomation", "Processor_Series");
            Processor_Type.Text = ini.IniReadValue("CPU Infomation", "Processor_Type");
            Processor_Step.Text = ini.IniReadValue("CPU Infomation", "Processor_Step");
            Processor_ExSeries.Text = ini.IniReadValue("CPU Infomation", "Processor_ExSeries");
            Processor_ExType.Text = ini.IniReadValue("CPU Infomation", "Processor_ExType");
            RAM_L1Info.Text = ini.IniReadValue("CPU Infomation", "RAM_L1Info");
            RAM_L1Inst.Text = ini.IniReadValue("CPU Infomation", "RAM_L1Inst");
            RAM_L2.Text = ini.IniReadValue("CPU Infomation", "RAM_L2");
            RAM_L3.Text = ini.IniReadValue("CPU Infomation", "RAM_L3");
            CPU_thread.Text = ini.IniReadValue("CPU Infomation", "CPU_thread");

            if (RAM_L3.Text == "")
            {
                L3.Visibility = Visibility.Hidden;
                RAM_L3.Visibility = Visibility.Hidden;
            }
        }

        //---------ReadMusicINI
        private bool CheckMusicINI()
        {
            INIClass ini = new INIClass();
            string inipath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BRIVERIA\\AEGIS\\System.ini";
            ini.IniFile(inipath);
            // Only the exact, case-sensitive text "ON" enables music; any other value for this key
            // gives false.
            string ON_MUSIC = ini.IniReadValue("SoundPlayer", "Switch");
            if (ON_MUSIC != "ON")
                return false;
            else
                return true;
        }
    }
}
