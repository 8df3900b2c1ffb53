/*
 * Hosts one gadget plug-in: it loads a DLL located by Folder and MainDll under the executing
 * assembly's directory, creates an instance of its GadgetUserControl or UserControl1 type, and
 * drives that instance through the type's public Command method found by reflection. Three private
 * flags form a chain: loaded, then initialized, then shown. Each public step brings up the earlier
 * stages on demand, so callers may call Show or SendMsg directly. Every operation catches its own
 * exceptions and reports failure as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Aegis.Controls
{
	public class MainDllControl
	{
		private const string GADGET_TYPE_NAME = "GadgetUserControl";
		private const string GADGET_MAIN_METHOD_NAME = "Command";
		private const string GADGET_IS_SUPPORTED_METHOD_NAME = "IsSupported";

		/// <summary>
		/// Command codes passed as the first of the two arguments to the gadget's Command method;
		/// the second argument is null, the animation flag or the message.
		/// </summary>
		private const uint GADGET_CMD_INITIALIZE = 0x00010001;
		private const uint GADGET_CMD_SHOW = 0x00010002;
		private const uint GADGET_CMD_HIDE = 0x00010003;
		private const uint GADGET_CMD_DESTROY = 0x00010004;
		private const uint GADGET_CMD_SEND_MSG = 0x00010005;

		public MainDllControl()
		{
			this.m_isGadgetObjectLoaded = false;
			this.m_isInitialized = false;
			this.m_isShowed = false;
			this.Id = 0;
			this.Name = null;
			this.Folder = null;
			this.MainDll = null;
			this.OffsetX = 0;
			this.OffsetY = 0;
			this.ZIndex = 0;
			this.GadgetObject = null;
			this.PfnCommand = null;
			this.PfnIsSupported = null;
		}

		/// <summary>
		/// 載入gadget的dll並取得gadget物件與指令函式
		/// </summary>
		public bool LoadDll()
		{
			try
			{
				if (this.m_isGadgetObjectLoaded)
				{
					return true;
				}

				// Parts are joined with backslashes, so Folder "G" and MainDll "g.dll" give
				// "<directory of this assembly>\G\g.dll"; Folder and MainDll must be set before
				// any call that loads.
				string strDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + this.Folder + "\\" + this.MainDll;
				if (!File.Exists(strDllPath))
				{
					Debug.WriteLine("[BRIVERIA AEGIS] MainDllControl.LoadDll() : file not exist... (" + strDllPath + ")");
					return false;
				}

				Assembly objAssembly = Assembly.LoadFile(strDllPath);
				Type[] arrTypes = objAssembly.GetTypes();
				foreach (Type objType in arrTypes)
				{
					// A type qualifies by its simple name only; the first qualifying type that
					// yields both a UserControl instance and a Command method is used, and later
					// types are not examined.
					if (GADGET_TYPE_NAME != objType.Name && "UserControl1" != objType.Name)
					{
						continue;
					}

					// CreateInstance needs a parameterless constructor, and the as-cast gives null
					// for a type that is not a UserControl, which sends the loop on to the next
					// type; overloaded Command methods make GetMethod throw, which ends in the
					// catch and returns false.
					this.GadgetObject = Activator.CreateInstance(objType) as System.Windows.Controls.UserControl;
					this.PfnCommand = objType.GetMethod(GADGET_MAIN_METHOD_NAME);
					// IsSupported is optional here: a null PfnIsSupported does not stop loading,
					// it only makes IsSupported() report false.
					this.PfnIsSupported = objType.GetMethod(GADGET_IS_SUPPORTED_METHOD_NAME);
					if (null == this.GadgetObject || null == this.PfnCommand)
					{
						continue;
					}

					this.m_isGadgetObjectLoaded = true;
					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				Debug.WriteLine("[BRIVERIA AEGIS] MainDllControl.LoadDll() : Exception : " + ex.ToString());
			}

			return false;
		}

		public bool IsSupported()
		{
			try
			{
				bool isSupported = false;

				// Loads on first use; the unboxing cast below throws if the gadget returns
				// anything but a bool, and the catch turns that into false.
				if (!this.m_isGadgetObjectLoaded && !this.LoadDll())
				{
					return false;
				}

				if (null != this.PfnIsSupported)
				{
					isSupported = (bool)this.PfnIsSupported.Invoke(this.GadgetObject, null);
				}

				return isSupported;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool IsInitialized()
		{
			try
			{
				return this.m_isInitialized;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool IsShowed()
		{
			try
			{
				return this.m_isShowed;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool Initialize()
		{
			try
			{
				bool isSuccess = false;

				if (this.m_isInitialized)
				{
					return true;
				}

				if (!this.m_isGadgetObjectLoaded && !this.LoadDll())
				{
					return false;
				}

				if (null != this.PfnCommand)
				{
					object[] arrParams = new object[] { GADGET_CMD_INITIALIZE, null };
					// The flag is set only on a true result, so a failed Initialize leaves the
					// control free to retry on the next call.
					isSuccess = (bool)this.PfnCommand.Invoke(this.GadgetObject, arrParams);
				}

				this.m_isInitialized = isSuccess;
				return isSuccess;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool Show(bool bShowAnimation)
		{
			try
			{
				bool isSuccess = false;

				if (this.m_isShowed)
				{
					return true;
				}

				// Initializes on demand, so a lone Show call runs load, initialize and show in
				// that order.
				if (!this.m_isInitialized && !this.Initialize())
				{
					return false;
				}

				if (null != this.PfnCommand)
				{
					object[] arrParams = new object[] { GADGET_CMD_SHOW, bShowAnimation };
					isSuccess = (bool)this.PfnCommand.Invoke(this.GadgetObject, arrParams);
				}

				this.m_isShowed = isSuccess;
				return isSuccess;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool Hide()
		{
			try
			{
				bool isSuccess = false;

				if (!this.m_isShowed)
				{
					return true;
				}

				if (null != this.PfnCommand)
				{
					object[] arrParams = new object[] { GADGET_CMD_HIDE, null };
					isSuccess = (bool)this.PfnCommand.Invoke(this.GadgetObject, arrParams);
				}

				// If the gadget refuses to hide, the control stays marked as shown and Hide can be
				// called again.
				this.m_isShowed = !isSuccess;
				return isSuccess;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool Destroy()
		{
			try
			{
				bool isSuccess = false;

				if (!this.m_isInitialized)
				{
					return true;
				}

				// A shown gadget is hidden first; if hiding fails the destroy is abandoned and
				// both flags keep their values.
				if (this.m_isShowed && !this.Hide())
				{
					return false;
				}

				if (null != this.PfnCommand)
				{
					object[] arrParams = new object[] { GADGET_CMD_DESTROY, null };
					isSuccess = (bool)this.PfnCommand.Invoke(this.GadgetObject, arrParams);
				}

				// Shown is cleared either way, while a failed destroy keeps the control
				// initialized so Destroy can run again; the loaded flag is never cleared, so a
				// later Initialize reuses the same GadgetObject.
				this.m_isShowed = false;
				this.m_isInitialized = !isSuccess;
				return isSuccess;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		public bool SendMsg(Aegis.CommonFolder.Message objMsg)
		{
			try
			{
				bool isSuccess = false;

				// Messages need an initialized gadget but not a shown one; the gadget's answer is
				// returned and no flag changes.
				if (!this.m_isInitialized && !this.Initialize())
				{
					return false;
				}

				if (null != this.PfnCommand)
				{
					object[] arrParams = new object[] { GADGET_CMD_SEND_MSG, objMsg };
					isSuccess = (bool)this.PfnCommand.Invoke(this.GadgetObject, arrParams);
				}

				return isSuccess;
			}
			catch (Exception)
			{
				//不處理錯誤
			}

			return false;
		}

		/// <summary>
		/// Private state flags changed only by the methods above; the last two are exposed through
		/// IsInitialized and IsShowed.
		/// </summary>
		private bool m_isGadgetObjectLoaded { get; set; }

		private bool m_isInitialized { get; set; }

		private bool m_isShowed { get; set; }

		public uint Id { get; set; }

		public string Name { get; set; }

		public string Folder { get; set; }

		public string MainDll { get; set; }

		public int OffsetX { get; set; }

		public int OffsetY { get; set; }

		public int ZIndex { get; set; }

		public System.Windows.Controls.UserControl GadgetObject { get; set; }

		public MethodInfo PfnCommand { get; set; }

		public MethodInfo PfnIsSupported { get; set; }
	}
}
