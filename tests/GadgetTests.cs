/*
 * Tests of the performance chart buffers, the gauge angle helper, Turbo Gear control and the alert
 * INI reader. Each test writes to its own IniFixture folder. The gadget assembly is referenced
 * under the extern alias so its AegisGadget namespace can be imported.
 */
extern alias gadget;
using System;
using AEGIS_Performance;
using AEGIS_Threshold;
using gadget::AegisGadget;
using Xunit;

namespace Aegis.Tests
{
    public class GadgetTests : IDisposable
    {
        readonly IniFixture ini = new IniFixture();

        public void Dispose()
        {
            ini.Dispose();
        }

        [Fact]
        public void PerformanceDataKeepsNewestInLastSlotAndMovesOlderTowardZero()
        {
            // After InitData, the five x slots run from 0 to 400 in steps of 100, and y starts at
            // 100.
            PerformanceData data = new PerformanceData(4, 400, 100, 100, 2);
            data.InitData();
            Assert.Equal(new double[] { 0, 100, 200, 300, 400 }, new[] { data.X_Point[1, 0], data.X_Point[1, 1], data.X_Point[1, 2], data.X_Point[1, 3], data.X_Point[1, 4] });
            Assert.Equal(100, data.Y_Point[1, 2]);

            // Slot TotalTime (4 here) is the newest. Each MoveDate shifts every row one slot
            // toward 0, so after two moves 10 sits in slot 2 and 30 in slot 3. Row 1's 20 is in
            // slot 2, and slot 1 still holds the initial 100.
            data.Y_Point[0, data.TotalTime] = 10;
            data.Y_Point[1, data.TotalTime] = 20;
            data.MoveDate();
            data.Y_Point[0, data.TotalTime] = 30;
            data.MoveDate();

            Assert.Equal(10, data.Y_Point[0, 2]);
            Assert.Equal(30, data.Y_Point[0, 3]);
            Assert.Equal(20, data.Y_Point[1, 2]);
            Assert.Equal(100, data.Y_Point[0, 1]);
        }

        [Fact]
        public void PerformanceDataRescalesWithChangeMax()
        {
            PerformanceData data = new PerformanceData(53, 391, 104, 1000, 1);
            data.InitData_DynamicScale();
            Assert.Equal(0, data.Y_Point[0, 53]);
            // Unit_distance is 104 / 1000 = 0.104. After changeMax(4000) it becomes 104 / 4000 =
            // 0.026.
            Assert.Equal(0.104, data.Unit_distance, 6);

            data.changeMax(4000);
            Assert.Equal(4000, data._Max);
            Assert.Equal(0.026, data.Unit_distance, 6);
        }

        [Fact]
        public void GetAngleSpreadsTheRangeOver310DegreesAndStopsShortOfTheEnd()
        {
            // The angle is (60 - 20) / (100 - 20) × 310 = 155. A value at or beyond the top gives
            // 309.999, just short of 310.
            Assert.Equal(0, MyHelper.GetAngle(20, 100, 20));
            Assert.Equal(155, MyHelper.GetAngle(60, 100, 20), 6);
            Assert.Equal(309.999, MyHelper.GetAngle(100, 100, 20));
            Assert.Equal(309.999, MyHelper.GetAngle(120, 100, 20));
        }

        [Fact]
        public void TurboGearLevelThatIsSetIsTheOneRead()
        {
            // With count=1, Turbo Gear is unsupported and Initialize fails. LoadModeCount rereads
            // count=3 before the calls that follow. After UnInitialize, ItemValue returns to -1
            // and SetValue fails.
            ini.WriteSystemIni("[Turbo Gear]\ncount=1\n");
            Assert.False(TurboGearControl.IsSupported());
            Assert.False(TurboGearControl.Initialize());

            ini.WriteSystemIni("[Turbo Gear]\ncount=3\n");
            Assert.True(TurboGearControl.LoadModeCount());
            Assert.True(TurboGearControl.IsSupported());
            Assert.True(TurboGearControl.Initialize());
            Assert.True(TurboGearControl.SetValue(2));
            int level = -1;
            Assert.True(TurboGearControl.GetValue(ref level));
            Assert.Equal(2, level);
            Assert.Equal(2, TurboGearControl.ItemValue);

            Assert.True(TurboGearControl.UnInitialize());
            Assert.Equal(-1, TurboGearControl.ItemValue);
            Assert.False(TurboGearControl.SetValue(1));
        }

        [Fact]
        public void AlertIniClassReadsBackWhatItWrites()
        {
            // A later write replaces an earlier one. Lookups ignore the case of the section name
            // and spaces around the key. A missing key or section reads as "".
            AlertUI.INIClass iniClass = new AlertUI.INIClass();
            iniClass.IniFile(ini.Folder + "\\AlertTempFile.ini");
            iniClass.IniWriteValue("Temperature-0", "Alert", "1");
            iniClass.IniWriteValue("Temperature-1", "Enable", "0");
            iniClass.IniWriteValue("Temperature-0", "Alert", "0");

            Assert.Equal("0", iniClass.IniReadValue("Temperature-0", "Alert"));
            Assert.Equal("0", iniClass.IniReadValue("temperature-1", " Enable "));
            Assert.Equal("", iniClass.IniReadValue("Temperature-0", "Enable"));
            Assert.Equal("", iniClass.IniReadValue("Temperature-2", "Alert"));
        }
    }
}
