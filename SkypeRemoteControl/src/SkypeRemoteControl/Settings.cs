/*
 * Keeps per-user window and behaviour settings in the registry under
 * HKCU\Software\<company>\<product>, with both parts of the path taken from GetAssemblyInfo. Every
 * getter opens that key, creating it if it is missing, then reads one value with a default. Every
 * setter opens the key for writing without creating it, so a getter must run first on a fresh
 * profile. Booleans are stored as "True"/"False" strings and the window position as two integers.
 * RunAtStartup also keeps the Windows Run entry in step with its stored flag.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SkypeRemoteControl
{
    internal class Settings
    {
        /// <summary>
        /// The backing fields only record the last value read or written; each getter re-reads the
        /// registry rather than returning these.
        /// </summary>
        private static bool ShowWarningValue = true;
        private static bool VisibleValue = true;
        private static bool AlwaysOnTopValue = true;
        private static bool RunAtStartupValue = false;

        private static Point LocationValue;
        public static Point Location
        {
            get
            {
                // Opening read-only and falling back to CreateSubKey means the first read on a new
                // profile leaves an empty key behind, so the defaults below apply and later
                // setters can open it.
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
                if (objSubKey == null)
                    objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

                // Left and Top are read back as integers (stored as DWORDs by the setter); with
                // neither stored the position is (0, 0).
                LocationValue = new Point((int)objSubKey.GetValue("Left", 0), (int)objSubKey.GetValue("Top", 0));

                return LocationValue;
            }

            set
            {
                LocationValue = value;
                // The writable open does not create the key; it relies on a getter having created
                // it earlier.
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
                objSubKey.SetValue("Left", LocationValue.X);
                objSubKey.SetValue("Top", LocationValue.Y);
            }
        }

        public static bool ShowWarning
        {
            get
            {
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
                if (objSubKey == null)
                    objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

                // The value is the string written by bool.ToString, and Boolean.Parse reads it
                // back ignoring case; an absent value falls back to "True".
                ShowWarningValue = Boolean.Parse((string)objSubKey.GetValue("ShowWarning", "True"));

                return ShowWarningValue;
            }

            set
            {
                ShowWarningValue = value;
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
                objSubKey.SetValue("ShowWarning", ShowWarningValue.ToString());
            }
        }

        public static bool Visible
        {
            get
            {
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
                if (objSubKey == null)
                    objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

                // Same string round-trip as ShowWarning, also defaulting to visible when nothing
                // is stored.
                VisibleValue = Boolean.Parse((string)objSubKey.GetValue("Visible", "True"));

                return VisibleValue;
            }

            set
            {
                VisibleValue = value;
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
                objSubKey.SetValue("Visible", VisibleValue.ToString());
            }
        }

        public static bool AlwaysOnTop
        {
            get
            {
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
                if (objSubKey == null)
                    objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

                // Same string round-trip, defaulting to on top when nothing is stored.
                AlwaysOnTopValue = Boolean.Parse((string)objSubKey.GetValue("AlwaysOnTop", "True"));

                return AlwaysOnTopValue;
            }

            set
            {
                AlwaysOnTopValue = value;
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
                objSubKey.SetValue("AlwaysOnTop", AlwaysOnTopValue.ToString());
            }
        }

        public static bool RunAtStartup
		{
			get 
			{
				RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
				if (objSubKey == null)
					objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

				// Unlike the other flags this one defaults to "False", so start-up launch is off
				// until something stores it.
				RunAtStartupValue = Boolean.Parse((string)objSubKey.GetValue("RunAtStartup", "False"));

				// Each read also rewrites the Run entry: when true it maps the product name to the
				// current executable path, otherwise it removes that entry. Passing false to
				// DeleteValue means no error when the entry is already absent.
				RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				if (RunAtStartupValue)
					reg.SetValue(GetAssemblyInfo.AssemblyProduct, Application.ExecutablePath);
				else
					reg.DeleteValue(GetAssemblyInfo.AssemblyProduct, false);

				return RunAtStartupValue;
			}

			set 
			{
				RunAtStartupValue = value;
				RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
				objSubKey.SetValue("RunAtStartup", RunAtStartupValue.ToString());

				// Applies the same Run-key update as the getter, so the stored flag and the
				// start-up entry change together.
				RegistryKey reg = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
				if (RunAtStartupValue)
					reg.SetValue(GetAssemblyInfo.AssemblyProduct, Application.ExecutablePath);
				else
					reg.DeleteValue(GetAssemblyInfo.AssemblyProduct, false);
			}
		}
    }
}
