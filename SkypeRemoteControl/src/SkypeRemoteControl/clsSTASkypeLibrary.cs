using System;
using SkypeLibrary;
using SKYPE4COMLib;

namespace SkypeRemoteControl
{
    /// <summary>
    /// Bridges the chat library and the rest of the program: incoming chat messages go into an auto
    /// buffer for the command handler, and outgoing sends and attach requests go into a
    /// form-timered buffer so they run on the form's thread.
    /// </summary>
    public class clsSTASkypeLibrary
    {
        #region Private Members

        /// <summary>
        /// Each shared field has its own lock object, so setting or clearing one callback never
        /// waits on another field's lock.
        /// </summary>
        private MainFrm.SetStateDelegate mSetSkypeLibraryAttachState = null;
        private Object mSetSkypeLibraryAttachStateLock = null;

        private CommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate mCommandThatComesFromClientPCAndMustBePerformedAndResponded = null;
        private Object mCommandThatComesFromClientPCAndMustBePerformedAndRespondedLock = null;

        private clsFormTimeredBuffer<structCommand> mFormTimeredBuffer = null;
        private Object mFormTimeredBufferLock = null;

        /// <summary>
        /// Public so other code can reach the queue, but every access here is made under
        /// mAutoBufferLock; outside users are expected to take the same lock.
        /// </summary>
        public clsAutoBuffer<structClientNickCommandOrResponse> mAutoBuffer = null;
        public Object mAutoBufferLock = null;

        private clsSkypeLibrary mSkypeLibrary = null;
        private Object mSkypeLibraryLock = null;

        #endregion

        #region Public Members

        public clsSTASkypeLibrary(MainFrm.SetStateDelegate setSkypeLibraryAttachState)
        {
            #region Variables

            mSetSkypeLibraryAttachStateLock = new Object();

            mCommandThatComesFromClientPCAndMustBePerformedAndRespondedLock = new Object();

            mFormTimeredBufferLock = new Object();
            
            mAutoBufferLock = new Object();

            mSkypeLibraryLock = new Object();

            #endregion

            #region Try

            // Any exception during construction is swallowed, so a failed step leaves the later
            // fields null; every user checks for null before using them.
            try
            {
                #region Set SkypeLibraryAttachState

                lock (mSetSkypeLibraryAttachStateLock)
                {
                    mSetSkypeLibraryAttachState = setSkypeLibraryAttachState;
                }

                #endregion

                #region Create Form Timered Buffer

                lock (mFormTimeredBufferLock)
                {
                    if (mFormTimeredBuffer == null)
                    {
                        // The timered buffer calls OnTimer for each queued command; 100 is passed
                        // as its interval, so sends and attaches run from the form timer and never
                        // run straight from the caller's thread.
                        mFormTimeredBuffer = new clsFormTimeredBuffer<structCommand>(new clsFormTimeredBuffer<structCommand>.PerformActionDelegate(OnTimer), 100);
                    }
                }

                #endregion

                #region Create Auto Buffer

                lock (mAutoBufferLock)
                {
                    // Incoming commands are handed to
                    // CommandThatComesFromClientPCAndMustBePerformedAndRespondedProcedure; the
                    // second argument is 0.
                    mAutoBuffer = new clsAutoBuffer<structClientNickCommandOrResponse>(new clsAutoBuffer<structClientNickCommandOrResponse>.PerformActionDelegate(CommandThatComesFromClientPCAndMustBePerformedAndRespondedProcedure), 0);
                }

                #endregion

                #region Create SkypeLibrary

                lock(mSkypeLibraryLock)
                {
                    // Created last, because its message and attach callbacks may start firing at
                    // once and need both buffers to exist already.
                    mSkypeLibrary = new clsSkypeLibrary(new clsSkypeLibrary.MessageDelegate(SkypeMessage), new SkypeLibrary.clsSkypeLibrary.AttachDelegate(AttachmentStatus));
                }
                
                #endregion
            }
            catch
            {

            }

            #endregion
        }
        
        //is called from main form thread
        [STAThread] 
        public void Dispose()
        {
            #region Try
            
            try
            {
                // The chat library is disposed first, so no new messages or attach events get
                // queued into buffers that are about to be disposed.
                lock(mSkypeLibraryLock)
                {
                    if(mSkypeLibrary != null)
                    {
                        mSkypeLibrary.Dispose();

                        mSkypeLibrary = null;
                    }
                }

                lock(mAutoBufferLock)
                {
                    if(mAutoBuffer != null)
                    {
                        mAutoBuffer.Dispose();

                        mAutoBuffer = null;
                    }
                }

                lock(mFormTimeredBufferLock)
                {
                    if(mFormTimeredBuffer != null)
                    {
                        mFormTimeredBuffer.Dispose();

                        mFormTimeredBuffer = null;
                    }
                }

                // Callbacks are cleared last, after every producer that could call them has been
                // stopped.
                lock(mCommandThatComesFromClientPCAndMustBePerformedAndRespondedLock)
                {
                    mCommandThatComesFromClientPCAndMustBePerformedAndResponded = null;
                }
                
                lock (mSetSkypeLibraryAttachStateLock)
                {
                    mSetSkypeLibraryAttachState = null;
                }
            }
            catch
            {

            }

            #endregion
        }

        #endregion

        #region Private Procedures

        #region FormTimeredBuffer

        //is called from form context because call is made from form timer
        [STAThread]
        private void OnTimer(clsSTASkypeLibrary.structCommand cmd)
        {
            // Runs on the form thread; any command type not listed is silently ignored.
            switch(cmd.CommandType)
            {
                #region eCommandTypes.SendMessage

                case eCommandTypes.SendMessage:
                {
                    // Checked again here because Dispose may have cleared the field between the
                    // enqueue and this timer tick.
                    if(mSkypeLibrary != null)
                    {
                        //do the job
                        mSkypeLibrary.SendMessage(cmd.ChatmessageFromHandle, cmd.ChatmessageBody);
                    }
                }
                break;

                #endregion

                #region eCommandTypes.Attach

                case eCommandTypes.Attach:
                {
                    if(mSkypeLibrary != null)
                    {
                        //do the job
                        mSkypeLibrary.Attach();
                    }
                }
                break;

                #endregion
            }
        }

        #endregion

        #region AutoBuffer

        //is called in threadpool thread context
        //there is a senario when skypemessage(..) is called from "form context" of
        //skype4comclass.dll which will "cause" calling (synchronous) "formcontext" CommandThatComesFromClientPCAndMustBePerformedAndRespondedProcedure(..)"
        //but WAIT!! SENARIO MUST NOT HAPPEN BECAUSE MY SPECIFIED FORM IS FORM 1 AND NOT "HIDDENFORM" OF SKYPE4COMLIB
        //so it is safe
        [MTAThread]
        private void CommandThatComesFromClientPCAndMustBePerformedAndRespondedProcedure(structClientNickCommandOrResponse clientNickCommand)
        {
            // The handler is invoked while the lock is held, so a concurrent SetCommand... call or
            // Dispose waits until the current command is finished; exceptions from the handler are
            // swallowed so the buffer keeps going.
            lock(mCommandThatComesFromClientPCAndMustBePerformedAndRespondedLock)
            {
                try
                {
                    if (mCommandThatComesFromClientPCAndMustBePerformedAndResponded != null)
                    {
                        // The handler gets a reply callback that goes back through SendMessage, so
                        // its answer is queued for the form thread and not sent from this thread.
                        mCommandThatComesFromClientPCAndMustBePerformedAndResponded.Invoke(clientNickCommand, new RespondToCommandThatComesFromClientPCDelegate(RespondToCommandThatComesFromClientPCProcedure));
                    }
                }
                catch
                {
                }
            }
        }

        #endregion

        #region RespondToCommandThatComesFromClientPCProcedure

        //is called from main form thread because call is made from main form thread
        [MTAThread]
        private void RespondToCommandThatComesFromClientPCProcedure(structClientNickCommandOrResponse clientNickResponse)
        {
            try
            {
                // Replies go to ClientNick, which holds the sender handle of the original message,
                // so the answer reaches whoever sent the command.
                SendMessage(clientNickResponse.ClientNick, clientNickResponse.CommandOrResponse);
            }
            catch
            {
            }
        }

        #endregion

        #region SendMessage

        //is called from main form thread because call is made from main form thread
        [MTAThread]
        public void SendMessage(string chatmessageFromHandle, string chatmessageBody)
        {
            // If the buffer is already disposed the message is dropped with no error.
            lock(mFormTimeredBufferLock)
            {
                if(mFormTimeredBuffer != null)
                {
                    structCommand commd;
                    commd.CommandType = eCommandTypes.SendMessage;
                    commd.ChatmessageFromHandle = chatmessageFromHandle;
                    commd.ChatmessageBody = chatmessageBody;

                    mFormTimeredBuffer.Enqueue(commd);
                }
            }
        }

        #endregion

        #region Attach

        //is called from main form thread because call is made from main form thread
        [MTAThread]
        public void Attach()
        {
            lock (mFormTimeredBufferLock)
            {
                if (mFormTimeredBuffer != null)
                {
                    structCommand commd;
                    commd.CommandType = eCommandTypes.Attach;
                    // Attach uses no handle or body; empty strings just fill the struct fields,
                    // which must all be assigned before the struct is enqueued.
                    commd.ChatmessageFromHandle = string.Empty;
                    commd.ChatmessageBody = string.Empty;

                    mFormTimeredBuffer.Enqueue(commd);
                }
            }
        }

        #endregion

        #region SetCommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate

        //is called by main form
        [MTAThread]
        public void SetCommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate(CommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate commandThatComesFromClientPCAndMustBePerformedAndResponded)
        {
            lock(mCommandThatComesFromClientPCAndMustBePerformedAndRespondedLock)
            {
                mCommandThatComesFromClientPCAndMustBePerformedAndResponded = commandThatComesFromClientPCAndMustBePerformedAndResponded;
            }
        }

        #endregion

        #region SkypeMessage

        //is called in "form context" because it is called by SkypeLibrary

        //there is a senario when skypemessage(..) is called from "form context" of
        //skype4comclass.dll which will "cause" calling (synchronous) "formcontext" CommandThatComesFromClientPCAndMustBePerformedAndRespondedProcedure(..)"
        //but WAIT!! SENARIO MUST NOT HAPPEN BECAUSE MY SPECIFIED FORM IS FORM 1 AND NOT "HIDDENFORM" OF SKYPE4COMLIB
        //so it is safe
        [STAThread] 
        private void SkypeMessage(clsSkypeLibrary.eMessageDirection messageDirection, int chatmessageId, String chatmessageFromHandle, String chatmessageBody)
        {
            #region Try

            try
            {
                #region Check message_direction Is Status_RECEIVED

                // Only received messages become commands; sent and other statuses are ignored, so
                // the program's own replies are never run as commands.
                if (messageDirection == clsSkypeLibrary.eMessageDirection.Received)
                {
                    lock(mAutoBufferLock)
                    {
                        if(mAutoBuffer != null)
                        {
                            structClientNickCommandOrResponse clientNickCommand;
                            clientNickCommand.ClientNick = chatmessageFromHandle;
                            clientNickCommand.CommandOrResponse = chatmessageBody;

                            mAutoBuffer.Enqueue(clientNickCommand);
                        }
                    }
                }

                #endregion
            }
            catch
            {

            }

            #endregion
        }

        #endregion

        #region AttachmentStatus

        //is called in the "form context" of SkypeLibrary
        [STAThread] 
        public void AttachmentStatus(TAttachmentStatus status)
        {
            lock(mSetSkypeLibraryAttachStateLock)
            {
                if(mSetSkypeLibraryAttachState != null)
                {
                    // The form is only told whether attachment succeeded; every other status,
                    // pending or refused, shows as not attached.
                    mSetSkypeLibraryAttachState.Invoke(status == TAttachmentStatus.apiAttachSuccess);
                }
            }
        }

        #endregion

        #endregion

        #region Structures

        /// <summary>
        /// Used for both directions: a sender handle with a command, or a recipient handle with a
        /// response.
        /// </summary>
        public struct structClientNickCommandOrResponse
        {
            public String ClientNick;
            public String CommandOrResponse;
        }

        #endregion

        #region Delegates

        public delegate void RespondToCommandThatComesFromClientPCDelegate(structClientNickCommandOrResponse clientNickResponse);
        public delegate void CommandThatComesFromClientPCAndMustBePerformedAndRespondedDelegate(structClientNickCommandOrResponse clientNickCommand, RespondToCommandThatComesFromClientPCDelegate respondToCommandThatComesFromClientPC);

        public delegate void AttachCallingDelegate();
        
        #endregion

        #region Enums and Structures

        public enum eCommandTypes
        {
            SendMessage,
            Attach,
        }

        public struct structCommand
        {
            public eCommandTypes CommandType;
            public String ChatmessageFromHandle;
            public String ChatmessageBody;
        }
        
        #endregion
    }
}
