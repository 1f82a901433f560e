/*
 * Holds three playback settings: a remote control name, a repetition count and a delay in
 * milliseconds. Each can be loaded from or saved to either the exe's appSettings or the same HKCU
 * registry key used by Settings. The load methods return a fresh instance holding whatever was
 * read before any error, and every load and save swallows all exceptions. Callers therefore get
 * defaults (empty string, 0, 0) rather than a failure when storage is missing or malformed.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SkypeRemoteControl
{
    public class clsConfig
    {
        /// <summary>
        /// The two integer fields start at 0, so unread settings stay 0.
        /// </summary>
        private String mCurrentRemoteControl = String.Empty;
        private int mNumOfRepetitions;
        private int mDelayBetweenSendsInMilliseconds;

        public String CurrentRemoteControl
        {
            get
            {
                return mCurrentRemoteControl;
            }
            set
            {
                mCurrentRemoteControl = value;
            }
        }

        public int NumOfRepetitions
        {
            get
            {
                return mNumOfRepetitions;
            }
            set
            {
                mNumOfRepetitions = value;
            }
        }

        public int DelayBetweenSendsInMilliseconds
        {
            get
            {
                return mDelayBetweenSendsInMilliseconds;
            }
            set
            {
                mDelayBetweenSendsInMilliseconds = value;
            }
        }

        public static clsConfig LoadConfigurationFromAppConfigXML()
        {
            clsConfig lConfig = new clsConfig();

            try
            {
                // Drops the cached section so the load sees the file as it is now, including
                // values saved earlier by SaveConfigurationToAppConfigXML in this process.
                ConfigurationManager.RefreshSection("appSettings");
                // Unrecognised keys are ignored. A non-numeric value makes Int32.Parse throw, and
                // the empty catch then ends the loop. Keys handled before it keep their values and
                // later ones stay at their defaults.
                foreach (string lKey in ConfigurationManager.AppSettings)
                {
                    switch (lKey)
                    {
                        case "CurrentRemoteControl":
                            lConfig.CurrentRemoteControl = ConfigurationManager.AppSettings[lKey];
                            break;

                        case "NumOfRepetitions":
                            lConfig.NumOfRepetitions = Int32.Parse(ConfigurationManager.AppSettings[lKey]);
                            break;

                        case "DelayBetweenSendsInMilliseconds":
                            lConfig.DelayBetweenSendsInMilliseconds = Int32.Parse(ConfigurationManager.AppSettings[lKey]);
                            break;
                    }
                }
            }
            catch
            {
            }

            return lConfig;
        }

        public void SaveConfigurationToAppConfigXML()
        {
            try
            {
                Configuration lConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Clearing first drops every appSettings entry, including keys other than these
                // three, before the three are written back.
                lConfig.AppSettings.Settings.Clear();

                lConfig.AppSettings.Settings.Add("CurrentRemoteControl", CurrentRemoteControl);
                lConfig.AppSettings.Settings.Add("NumOfRepetitions", NumOfRepetitions.ToString());
                lConfig.AppSettings.Settings.Add("DelayBetweenSendsInMilliseconds", DelayBetweenSendsInMilliseconds.ToString());
                lConfig.Save(ConfigurationSaveMode.Modified);
            }
            catch
            {
            }
        }

        public static clsConfig LoadConfigurationFromRegistry()
        {
            clsConfig lConfig = new clsConfig();

            try
            {
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);
                if (objSubKey == null)
                    objSubKey = Registry.CurrentUser.CreateSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct);

                // Missing values yield an empty name and zeros. A value stored with a different
                // registry type fails the cast, and the catch leaves that field and the later ones
                // at their defaults.
                lConfig.CurrentRemoteControl = (string)objSubKey.GetValue("CurrentRemoteControl", string.Empty);
                lConfig.NumOfRepetitions = (int)objSubKey.GetValue("NumOfRepetitions", 0);
                lConfig.DelayBetweenSendsInMilliseconds = (int)objSubKey.GetValue("DelayBetweenSendsInMilliseconds", 0);
            }
            catch
            {
            }

            return lConfig;
        }

        public void SaveConfigurationToRegistry()
        {
            try
            {
                // Opened writable without creating. If the key does not exist yet, the null result
                // throws on the next line and the catch means nothing is saved.
                RegistryKey objSubKey = Registry.CurrentUser.OpenSubKey("Software\\" + GetAssemblyInfo.AssemblyCompany + "\\" + GetAssemblyInfo.AssemblyProduct, true);
                objSubKey.SetValue("CurrentRemoteControl", CurrentRemoteControl);
                objSubKey.SetValue("NumOfRepetitions", NumOfRepetitions);
                objSubKey.SetValue("DelayBetweenSendsInMilliseconds", DelayBetweenSendsInMilliseconds);
                objSubKey.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Performs no checks and always reports true.
        /// </summary>
        public bool IsConfigurationCorrect()
        {
            return true;
        }
    }
}
