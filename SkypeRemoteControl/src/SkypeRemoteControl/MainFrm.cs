using System;
using System.Drawing;
using System.Windows.Forms;

namespace SkypeRemoteControl
{
    /// <summary>
    /// Shows the chat client's attach state and the remote controls' ready state, each with its
    /// countdown, joins the chat library to the command handler, and keeps the window preferences
    /// of Settings.
    /// </summary>
    public class MainFrm : Form
    {
        #region Delegates

        public delegate void SetStateDelegate(bool state);
        public delegate void SetCountDownDelegate(int countDown);

        #endregion

        #region Private Members

        private Label lblSkypeLibraryAttachState;
        private Label lblSkypeLibraryAttachCountDown;
        private Label lblRemoteControlsReadyState;
        private Label lblRemoteControlsReadyCountDown;

        private ContextMenuStrip mnuSettings;
        private ToolStripMenuItem mnuVisible;
        private ToolStripMenuItem mnuAlwaysOnTop;
        private ToolStripMenuItem mnuRunAtStartup;
        private ToolStripMenuItem mnuShowWarning;
        private NotifyIcon mNotifyIcon;

        private clsSTASkypeLibrary mSTASkypeLibrary = null;
        private clsRCManager mRCManager = null;

        #endregion

        #region Public Members

        public MainFrm()
        {
            Text = GetAssemblyInfo.AssemblyProduct;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(280, 100);
            StartPosition = FormStartPosition.Manual;
            Location = Settings.Location;
            TopMost = Settings.AlwaysOnTop;

            lblSkypeLibraryAttachState = AddLabel("lblSkypeLibraryAttachState", 10, "Chat Client: Not Attached");
            lblSkypeLibraryAttachCountDown = AddLabel("lblSkypeLibraryAttachCountDown", 30, string.Empty);
            lblRemoteControlsReadyState = AddLabel("lblRemoteControlsReadyState", 55, "Remote Controls: Not Ready");
            lblRemoteControlsReadyCountDown = AddLabel("lblRemoteControlsReadyCountDown", 75, string.Empty);

            mnuSettings = new ContextMenuStrip();
            mnuVisible = AddMenuItem("Visible", new EventHandler(mnuVisible_Click));
            mnuAlwaysOnTop = AddMenuItem("Always On Top", new EventHandler(mnuAlwaysOnTop_Click));
            mnuRunAtStartup = AddMenuItem("Run At Startup", new EventHandler(mnuRunAtStartup_Click));
            mnuShowWarning = AddMenuItem("Show Warning", new EventHandler(mnuShowWarning_Click));
            mnuSettings.Opening += new System.ComponentModel.CancelEventHandler(mnuSettings_Opening);
            // The same menu on the form is reachable where there is no tray.
            ContextMenuStrip = mnuSettings;

            mNotifyIcon = new NotifyIcon();
            mNotifyIcon.Icon = SystemIcons.Application;
            mNotifyIcon.Text = Text;
            mNotifyIcon.ContextMenuStrip = mnuSettings;
            mNotifyIcon.Visible = true;

            // The handle is made now, so that the delegates below can hand their values to the
            // form even while it stays hidden; the timered buffer runs on this thread's loop.
            CreateHandle();

            mSTASkypeLibrary = new clsSTASkypeLibrary(new SetStateDelegate(SetSkypeLibraryAttachState));
            mRCManager = new clsRCManager(
                new SetCountDownDelegate(SetRemoteControlsReadyCountDown),
                new SetCountDownDelegate(SetSkypeLibraryAttachCountDown),
                new SetStateDelegate(SetRemoteControlsReadyState),
                new clsSTASkypeLibrary.AttachCallingDelegate(mSTASkypeLibrary.Attach));
            mSTASkypeLibrary.SetCommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate(new clsSTASkypeLibrary.CommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate(mRCManager.PerformCommandThatComesFromClientPCAndRespondToIt));
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The window stays shown only while the stored Visible preference is on. It is shown
        /// once first, as a Windows Forms timer on a thread none of whose windows was ever shown
        /// doesn't tick under Mono, and the timered buffer carries every attach and send.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Visible = Settings.Visible;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Settings.Location = Location;

            mRCManager.Dispose();
            mSTASkypeLibrary.Dispose();
            mNotifyIcon.Dispose();

            base.OnFormClosed(e);
        }

        #endregion

        #region Private Procedures

        private Label AddLabel(string name, int top, string text)
        {
            Label label = new Label();
            label.Name = name;
            label.Text = text;
            label.SetBounds(10, top, 260, 20);
            Controls.Add(label);
            return label;
        }

        private ToolStripMenuItem AddMenuItem(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            mnuSettings.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Called from worker threads, some of them holding clsRCManager's lock, so the text is
        /// handed to the form without waiting.
        /// </summary>
        private void SetLabelText(Label label, string text)
        {
            BeginInvoke(new MethodInvoker(delegate { label.Text = text; }));
        }

        private void SetSkypeLibraryAttachState(bool state)
        {
            SetLabelText(lblSkypeLibraryAttachState, state ? "Chat Client: Attached" : "Chat Client: Not Attached");
        }

        private void SetSkypeLibraryAttachCountDown(int countDown)
        {
            SetLabelText(lblSkypeLibraryAttachCountDown, "Next Attach In: " + countDown + " s");
        }

        private void SetRemoteControlsReadyState(bool state)
        {
            SetLabelText(lblRemoteControlsReadyState, state ? "Remote Controls: Ready" : "Remote Controls: Not Ready");
        }

        private void SetRemoteControlsReadyCountDown(int countDown)
        {
            SetLabelText(lblRemoteControlsReadyCountDown, "Next Refresh In: " + countDown + " s");
        }

        private void mnuSettings_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mnuVisible.Checked = Settings.Visible;
            mnuAlwaysOnTop.Checked = Settings.AlwaysOnTop;
            mnuRunAtStartup.Checked = Settings.RunAtStartup;
            mnuShowWarning.Checked = Settings.ShowWarning;
        }

        private void mnuVisible_Click(object sender, EventArgs e)
        {
            Settings.Visible = !Settings.Visible;
            Visible = Settings.Visible;

            if (!Visible && Settings.ShowWarning)
            {
                mNotifyIcon.ShowBalloonTip(5000, Text, "The program keeps running here, in the tray.", ToolTipIcon.Info);
            }
        }

        private void mnuAlwaysOnTop_Click(object sender, EventArgs e)
        {
            Settings.AlwaysOnTop = !Settings.AlwaysOnTop;
            TopMost = Settings.AlwaysOnTop;
        }

        private void mnuRunAtStartup_Click(object sender, EventArgs e)
        {
            Settings.RunAtStartup = !Settings.RunAtStartup;
        }

        private void mnuShowWarning_Click(object sender, EventArgs e)
        {
            Settings.ShowWarning = !Settings.ShowWarning;
        }

        #endregion
    }
}
