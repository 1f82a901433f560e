// Stand-in for the chat client's COM library, SKYPE4COMLib. The chat client is a host program that
// can't run here, so this holds only the members that the project calls, and the types that its
// event handlers name:
// - Attach attaches at once and raises the AttachmentStatus event.
// - Once attached, each line typed on standard input as "handle: text" arrives as a chat message
//   received from that contact, raised through MessageStatus.
// - SendMessage prints the recipient and the text on standard output and raises MessageStatus
//   with the sent status, from the local account.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SKYPE4COMLib
{
    public interface Application { }
    public interface ApplicationStream { }
    public interface ApplicationStreamCollection { }
    public interface Call { }
    public interface Chat { }
    public interface Command { }
    public interface Group { }
    public interface IChatMember { }
    public interface IFileTransfer { }
    public interface PluginEvent { }
    public interface PluginMenuItem { }
    public interface SmsMessage { }
    public interface SmsTarget { }
    public interface User { }
    public interface UserCollection { }
    public interface Voicemail { }

    public enum TCallStatus { }
    public enum TCallVideoSendStatus { }
    public enum TCallVideoStatus { }
    public enum TChatMemberRole { }
    public enum TConnectionStatus { }
    public enum TFileTransferStatus { }
    public enum TOnlineStatus { }
    public enum TPluginContext { }
    public enum TSmsMessageStatus { }
    public enum TSmsTargetStatus { }
    public enum TUserStatus { }
    public enum TVoicemailStatus { }

    public enum TChatMessageStatus
    {
        Unknown,
        Sent,
        Received,
    }

    public interface _ISkypeEvents_Event
    {
        event _ISkypeEvents_AttachmentStatusEventHandler AttachmentStatus;
        event _ISkypeEvents_ErrorEventHandler Error;
        event _ISkypeEvents_FileTransferStatusChangedEventHandler FileTransferStatusChanged;
        event _ISkypeEvents_GroupDeletedEventHandler GroupDeleted;
        event _ISkypeEvents_GroupExpandedEventHandler GroupExpanded;
        event _ISkypeEvents_GroupUsersEventHandler GroupUsers;
        event _ISkypeEvents_GroupVisibleEventHandler GroupVisible;
        event _ISkypeEvents_MessageStatusEventHandler MessageStatus;
        event _ISkypeEvents_MuteEventHandler Mute;
        event _ISkypeEvents_OnlineStatusEventHandler OnlineStatus;
        event _ISkypeEvents_PluginEventClickedEventHandler PluginEventClicked;
        event _ISkypeEvents_ReplyEventHandler Reply;
        event _ISkypeEvents_SilentModeStatusChangedEventHandler SilentModeStatusChanged;
        event _ISkypeEvents_SmsMessageStatusChangedEventHandler SmsMessageStatusChanged;
        event _ISkypeEvents_SmsTargetStatusChangedEventHandler SmsTargetStatusChanged;
        event _ISkypeEvents_UserAuthorizationRequestReceivedEventHandler UserAuthorizationRequestReceived;
        event _ISkypeEvents_UserMoodEventHandler UserMood;
        event _ISkypeEvents_UserStatusEventHandler UserStatus;
        event _ISkypeEvents_VoicemailStatusEventHandler VoicemailStatus;
    }

    public class ChatMessage
    {
        public int Id { get; private set; }
        public string FromHandle { get; private set; }
        public string Body { get; private set; }

        public ChatMessage(int id, string fromHandle, string body)
        {
            Id = id;
            FromHandle = fromHandle;
            Body = body;
        }
    }

    public class Conversion
    {
        public TChatMessageStatus TextToChatMessageStatus(string text)
        {
            TChatMessageStatus status;
            return Enum.TryParse(text, true, out status) ? status : TChatMessageStatus.Unknown;
        }
    }

    public class Skype : _ISkypeEvents_Event
    {
        // Every attached Skype object gets each typed message, as every attached application
        // of the client does; one thread reads standard input for them all.
        private static readonly List<Skype> mAttached = new List<Skype>();
        private static Thread mConsoleReader = null;
        private static int mLastMessageId = 0;

        private _ISkypeEvents_AttachmentStatusEventHandler mAttachmentStatus;
        private _ISkypeEvents_MessageStatusEventHandler mMessageStatus;

        public TAttachmentStatus AttachmentStatus { get; private set; }
        public Conversion Convert { get; private set; }

        public Skype()
        {
            AttachmentStatus = TAttachmentStatus.apiAttachUnknown;
            Convert = new Conversion();
        }

        event _ISkypeEvents_AttachmentStatusEventHandler _ISkypeEvents_Event.AttachmentStatus
        {
            add { mAttachmentStatus += value; }
            remove { mAttachmentStatus -= value; }
        }

        event _ISkypeEvents_MessageStatusEventHandler _ISkypeEvents_Event.MessageStatus
        {
            add { mMessageStatus += value; }
            remove { mMessageStatus -= value; }
        }

        // Raised by the client for what this stand-in does not do.
#pragma warning disable 67
        public event _ISkypeEvents_ErrorEventHandler Error;
        public event _ISkypeEvents_FileTransferStatusChangedEventHandler FileTransferStatusChanged;
        public event _ISkypeEvents_GroupDeletedEventHandler GroupDeleted;
        public event _ISkypeEvents_GroupExpandedEventHandler GroupExpanded;
        public event _ISkypeEvents_GroupUsersEventHandler GroupUsers;
        public event _ISkypeEvents_GroupVisibleEventHandler GroupVisible;
        public event _ISkypeEvents_MuteEventHandler Mute;
        public event _ISkypeEvents_OnlineStatusEventHandler OnlineStatus;
        public event _ISkypeEvents_PluginEventClickedEventHandler PluginEventClicked;
        public event _ISkypeEvents_ReplyEventHandler Reply;
        public event _ISkypeEvents_SilentModeStatusChangedEventHandler SilentModeStatusChanged;
        public event _ISkypeEvents_SmsMessageStatusChangedEventHandler SmsMessageStatusChanged;
        public event _ISkypeEvents_SmsTargetStatusChangedEventHandler SmsTargetStatusChanged;
        public event _ISkypeEvents_UserAuthorizationRequestReceivedEventHandler UserAuthorizationRequestReceived;
        public event _ISkypeEvents_UserMoodEventHandler UserMood;
        public event _ISkypeEvents_UserStatusEventHandler UserStatus;
        public event _ISkypeEvents_VoicemailStatusEventHandler VoicemailStatus;
#pragma warning restore 67

        public void Attach(int protocol, bool wait)
        {
            AttachmentStatus = TAttachmentStatus.apiAttachSuccess;
            lock (mAttached)
            {
                if (!mAttached.Contains(this))
                {
                    mAttached.Add(this);
                }
                if (mConsoleReader == null)
                {
                    mConsoleReader = new Thread(ReadConsole);
                    mConsoleReader.IsBackground = true;
                    mConsoleReader.Start();
                }
            }

            _ISkypeEvents_AttachmentStatusEventHandler attachmentStatus = mAttachmentStatus;
            if (attachmentStatus != null)
            {
                attachmentStatus(AttachmentStatus);
            }
        }

        public void SendMessage(string handle, string text)
        {
            Console.WriteLine("To " + handle + ": " + text);
            RaiseMessageStatus(new ChatMessage(Interlocked.Increment(ref mLastMessageId), Environment.UserName, text), "SENT");
        }

        private void RaiseMessageStatus(ChatMessage message, string status)
        {
            _ISkypeEvents_MessageStatusEventHandler messageStatus = mMessageStatus;
            if (messageStatus != null)
            {
                messageStatus(message, Convert.TextToChatMessageStatus(status));
            }
        }

        private static void ReadConsole()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }

                ChatMessage message = new ChatMessage(Interlocked.Increment(ref mLastMessageId), line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
                Skype[] receivers;
                lock (mAttached)
                {
                    receivers = mAttached.ToArray();
                }
                foreach (Skype receiver in receivers)
                {
                    receiver.RaiseMessageStatus(message, "RECEIVED");
                }
            }
        }
    }
}
