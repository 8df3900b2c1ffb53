/*
 * xUnit tests of button open states, the Turbo Gear support check and message translation. Each
 * test builds its own IniFixture, so System.ini is absent unless the test writes it, and Dispose
 * deletes the folder afterwards.
 */
using System;
using Aegis;
using Aegis.CommonFolder;
using Aegis.Controls;
using Xunit;

namespace Aegis.Tests
{
    public class AegisTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for every test, so this initializer gives each test a
        /// separate folder.
        /// </summary>
        readonly IniFixture ini = new IniFixture();

        public void Dispose()
        {
            ini.Dispose();
        }

        [Fact]
        public void OpenStateKeepsPairsOppositeAndTurboAlone()
        {
            // Ids 2 and 3 form a pair, as do 4 and 5: turning one on turns its partner off.
            // Turning id 1 off leaves id 2 unchanged.
            Assert.True(GadgetButtonSetting.SetOpenState(2, true));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(2));
            Assert.Equal(0, GadgetButtonSetting.GetOpenStateById(3));
            Assert.True(GadgetButtonSetting.SetOpenState(5, true));
            Assert.Equal(0, GadgetButtonSetting.GetOpenStateById(4));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(5));
            Assert.True(GadgetButtonSetting.SetOpenState(1, false));
            Assert.Equal(0, GadgetButtonSetting.GetOpenStateById(1));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(2));
        }

        [Fact]
        public void OpenStateDefaultsWithoutFileAndRejectsOtherIds()
        {
            // With no System.ini, the defaults are 1, 0, 1, 0, 1 for ids 1 to 5. Ids outside 1 to
            // 5 read as -1, and SetOpenState refuses them.
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(1));
            Assert.Equal(0, GadgetButtonSetting.GetOpenStateById(2));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(3));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(5));
            Assert.Equal(-1, GadgetButtonSetting.GetOpenStateById(0));
            Assert.Equal(-1, GadgetButtonSetting.GetOpenStateById(6));
            Assert.False(GadgetButtonSetting.SetOpenState(6, true));
        }

        [Fact]
        public void EqualPairStatesFallBackToDefault()
        {
            // Both members of a pair stored as 1 contradict each other, so each reverts to its
            // default: 0 for id 4 and 1 for id 5.
            ini.WriteSystemIni("[MainButtonOpenState]\n4=1\n5=1\n");
            Assert.Equal(0, GadgetButtonSetting.GetOpenStateById(4));
            Assert.Equal(1, GadgetButtonSetting.GetOpenStateById(5));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("1", false)]
        [InlineData("2", true)]
        [InlineData("3", true)]
        [InlineData("4", false)]
        public void TurboGearIsSupportedOnlyForTwoOrThreeModes(string count, bool supported)
        {
            // Only a mode count of 2 or 3 counts as supported; an empty value, 1 and 4 all give
            // false.
            ini.WriteSystemIni("[Turbo Gear]\ncount=" + count + "\n");
            Assert.Equal(supported, CommonTools.IsTurboGearSupported());
        }

        /// <summary>
        /// An unrelated class with the same three property names; the test checks that
        /// TranslateToMessage accepts it. An object lacking LParam, or null, yields null.
        /// </summary>
        class WindowMessage
        {
            public int Msg { get; set; }
            public IntPtr WParam { get; set; }
            public IntPtr LParam { get; set; }
        }

        [Fact]
        public void TranslateToMessageReadsAnyObjectWithTheThreeValues()
        {
            Message message = Message.TranslateToMessage(new WindowMessage { Msg = 49300, WParam = (IntPtr)65538, LParam = (IntPtr)1 });
            Assert.Equal(49300, message.Msg);
            Assert.Equal((IntPtr)65538, message.WParam);
            Assert.Equal((IntPtr)1, message.LParam);
            Assert.Null(Message.TranslateToMessage(new { Msg = 1, WParam = IntPtr.Zero }));
            Assert.Null(Message.TranslateToMessage(null));
        }

        [Fact]
        public void GadgetsReadTheMessageTheHostHandsOn()
        {
            // Both gadget Message types copy the host's values. An anonymous object with all three
            // names, but with LParam as an int, is rejected, and so is null.
            Message host = new Message { Msg = 49301, WParam = (IntPtr)65538, LParam = (IntPtr)(-1610219520) };
            AlertUI.Message alert = new AlertUI.Message();
            TurboGearUI.Message turbo = new TurboGearUI.Message();

            Assert.True(alert.RetrieveValue(host));
            Assert.Equal(65538, alert.WParam.ToInt32());
            Assert.True(turbo.RetrieveValue(host));
            Assert.Equal(-1610219520, (int)turbo.LParam);
            Assert.False(alert.RetrieveValue(new { Msg = 1, WParam = IntPtr.Zero, LParam = 0 }));
            Assert.False(turbo.RetrieveValue(null));
        }
    }
}
