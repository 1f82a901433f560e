using System;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

namespace SkypeRemoteControl
{
    /// <summary>
    /// Talks to the local WinLIRC server over one TCP socket and starts winlirc.exe when it cannot
    /// connect.
    /// </summary>
    public class clsRemoteControl
    {
        #region Private Members

        private object mServerLock = new object();
        private Socket mServer = null;

        private MainFrm.SetStateDelegate mSetRemoteControlsReadyStateDelegate = null;
        
        #endregion

        #region Public Members

        public clsRemoteControl(MainFrm.SetStateDelegate setRemoteControlsReadyStateDelegate)
        {
            #region Try

            try
            {
                lock(mServerLock)
                {
                    mSetRemoteControlsReadyStateDelegate = setRemoteControlsReadyStateDelegate;

                    if(mServer == null)
                    {
                        mServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        // 16384 matches the receive buffer in SendRequestAndGetResponse, so one
                        // reply up to that size fits in a single Receive.
                        mServer.SendBufferSize = 16384;
                        mServer.ReceiveBufferSize = 16384;

                        // The 2000 ms timeouts keep Send and Receive from blocking forever; on
                        // timeout they throw and the caller reports "No Response From Server".
                        mServer.SendTimeout = 2000;
                        mServer.ReceiveTimeout = 2000;
                    }
                }
            }
            catch
            {

            }

            #endregion
        }

        public void Dispose()
        {
            #region Try

            try
            {
                lock(mServerLock)
                {
                    if (mServer != null)
                    {
                        // The socket is only closed and nulled when it is connected; a socket that
                        // never connected stays as it is.
                        if (mServer.Connected)
                        {
                            mServer.Disconnect(true);
                            mServer.Close();

                            mServer = null;
                        }
                    }

                    mSetRemoteControlsReadyStateDelegate = null;
                }
            }
            catch
            {

            }

            #endregion
        }

        #endregion

        #region Private Procedures
            
        /// <summary>
        /// Holds mServerLock for the whole exchange, including retries and up to several 3 s
        /// sleeps, so concurrent requests are serialized and the socket is never shared
        /// mid-exchange.
        /// </summary>
        private string SendRequestAndGetResponse(string request, out string statusMessage)
        {
            string serverAnswer = string.Empty;
            statusMessage = string.Empty;

            #region Try

            try
            {
                lock (mServerLock)
                {
                    #region 1. Loop

                    // Outer retry counter: with loopIndex > 3 there are at most five passes, and
                    // after the fourth failed connect the call gives up with "Not Connected To
                    // Server".
                    int loopIndex = 0;

                    while (true)
                    {
                        int sentLen;

                        #region Check Server != null

                        if (mServer != null)
                        {
                            #region Check mServer.Connected

                            if (mServer.Connected)
                            {
                                #region Try

                                try
                                {
                                    byte[] sentBuffer = Encoding.ASCII.GetBytes(request);

                                    sentLen = mServer.Send(sentBuffer);

                                    if (sentLen > 0)
                                    {
                                        byte[] receivedBuffer = new byte[16384];
                                        // A single Receive is taken as the whole reply; a reply
                                        // split across several TCP segments would only be partly
                                        // read here.
                                        int receivedLen = mServer.Receive(receivedBuffer);

                                        if (receivedLen > 0)
                                        {
                                            #region Translate receivedBuffer and Set serverAnswer

                                            serverAnswer = Encoding.ASCII.GetString(receivedBuffer, 0, receivedLen);

                                            #endregion

                                            #region Check serverAnswer

                                            // Status comes from a substring test on the raw reply;
                                            // a reply with neither word leaves statusMessage
                                            // empty, which callers count as failure.
                                            if (serverAnswer.Contains("SUCCESS"))
                                            {
                                                statusMessage = "Success";
                                            }
                                            else if (serverAnswer.Contains("ERROR"))
                                            {
                                                statusMessage = "Error";
                                            }

                                            #endregion
                                        }
                                        else
                                        {
                                            statusMessage = "No Bytes Read";
                                        }
                                    }
                                    else
                                    {
                                        statusMessage = "No Bytes Sent";
                                    }

                                    // Any send/receive outcome ends the loop; only the
                                    // not-connected branch loops again.
                                    break; //break while loop
                                }
                                catch
                                {
                                    statusMessage = "No Response From Server";

                                    break; //break while loop
                                }

                                #endregion
                            }

                            #endregion

                            #region else

                            else
                            {
                                #region Check loopIndex

                                if (loopIndex > 3)
                                {
                                    statusMessage = "Not Connected To Server";

                                    break; //break while loop
                                }

                                #endregion

                                #region Check WinLIRC Process Is Running

                                int startWinLIRCLoopIndex = 0;

                                while (true)
                                {
                                    // The process check is done by name, so any running process
                                    // called winlirc counts as the server.
                                    if (System.Diagnostics.Process.GetProcessesByName("winlirc").Length > 0)
                                    {
                                        #region Try

                                        try
                                        {
                                            //reconnect
                                            mServer.Connect("127.0.0.1", 8765);
                                        }
                                        catch
                                        {
                                            #region Restart mServer

                                            // On a failed Connect the socket is replaced, because
                                            // a socket whose Connect failed cannot be reused. An
                                            // exception from this second Connect escapes to the
                                            // outer catch and ends the request with whatever
                                            // status was set before.
                                            mServer.Disconnect(false);
                                            mServer.Close();

                                            mServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                            mServer.SendBufferSize = 16384;
                                            mServer.ReceiveBufferSize = 16384;

                                            mServer.SendTimeout = 2000;
                                            mServer.ReceiveTimeout = 2000;

                                            mServer.Connect("127.0.0.1", 8765);

                                            #endregion
                                        }

                                        #endregion

                                        // Waits 3 s after connecting before the outer loop checks
                                        // Connected again and sends.
                                        Thread.Sleep(3000);
                                        
                                        break;  //break while loop
                                    }

                                    // Up to five start attempts are made; each start is followed
                                    // by a 3 s wait for the process to show up before it is
                                    // checked again.
                                    if (startWinLIRCLoopIndex > 3)
                                    {
                                        statusMessage = "WinLIRC Server Is Not Loaded";

                                        break; //break while loop
                                    }

                                    ProcessStartInfo startInfo = new ProcessStartInfo();
                                    startInfo.WorkingDirectory = Application.StartupPath;
                                    // winlirc.exe is expected next to this program's executable,
                                    // and it is started with that folder as its working directory.
                                    startInfo.FileName = Application.StartupPath + "\\winlirc.exe"; 

                                    Process.Start(startInfo);

                                    Thread.Sleep(3000);

                                    startWinLIRCLoopIndex++;
                                }

                                #endregion
                            }

                            #endregion
                        }

                        #endregion

                        #region else

                        else
                        {
                            statusMessage = "No Socket Instance Created";

                            break; //break while loop
                        }

                        #endregion

                        loopIndex++;
                    }

                    #endregion
                }
            }
            catch
            {

            }

            #endregion

            #region Notify Remote Controls Ready State

            // Runs after the lock is released, on every call, so the form's ready indicator always
            // follows the outcome of the last request.
            if (mSetRemoteControlsReadyStateDelegate != null)
            {
                mSetRemoteControlsReadyStateDelegate.Invoke(statusMessage == "Success");
            }

            #endregion

            return serverAnswer;
        }

        private static string RemoveLineBreaks(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // Line breaks are stripped from names because the protocol is line based; an embedded
            // CR or LF would end the request early and start a second command.
            return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
        
        #endregion
    	
        #region GetAllRemoteControlsAndButtons
        
        public String[] GetAllRemoteControlsAndButtons(String remoteControlName, out String statusMessage)
        {
            String[] remoteControlsAndButtons = null;
            statusMessage = string.Empty;

            #region Try

            try
            {
                string response = SendRequestAndGetResponse("LIST " + RemoveLineBreaks(remoteControlName) + "\r\n", out statusMessage);

                #region check response and statusMessage

                if (!string.IsNullOrEmpty(response) && (statusMessage == "Success"))
                {
                    response = response.Replace("\r\n", "\n");
                    #region Create remoteControlsAndButtons from response

                    // The reply is normalized to LF and split with empty lines dropped; the
                    // indexes below assume WinLIRC's reply layout: SUCCESS at index 2, the item
                    // count at index 4, and the items from index 5. For example, a count of 3
                    // takes items 5 to 7.
                    string[] tempRemoteControlsAndButtons = response.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

                    if (tempRemoteControlsAndButtons[2] == "SUCCESS")
                    {
                        // A short or malformed reply throws here or in the copy loop; the catch
                        // then makes the method return null.
                        int numberOfControls = int.Parse(tempRemoteControlsAndButtons[4]);

                        remoteControlsAndButtons = new string[numberOfControls];
                        for (int i = 0; i < numberOfControls; i++)
                        {
                            remoteControlsAndButtons[i] = tempRemoteControlsAndButtons[i + 5];
                        }
                    }

                    #endregion
                }

                #endregion
            }
            catch
            {

            }

            #endregion

            return remoteControlsAndButtons;
        }
        
        #endregion
    	
        #region SendRemoteControlSignal

        public bool SendRemoteControlSignal(String remoteControlName, String buttonName, int repsNumber, out String statusMessage)
        {
            bool sendSuccess = false;
            statusMessage = string.Empty;

            #region Try

            try
            {
                // SEND_ONCE takes the remote name, the button name and a repeat count, separated
                // by spaces and ended with CRLF.
                string response = SendRequestAndGetResponse("SEND_ONCE " + RemoveLineBreaks(remoteControlName) + " " + RemoveLineBreaks(buttonName) + " " + repsNumber.ToString() + "\r\n", out statusMessage);

                #region check response and statusMessage

                // Success depends only on the SUCCESS/ERROR test made in
                // SendRequestAndGetResponse, not on any other part of the reply text.
                if (!string.IsNullOrEmpty(response) && (statusMessage == "Success"))
                {
                    sendSuccess = true;
                }

                #endregion
            }
            catch
            {
            }

            #endregion

            return sendSuccess;
        }

        #endregion
    }
}
