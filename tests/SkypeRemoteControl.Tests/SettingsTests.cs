using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SkypeRemoteControl.Tests
{
    /// <summary>
    /// The window preferences, through MainFrm, read back from the program's registry key.
    /// </summary>
    public class SettingsTests
    {
        private static RegistryKey Stored()
        {
            return Registry.CurrentUser.CreateSubKey("Software\\SkypeRemoteControl\\SkypeRemoteControl");
        }

        [Fact]
        public void Location_IsRestoredAtStartAndStoredAtExit()
        {
            Stored().SetValue("Left", 120);
            Stored().SetValue("Top", 80);

            using (OpenForm program = new OpenForm())
            {
                Assert.Equal(new Point(120, 80), program.On(() => program.Form.Location));
                program.On(() => program.Form.Location = new Point(200, 150));
            }

            Assert.Equal(200, Stored().GetValue("Left"));
            Assert.Equal(150, Stored().GetValue("Top"));
        }

        [Fact]
        public void AlwaysOnTop_SetsTopMostAtStartAndFromItsMenuItem()
        {
            Stored().SetValue("AlwaysOnTop", "False");

            using (OpenForm program = new OpenForm())
            {
                Assert.False(program.On(() => program.Form.TopMost));

                program.Click("Always On Top");

                Assert.True(program.On(() => program.Form.TopMost));
                Assert.Equal("True", Stored().GetValue("AlwaysOnTop"));
            }
        }

        [Fact]
        public void Menu_ShowsTheStoredValues()
        {
            Stored().SetValue("Visible", "True");
            Stored().SetValue("AlwaysOnTop", "False");
            Stored().SetValue("RunAtStartup", "False");
            Stored().SetValue("ShowWarning", "True");

            using (OpenForm program = new OpenForm())
            {
                bool[] shown = program.On(() =>
                {
                    ContextMenuStrip menu = program.Form.ContextMenuStrip;
                    menu.Show(program.Form, Point.Empty);
                    bool[] isChecked = menu.Items.Cast<ToolStripMenuItem>().Select(item => item.Checked).ToArray();
                    menu.Close();
                    return isChecked;
                });

                Assert.Equal(new[] { true, false, false, true }, shown);
            }
        }

        [Fact]
        public void Visible_FalseKeepsTheWindowHiddenAndAnsweringUntilItsMenuItemShowsIt()
        {
            Stored().SetValue("Visible", "False");

            using (OpenForm program = new OpenForm(true))
            {
                program.WaitUntilAttached();
                Assert.Contains("Supported Commands:", Chat.Ask("help?"));
                Assert.False(program.On(() => program.Form.Visible));

                program.Click("Visible");

                Assert.True(program.On(() => program.Form.Visible));
                Assert.Equal("True", Stored().GetValue("Visible"));
            }
        }

        [Fact]
        public void RunAtStartup_MenuItemWritesAndRemovesTheRunEntry()
        {
            Stored().SetValue("RunAtStartup", "False");
            RegistryKey run = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");

            using (OpenForm program = new OpenForm())
            {
                program.Click("Run At Startup");
                Assert.NotNull(run.GetValue("SkypeRemoteControl"));
                Assert.Equal("True", Stored().GetValue("RunAtStartup"));

                program.Click("Run At Startup");
                Assert.Null(run.GetValue("SkypeRemoteControl"));
            }
        }

        [Fact]
        public void AppConfigPair_RoundTripsTheThreeValuesAcrossARestart()
        {
            clsConfig config = new clsConfig();
            config.CurrentRemoteControl = "dvd";
            config.NumOfRepetitions = 4;
            config.DelayBetweenSendsInMilliseconds = 250;

            config.SaveConfigurationToAppConfigXML();

            // Mono's RefreshSection doesn't reread a section this process has read, so the load
            // runs where a restart would: in a new domain over the saved file.
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            AppDomain restarted = AppDomain.CreateDomain("restarted", null, setup);
            try
            {
                restarted.DoCallBack(LoadFromAppConfigXML);
                Assert.Equal("dvd 4 250", restarted.GetData("loaded"));
            }
            finally
            {
                AppDomain.Unload(restarted);
            }
        }

        private static void LoadFromAppConfigXML()
        {
            clsConfig loaded = clsConfig.LoadConfigurationFromAppConfigXML();
            AppDomain.CurrentDomain.SetData("loaded", loaded.CurrentRemoteControl + " " + loaded.NumOfRepetitions + " " + loaded.DelayBetweenSendsInMilliseconds);
        }
    }
}
