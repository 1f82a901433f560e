/*
 * Wraps a single SKYPE4COMLib Skype COM object and passes two kinds of its events to the caller
 * through delegates given to the constructor: attachment status changes and chat messages that are
 * sent or received. The constructor stores the delegates under a lock and then calls
 * SetEventHandlers. After that, OurAttachmentStatus and OurMessageStatus call the stored delegates
 * while holding that same lock. Dispose clears the delegates under the lock, so later callbacks do
 * nothing. Every other Our* handler has an empty body.
 */
using SKYPE4COMLib;
using System;

namespace SkypeLibrary
{
    public partial class clsSkypeLibrary
    {
        /// <summary>
        /// Created together with the instance, before the constructor body runs. It is public, so
        /// callers can use it directly. SendMessage, Attach and the status conversions in
        /// OurMessageStatus all go through this object.
        /// </summary>
        public SKYPE4COMLib.Skype skype = new SKYPE4COMLib.Skype();
        /// <summary>
        /// Every read and write of the two delegate fields takes this lock. Because of that,
        /// Dispose waits for a callback that is already running, and a callback never sees one
        /// delegate cleared and the other still set.
        /// </summary>
        private object mLock = new object();
        private MessageDelegate mMessageDelegate = null;
        private AttachDelegate mAttachDelegate = null;

        /// <summary>
        /// The handle and body come from ChatMessage.FromHandle and ChatMessage.Body. For a sent
        /// message, the handle is still the message's FromHandle, not the recipient's.
        /// </summary>
        public delegate void MessageDelegate(eMessageDirection messageDirection, int chatmessageId, string chatmessageFromHandle, string chatmessageBody);
        public delegate void AttachDelegate(SKYPE4COMLib.TAttachmentStatus status);

        public enum eMessageDirection
        {
            Sent,
            Received
        }

        /// <summary>
        /// Either delegate may be null, because the callbacks check before invoking. Any exception
        /// from storing the delegates or from SetEventHandlers is swallowed. Construction therefore
        /// never throws, and the caller gets no sign that setup failed.
        /// </summary>
        public clsSkypeLibrary(MessageDelegate messageDelegate, AttachDelegate attachDelegate)
        {
            try
            {
                lock (mLock)
                {
                    mMessageDelegate = messageDelegate;
                    mAttachDelegate = attachDelegate;
                }
                SetEventHandlers();
            }
            catch { }
        }

        /// <summary>
        /// Only detaches the caller's delegates; the skype object is left as it is. A delegate may
        /// call Dispose from inside a callback, because the lock is already held by that thread and
        /// C# locks are re-entrant.
        /// </summary>
        public void Dispose()
        {
            try
            {
                lock (mLock)
                {
                    // Clear all delegate references.

                    mMessageDelegate = null;
                    mAttachDelegate = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// The first argument is passed to skype.SendMessage as the target handle. Exceptions are
        /// swallowed, so a failed send gives the caller no indication.
        /// </summary>
        public void SendMessage(string chatmessageFromHandle, string chatmessageBody)
        {
            try
            {
                skype.SendMessage(chatmessageFromHandle, chatmessageBody);
            }
            catch { }
        }

        public bool Attach()
        {
            try
            {
                skype.Attach(9, false);
            }
            catch { }
            // The result comes from AttachmentStatus after the attempt. If Attach threw, the
            // exception has already been dropped, and whatever status the object now reports
            // decides true or false.
            return skype.AttachmentStatus == SKYPE4COMLib.TAttachmentStatus.apiAttachSuccess;

        }

        /// <summary>
        /// This handler and the others with empty bodies below have no effect when called.
        /// </summary>
        public void OurApplicationConnecting (SKYPE4COMLib.Application application, SKYPE4COMLib.UserCollection usercollection)
        {
                
        }           

        public void OurApplicationDatagram(SKYPE4COMLib.Application application, SKYPE4COMLib.ApplicationStream applicationstream, string itext)
        {
               
        }    

        public void OurApplicationReceiving(SKYPE4COMLib.Application application, SKYPE4COMLib.ApplicationStreamCollection applicationstreamcollection)
        {
               
        }    

        public void OurApplicationSending(SKYPE4COMLib.Application application, SKYPE4COMLib.ApplicationStreamCollection applicationstreamcollection)
        {
               
        }    

        public void OurApplicationStreams(SKYPE4COMLib.Application application, SKYPE4COMLib.ApplicationStreamCollection applicationstreamcollection)
        {
               
        }    

        public void OurAsyncSearchUsersFinished(int cookie, SKYPE4COMLib.UserCollection usercollection)
        {
               
        }    

        /// <summary>
        /// Forwards the status unchanged while holding the lock. It does nothing after Dispose or
        /// when the constructor received a null attach delegate.
        /// </summary>
        public void OurAttachmentStatus(SKYPE4COMLib.TAttachmentStatus status)
        {
            lock (mLock)
            {
                if (mAttachDelegate != null)
                {
                    mAttachDelegate(status);
                }
            }
        }    

        public void OurAutoAway(bool automatic)
        {
               
        }    

        public void OurCallDtmfReceived(SKYPE4COMLib.Call call, string code)
        {
               
        }    

        public void OurCallHistory()
        {
               
        }    

        public void OurCallInputStatusChanged(SKYPE4COMLib.Call call, bool status)
        {
               
        }    

        public void OurCallSeenStatusChanged(SKYPE4COMLib.Call call, bool status)
        {
               
        }    

        public void OurCallStatus(SKYPE4COMLib.Call call, SKYPE4COMLib.TCallStatus status)
        {
               
        }    

        public void OurCallTransferStatusChanged(SKYPE4COMLib.Call call, SKYPE4COMLib.TCallStatus status)
        {
               
        }    

        public void OurCallVideoReceiveStatusChanged(SKYPE4COMLib.Call call, SKYPE4COMLib.TCallVideoSendStatus status)
        {
               
        }    

        public void OurCallVideoSendStatusChanged(SKYPE4COMLib.Call call, SKYPE4COMLib.TCallVideoSendStatus status)
        {
               
        }    

        public void OurCallVideoStatusChanged(SKYPE4COMLib.Call call, SKYPE4COMLib.TCallVideoStatus status)
        {
               
        }    

        public void OurChatMemberRoleChanged(SKYPE4COMLib.IChatMember ichatmember, SKYPE4COMLib.TChatMemberRole role)
        {
               
        }    

        public void OurChatMembersChanged(SKYPE4COMLib.Chat chat, SKYPE4COMLib.UserCollection usercollection)
        {
               
        }    

        public void OurCommand(SKYPE4COMLib.Command command)
        {
               
        }    

        public void OurConnectionStatus(SKYPE4COMLib.TConnectionStatus status)
        {
               
        }    

        public void OurContactsFocused(string contacts)
        {
               
        }    

        public void OurError(SKYPE4COMLib.Command command, int number, string description)
        {
               
        }    

        public void OurFileTransferStatusChanged(SKYPE4COMLib.IFileTransfer ifiletransfer, SKYPE4COMLib.TFileTransferStatus status)
        {
               
        }

        public void OurGroupDeleted(int group)
        {
               
        }    

        public void OurGroupExpanded(SKYPE4COMLib.Group group, bool expanded)
        {
               
        }    

        public void OurGroupUsers(SKYPE4COMLib.Group group, SKYPE4COMLib.UserCollection usercollection)
        {
               
        }    

        public void OurGroupVisible(SKYPE4COMLib.Group group, bool visible)
        {
               
        }    

        public void OurMessageHistory(string user)
        {
               
        }

        /// <summary>
        /// Reports a message only for the two statuses converted from the texts "RECEIVED" and
        /// "SENT". Any other status produces no call.
        /// </summary>
        public void OurMessageStatus(SKYPE4COMLib.ChatMessage chatmessage, SKYPE4COMLib.TChatMessageStatus status)
        {
            lock (mLock)
            {
                if (mMessageDelegate != null)
                {
                    // The comparison values are converted through skype.Convert on each event, not
                    // cached. For example, a message whose status matches "RECEIVED" leads to one
                    // call with Received and that message's Id, FromHandle and Body.
                    if (status == skype.Convert.TextToChatMessageStatus("RECEIVED"))
                    {
                        mMessageDelegate(eMessageDirection.Received, chatmessage.Id, chatmessage.FromHandle, chatmessage.Body);
                    }
                    else if (status == skype.Convert.TextToChatMessageStatus("SENT"))
                    {
                        mMessageDelegate(eMessageDirection.Sent, chatmessage.Id, chatmessage.FromHandle, chatmessage.Body);
                    }
                }
            }
        }

        public void OurMute(bool mute)
        {
               
        }

        public void OurOnlineStatus(SKYPE4COMLib.User user, SKYPE4COMLib.TOnlineStatus status)
        {
               
        }

        public void OurPluginEventClicked(SKYPE4COMLib.PluginEvent pluginevent)
        {
               
        }

        public void OurPluginMenuItemClicked(SKYPE4COMLib.PluginMenuItem pluginmenuitem, SKYPE4COMLib.UserCollection usercollection, SKYPE4COMLib.TPluginContext plugincontext, string contextid)
        {
               
        }

        public void OurReply(SKYPE4COMLib.Command command)
        {
               
        }

        public void OurSilentModeStatusChanged(bool silent)
        {
               
        }

        public void OurSmsMessageStatusChanged(SKYPE4COMLib.SmsMessage smsmessage, SKYPE4COMLib.TSmsMessageStatus status)
        {
               
        }

        public void OurSmsTargetStatusChanged(SKYPE4COMLib.SmsTarget smstarget, SKYPE4COMLib.TSmsTargetStatus status)
        {
               
        }

        public void OurUILanguageChanged(string code)
        {
               
        }

        public void OurUserAuthorizationRequestReceived(SKYPE4COMLib.User user)
        {
               
        }

        public void OurUserMood(SKYPE4COMLib.User user, string moodtext)
        {
               
        }

        /// <summary>
        /// Like the other handlers here apart from OurAttachmentStatus and OurMessageStatus, this
        /// one never reaches the caller's delegates.
        /// </summary>
        public void OurUserStatus(SKYPE4COMLib.TUserStatus status)
        {
               
        }

        public void OurVoicemailStatus(SKYPE4COMLib.Voicemail voicemail, SKYPE4COMLib.TVoicemailStatus status)
        {
               
        }

        public void OurWallpaperChanged(string path)
        {
               
        }

    }
}
