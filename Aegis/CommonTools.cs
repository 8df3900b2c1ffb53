/*
 * Loads the main-button DLL controls described in Setting.ini beside the executable into a lazily
 * built static list sorted by ZIndex. The class also looks controls up by id or name and reads the
 * Turbo Gear mode count from System.ini under local application data. RootWindow, MainButton and
 * MainDllControls are static and shared by every caller. The lookups load the list on first use,
 * so LoadMainDllControls need not be called first.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Aegis.Controls;

namespace Aegis
{
	class CommonTools
	{
		protected const string INI_RELATIVE_FOLDER = "\\BRIVERIA\\AEGIS\\";
		protected const string INI_SYSTEM_FILE_NAME = "System.ini";
		protected const string INI_SECTION_TURBO_GEAR = "Turbo Gear";
		protected const string INI_KEY_MODE_COUNT = "count";
		private const string INI_SETTING_FILE_NAME = "Setting.ini";
		private const string SECTION_MAIN_BUTTON = "MainButton";
		private const string PARTIAL_SECTION_MAIN_BUTTON = "MainButton_";
		private const string KEY_COUNT = "Count";
		private const string KEY_ID = "Id";
		private const string KEY_NAME = "Name";
		private const string KEY_FOLDER = "Folder";
		private const string KEY_MAIN_DLL = "MainDll";
		private const string KEY_OFFSET_X = "OffsetX";
		private const string KEY_OFFSET_Y = "OffsetY";
		private const string KEY_Z_INDEX = " ZIndex";
		/// <summary>
		/// Values longer than the buffer are truncated by GetPrivateProfileString.
		/// </summary>
		private const uint BUFFER_SIZE = 256;

		/// <summary>
		/// These shared references stay null until other code assigns them.
		/// </summary>
		public static MainWindow RootWindow = null;
		public static MainButton MainButton = null;
		public static List<MainDllControl> MainDllControls = null;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern uint GetPrivateProfileInt(
			[MarshalAs(UnmanagedType.LPTStr)] string section,
			[MarshalAs(UnmanagedType.LPTStr)] string key,
			[MarshalAs(UnmanagedType.I4)] int defaultValue,
			[MarshalAs(UnmanagedType.LPTStr)] string filePath
		);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern uint GetPrivateProfileString(
			[MarshalAs(UnmanagedType.LPTStr)] string section,
			[MarshalAs(UnmanagedType.LPTStr)] string key,
			[MarshalAs(UnmanagedType.LPTStr)] string defaultValue,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder returnValue,
			[MarshalAs(UnmanagedType.U4)] uint size,
			[MarshalAs(UnmanagedType.LPTStr)] string filePath
		);

		public static bool LoadMainDllControls()
		{
			try
			{
				// Once the list exists it is never reloaded, so later edits to Setting.ini are not
				// picked up.
				if (null != MainDllControls)
				{
					return true;
				}

				MainDllControls = new List<MainDllControl>();
				string app_location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string ini = app_location + "\\" + INI_SETTING_FILE_NAME;
				// A missing file or key gives count 0, an empty list and a true result.
				uint count = GetPrivateProfileInt(SECTION_MAIN_BUTTON, KEY_COUNT, 0, ini);

				// Sections are numbered from 1: a count of 3 reads MainButton_1, MainButton_2 and
				// MainButton_3.
				for (uint i = 1; i <= count; ++i)
				{
					string section = PARTIAL_SECTION_MAIN_BUTTON + i.ToString();
					MainDllControl mdc = new MainDllControl();
					// The same buffer is reused for each string read. ToString copies its current
					// text before the next call overwrites it.
					System.Text.StringBuilder buffer_sb = new System.Text.StringBuilder((int)BUFFER_SIZE);

					mdc.Id = GetPrivateProfileInt(section, KEY_ID, 0, ini);
					GetPrivateProfileString(section, KEY_NAME, "", buffer_sb, BUFFER_SIZE, ini);
					mdc.Name = buffer_sb.ToString();
					GetPrivateProfileString(section, KEY_FOLDER, "", buffer_sb, BUFFER_SIZE, ini);
					mdc.Folder = buffer_sb.ToString();
					GetPrivateProfileString(section, KEY_MAIN_DLL, "", buffer_sb, BUFFER_SIZE, ini);
					mdc.MainDll = buffer_sb.ToString();
					mdc.OffsetX = (int)GetPrivateProfileInt(section, KEY_OFFSET_X, 0, ini);
					mdc.OffsetY = (int)GetPrivateProfileInt(section, KEY_OFFSET_Y, 0, ini);
					mdc.ZIndex = (int)GetPrivateProfileInt(section, KEY_Z_INDEX, 0, ini);

					// A control whose DLL fails to load is still added to the list; only a debug
					// line is written.
					if (false == mdc.LoadDll())
					{
						Debug.WriteLine("[BRIVERIA AEGIS] CommonTools.LoadMainDllControls() : LoadDll() return false... (Name = " + mdc.Name + ")");
					}

					MainDllControls.Add(mdc);
				}

				// The sort is ascending by ZIndex. List.Sort is not stable, so controls with equal
				// ZIndex may end up in any order.
				MainDllControls.Sort(CompareZIndex);

				return true;
			}
			catch (Exception)
			{
			}

			return false;
		}

		public static MainDllControl GetMainDllControlById(uint id)
		{
			try
			{
				// A null list triggers a load, and the method returns null only if that load
				// reports failure.
				if ((null == MainDllControls) && (false == LoadMainDllControls()))
				{
					Debug.WriteLine("[BRIVERIA AEGIS] CommonTools.GetMainDllControlById() : MainDllControls is null.");
					return null;
				}

				foreach (MainDllControl mdc in MainDllControls)
				{
					// The first control with a matching Id wins if ids repeat.
					if (id == mdc.Id)
					{
						return mdc;
					}
				}
			}
			catch (Exception)
			{
			}
			
			return null;
		}

		public static MainDllControl GetMainDllControlByName(string name)
		{
			try
			{
				if ((null == MainDllControls) && (false == LoadMainDllControls()))
				{
					Debug.WriteLine("[BRIVERIA AEGIS] CommonTools.GetMainDllControlByName() : MainDllControls is null.");
					return null;
				}

				foreach (MainDllControl mdc in MainDllControls)
				{
					// The comparison is ordinal and case-sensitive, and the first match is
					// returned.
					if (name == mdc.Name)
					{
						return mdc;
					}
				}
			}
			catch (Exception)
			{
			}
			
			return null;
		}

		/// <summary>
		/// Null entries sort before all others. For example, ZIndex 2 against 5 returns -1, so the
		/// control with 2 comes first.
		/// </summary>
		protected static int CompareZIndex(MainDllControl mdc1, MainDllControl mdc2)
		{
			try
			{
				if ((null == mdc1) && (null == mdc2))
				{	
					return 0;
				}
				else if (null == mdc2)
				{	
					return 1;
				}
				else if (null == mdc1)
				{	
					return -1;
				}

				if (mdc1.ZIndex == mdc2.ZIndex)
				{	
					return 0;
				}
				else if (mdc1.ZIndex > mdc2.ZIndex)
				{	
					return 1;
				}

				return -1;
			}
			catch (Exception)
			{
			}

			return 0;
		}

		public static bool IsTurboGearSupported()
		{
			try
			{
				string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
				string path = folder + INI_SYSTEM_FILE_NAME;
				uint value = GetPrivateProfileInt(INI_SECTION_TURBO_GEAR, INI_KEY_MODE_COUNT, 0, path);

				// Only a count of 2 or 3 counts as supported. A missing key reads as 0, which
				// gives false.
				return ((2 <= value) && (value <= 3)) ? true : false;
			}
			catch (Exception)
			{
			}

			return false;
		}
	}
}
