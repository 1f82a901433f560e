using SKYPE4COMLib;

namespace SkypeLibrary
{
    public partial class clsSkypeLibrary
    {
        /// <summary>
        /// Subscribes the Our* handlers to the client's events. The events belong to the events
        /// interface, because the Skype object also has an AttachmentStatus property.
        /// </summary>
        private void SetEventHandlers()
        {
            _ISkypeEvents_Event skypeEvents = skype;

            skypeEvents.AttachmentStatus += new _ISkypeEvents_AttachmentStatusEventHandler(OurAttachmentStatus);
            skypeEvents.Error += new _ISkypeEvents_ErrorEventHandler(OurError);
            skypeEvents.FileTransferStatusChanged += new _ISkypeEvents_FileTransferStatusChangedEventHandler(OurFileTransferStatusChanged);
            skypeEvents.GroupDeleted += new _ISkypeEvents_GroupDeletedEventHandler(OurGroupDeleted);
            skypeEvents.GroupExpanded += new _ISkypeEvents_GroupExpandedEventHandler(OurGroupExpanded);
            skypeEvents.GroupUsers += new _ISkypeEvents_GroupUsersEventHandler(OurGroupUsers);
            skypeEvents.GroupVisible += new _ISkypeEvents_GroupVisibleEventHandler(OurGroupVisible);
            skypeEvents.MessageStatus += new _ISkypeEvents_MessageStatusEventHandler(OurMessageStatus);
            skypeEvents.Mute += new _ISkypeEvents_MuteEventHandler(OurMute);
            skypeEvents.OnlineStatus += new _ISkypeEvents_OnlineStatusEventHandler(OurOnlineStatus);
            skypeEvents.PluginEventClicked += new _ISkypeEvents_PluginEventClickedEventHandler(OurPluginEventClicked);
            skypeEvents.Reply += new _ISkypeEvents_ReplyEventHandler(OurReply);
            skypeEvents.SilentModeStatusChanged += new _ISkypeEvents_SilentModeStatusChangedEventHandler(OurSilentModeStatusChanged);
            skypeEvents.SmsMessageStatusChanged += new _ISkypeEvents_SmsMessageStatusChangedEventHandler(OurSmsMessageStatusChanged);
            skypeEvents.SmsTargetStatusChanged += new _ISkypeEvents_SmsTargetStatusChangedEventHandler(OurSmsTargetStatusChanged);
            skypeEvents.UserAuthorizationRequestReceived += new _ISkypeEvents_UserAuthorizationRequestReceivedEventHandler(OurUserAuthorizationRequestReceived);
            skypeEvents.UserMood += new _ISkypeEvents_UserMoodEventHandler(OurUserMood);
            skypeEvents.UserStatus += new _ISkypeEvents_UserStatusEventHandler(OurUserStatus);
            skypeEvents.VoicemailStatus += new _ISkypeEvents_VoicemailStatusEventHandler(OurVoicemailStatus);
        }
    }
}
