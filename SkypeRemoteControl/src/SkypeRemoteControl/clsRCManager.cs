/*
 * Loads settings from the registry, owns a remote control object, runs two once-a-second countdown
 * loops and turns text commands from a client into remote-control signals or setting changes, then
 * hands a text reply to a callback. The constructor starts both loops, and each loop reports its
 * count through a UI delegate and does its periodic work when the count runs out. Both loop
 * bodies, the constructor, Dispose and the command handler all take mLock, so a long command,
 * including its sleeps, holds back the countdown ticks, and the reverse. Dispose stops the loops
 * by nulling their delegates. Exceptions in the constructor, Dispose and the command handler are
 * caught and dropped.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SkypeRemoteControl
{
  /// <summary>
  /// The class has no base list, so Dispose is an ordinary public method that callers must invoke
  /// themselves.
  /// </summary>
  public class clsRCManager
  {
    /// <summary>
    /// The one lock shared by the constructor, both countdown loop bodies, Dispose and the command
    /// handler.
    /// </summary>
    object mLock = new object();

    /// <summary>
    /// Read for the current remote, delay and repeat count, changed and saved by the rc:, delay:
    /// and repeats: commands, and set to null by Dispose, after which commands get no reply.
    /// </summary>
    clsConfig                       mConfig;
    clsRemoteControl                mRemoteControl;
    /// <summary>
    /// Each countdown delegate is also the run flag for its loop: the loop keeps ticking while it
    /// is non-null and ends once Dispose sets it to null.
    /// </summary>
    MainFrm.SetCountDownDelegate    mSetRemoteControlsReadyCountDownDelegate;
    MainFrm.SetCountDownDelegate    mSetSkypeLibraryAttachCountDownDelegate;
    /// <summary>
    /// Each task sets its own field back to null when its loop ends.
    /// </summary>
    Task                            mSetRemoteControlsReadyCountDownTask;
    Task                            mSetSkypeLibraryAttachCountDownTask;

    public clsRCManager(
        MainFrm.SetCountDownDelegate        setRemoteControlsReadyCountDownDelegate
      , MainFrm.SetCountDownDelegate        setSkypeLibraryAttachCountDownDelegate
      , MainFrm.SetStateDelegate            setRemoteControlsReadyStateDelegate
      , clsSTASkypeLibrary.AttachCallingDelegate
                                            attachCallingDelegate
    )
    {
      // The tasks started below are on other threads, so their first tick waits on this lock until
      // the constructor returns.
      lock (mLock)
      {
        try
        {
          //Get configuration from Registry.
          mConfig = clsConfig.LoadConfigurationFromRegistry();
          //Create RemoteControl, it detects the existing Remote Controls and build all the needed utilities.
          mRemoteControl = new clsRemoteControl(setRemoteControlsReadyStateDelegate);

          //Update the UI CountDown number label.
          mSetRemoteControlsReadyCountDownDelegate = setRemoteControlsReadyCountDownDelegate;
          // Fields start as null in a new instance, so this check is always true here and the task
          // is always created.
          if (mSetRemoteControlsReadyCountDownTask == null)
          {
            this.mSetRemoteControlsReadyCountDownTask = new Task(() =>
            {
              // Trace: ticks show 4, 3, 2, 1, 0, then the sixth tick sees 0, does the refresh,
              // resets to 60 and shows 59. After that the refresh runs about every 60 seconds plus
              // the time the work takes.
              int lCountDown = 5;
              bool lStopCountDown = false;

              while (!lStopCountDown)
              {
                lock (mLock)
                {
                  if (mSetRemoteControlsReadyCountDownDelegate != null)
                  {
                    if (lCountDown == 0)
                    {
                      if (mRemoteControl != null)
                      {//Update Remote Controls and Buttons
                        string lErrorDescription = string.Empty;
                        // An empty name asks for the list of remote names, as the help command
                        // does; the names and error text are not used here.
                        mRemoteControl.GetAllRemoteControlsAndButtons(string.Empty, out lErrorDescription);
                      }
                      lCountDown = 60;
                    }

                    lCountDown--;

                    mSetRemoteControlsReadyCountDownDelegate(lCountDown);
                  }
                  else
                  {
                    // The delegate is null only after Dispose, so this ends the loop on the first
                    // tick after disposal.
                    lStopCountDown = true;
                  }
                }
                // The sleep is outside the lock, so commands and the other loop can take it
                // between ticks.
                Thread.Sleep(1000);
              }

              mSetRemoteControlsReadyCountDownTask = null;//Not needed when done. clsRCManager.Dispose checks this.
            });
            mSetRemoteControlsReadyCountDownTask.Start();
          }
          //Update SkypeLibrary Status number label, calls attachCallingDelegate when the countdown reaches zero
          mSetSkypeLibraryAttachCountDownDelegate = setSkypeLibraryAttachCountDownDelegate;
          // Same countdown as the first loop, but when the count runs out it calls
          // attachCallingDelegate instead of refreshing the remote list.
          if (mSetSkypeLibraryAttachCountDownTask == null)
          {
            this.mSetSkypeLibraryAttachCountDownTask = new Task(() =>
            {
              int lCountDown = 5;
              bool lStopCountDown = false;

              while (!lStopCountDown)
              {
                lock (mLock)
                {
                  if (mSetSkypeLibraryAttachCountDownDelegate != null)
                  {
                    if (lCountDown == 0)
                    {
                      // This is the captured constructor parameter, which never changes, so if it
                      // was passed as null this loop only counts and shows numbers.
                      if (attachCallingDelegate != null)
                      {
                        attachCallingDelegate();
                      }
                      lCountDown = 60;
                    }

                    lCountDown--;

                    mSetSkypeLibraryAttachCountDownDelegate(lCountDown);
                  }
                  else
                  {
                    lStopCountDown = true;
                  }
                }
                Thread.Sleep(1000);
              }

              mSetSkypeLibraryAttachCountDownTask = null;//Not needed when done. clsRCManager.Dispose checks this.
            });
            mSetSkypeLibraryAttachCountDownTask.Start();
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Setting the delegates to null makes each loop stop on its next tick, within about a second.
    /// Dispose does not wait for the tasks to end.
    /// </summary>
    public void Dispose()
    {
      lock (mLock)
      {
        try
        {
          if (mSetRemoteControlsReadyCountDownDelegate != null)
          {
            mSetRemoteControlsReadyCountDownDelegate = null;
          }
          if (mSetSkypeLibraryAttachCountDownDelegate != null)
          {
            mSetSkypeLibraryAttachCountDownDelegate = null;
          }

          if (mRemoteControl != null)
          {
            mRemoteControl.Dispose();
            mRemoteControl = null;
          }

          // With mConfig null, the guard in the command handler fails, so later commands are
          // ignored and get no reply.
          mConfig = null;
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Splits the message on commas and looks only at the first item to choose help?, rc:, delay:
    /// or repeats:. Otherwise it sends every item as a button to the selected remote. The reply
    /// text is written into CommandOrResponse and passed to the callback. The whole method runs
    /// inside mLock.
    /// </summary>
    public void PerformCommandThatComesFromClientPCAndRespondToIt(clsSTASkypeLibrary.structClientNickCommandOrResponse clientNickCommand, clsSTASkypeLibrary.RespondToCommandThatComesFromClientPCDelegate respondToCommandThatComesFromClientPC)
    {
      lock (mLock)
      {
        try
        {
          // If any of these checks fails, no reply is sent at all.
          if (mRemoteControl != null && mConfig != null && !string.IsNullOrEmpty(clientNickCommand.CommandOrResponse) && respondToCommandThatComesFromClientPC != null)
          {
            System.Text.StringBuilder lResponseToClient = new System.Text.StringBuilder();
            string lErrorDescription = string.Empty;

            // Empty entries are dropped, so "1,,2" gives two items. A message made only of commas
            // gives an empty array, and then an empty reply is still sent.
            string[] lFirstSplitCommands = clientNickCommand.CommandOrResponse.Split(new string[] { "," }/*Separator*/, StringSplitOptions.RemoveEmptyEntries);
            if (lFirstSplitCommands != null && lFirstSplitCommands.Length > 0)
            {//Received Command(s)
              // This is an exact match after lowercasing with no trimming, so " help?" goes to the
              // send branch. Items after "help?" are ignored.
              if (lFirstSplitCommands[0].ToLower() == "help?")
              {//This is how to handle "help?" command, which means you've recieved a message that contains "help?".
                string[] lRemoteControlNames = mRemoteControl.GetAllRemoteControlsAndButtons(string.Empty, out lErrorDescription);
                if (lRemoteControlNames != null)
                {
                  lResponseToClient.AppendLine("----------------------------------------");
                  lResponseToClient.AppendLine("Supported Remote Controls:");
                  foreach (string lRemoteControlName in lRemoteControlNames)
                  {
                    lResponseToClient.AppendLine(lRemoteControlName);
                  }

                  if (!string.IsNullOrEmpty(mConfig.CurrentRemoteControl))
                  {
                    // Array.IndexOf compares the strings exactly and with case.
                    if (Array.IndexOf(lRemoteControlNames, mConfig.CurrentRemoteControl) != -1)
                    {
                      // A non-empty name returns that remote's button names instead of the remote
                      // names.
                      string[] lRemoteControlButtonNames = mRemoteControl.GetAllRemoteControlsAndButtons(mConfig.CurrentRemoteControl, out lErrorDescription);
                      if (lRemoteControlButtonNames != null)
                      {
                        lResponseToClient.AppendLine("----------------------------------------");
                        lResponseToClient.AppendLine("Selected Remote Control: " + mConfig.CurrentRemoteControl);
                        lResponseToClient.AppendLine("----------------------------------------");
                        lResponseToClient.AppendLine("Supported buttons:");
                        foreach (string lRemoteControlButtonName in lRemoteControlButtonNames)
                        {
                          lResponseToClient.AppendLine(lRemoteControlButtonName);
                        }
                      }
                      else
                      {
                        lResponseToClient.AppendLine("----------------------------------------");
                        lResponseToClient.AppendLine("No Information About Remote Control's Buttons. ((n))");
                      }
                    }
                    else
                    {
                      lResponseToClient.AppendLine("----------------------------------------");
                      lResponseToClient.AppendLine("Wrong Remote Control Selected: " + mConfig.CurrentRemoteControl + " ((n))");
                    }
                  }
                  else
                  {
                    lResponseToClient.AppendLine("----------------------------------------");
                    lResponseToClient.AppendLine("No Information About Selected Remote Control. ((n))");
                  }
                }
                else
                {
                  lResponseToClient.AppendLine("----------------------------------------");
                  lResponseToClient.AppendLine("No Information About Remote Controls. ((n))");
                }
                lResponseToClient.AppendLine("----------------------------------------");
                // The values are read straight from mConfig, so they show whatever the delay: and
                // repeats: commands last stored.
                lResponseToClient.AppendLine("Current Delay is set to: " + mConfig.DelayBetweenSendsInMilliseconds + "ms");
                lResponseToClient.AppendLine("Current Repeats Number is set to: " + mConfig.NumOfRepetitions);

                lResponseToClient.AppendLine("----------------------------------------");
                lResponseToClient.AppendLine("Supported Commands:");
                lResponseToClient.AppendLine("help?");
                lResponseToClient.AppendLine("rc:[Remote Control Name]");
                lResponseToClient.AppendLine("delay:[0 < X < 10000] (In milliseconds)");
                lResponseToClient.AppendLine("repeats:[0 < X < 10]");
                lResponseToClient.AppendLine("----------------------------------------");
              }
              else if (lFirstSplitCommands[0].ToLower().Contains("rc:"))
              {
                // Splits on every colon, so index 1 is only the text between the first and second
                // colon. "rc:" with nothing after it selects the empty name, which no remote has.
                string[] lRemoteControlSplitCommands = lFirstSplitCommands[0].Split(new string[] { ":" }/*Separator*/, StringSplitOptions.RemoveEmptyEntries);
                // The matching above used a lowercase copy, but this split uses the original text,
                // so "RC:tv" keeps "tv" as typed. The item contains "rc:", so index 0 always
                // exists, and a bare "rc:" is padded with an empty name here.
                if (lRemoteControlSplitCommands.Length < 2)
                {
                  lRemoteControlSplitCommands = new string[] { lRemoteControlSplitCommands[0], string.Empty };
                }

                //Remove all the spaces
                lRemoteControlSplitCommands[1] = lRemoteControlSplitCommands[1].Replace(" ", "");//Remove all spaces

                string[] lRemoteControlNames = mRemoteControl.GetAllRemoteControlsAndButtons(string.Empty, out lErrorDescription);
                if (lRemoteControlNames != null)
                {
                  // The name is matched after every space is removed, case-sensitively, against
                  // the remote names returned at this moment.
                  if (Array.IndexOf(lRemoteControlNames, lRemoteControlSplitCommands[1]) != -1)
                  {
                    //change the remote control
                    mConfig.CurrentRemoteControl = lRemoteControlSplitCommands[1];
                    // The setting is saved before the reply is built. If the save throws, the
                    // outer catch drops the reply.
                    mConfig.SaveConfigurationToRegistry();

                    lResponseToClient.AppendLine("----------------------------------------");
                    lResponseToClient.AppendLine("Selected Remote Control: " + mConfig.CurrentRemoteControl);
                    lResponseToClient.AppendLine("----------------------------------------");
                    lResponseToClient.AppendLine("Supported buttons:");
                    string[] lRemoteControlButtonNames = mRemoteControl.GetAllRemoteControlsAndButtons(mConfig.CurrentRemoteControl, out lErrorDescription);
                    if (lRemoteControlButtonNames != null)
                    {
                      foreach (string lRemoteControlButtonName in lRemoteControlButtonNames)
                      {
                        lResponseToClient.AppendLine(lRemoteControlButtonName);
                      }
                    }
                    else
                    {
                      lResponseToClient.AppendLine("----------------------------------------");
                      lResponseToClient.AppendLine("No Information About Remote Control's Buttons. ((n))");
                    }
                  }
                  else
                  {
                    lResponseToClient.AppendLine("----------------------------------------");
                    lResponseToClient.AppendLine("Wrong Remote Control Selected: " + lRemoteControlSplitCommands[1] + " ((n))");
                  }
                }
                else
                {
                  lResponseToClient.AppendLine("----------------------------------------");
                  lResponseToClient.AppendLine("No Information About Remote Controls. ((n))");
                }
                lResponseToClient.AppendLine("----------------------------------------");
              }
              else if (lFirstSplitCommands[0].ToLower().Contains("delay:"))
              {
                // For "delay:" with no value, the split has only one entry. Index 1 then throws
                // inside the try below and ends in the failure reply.
                string[] lDelaySplitCommands = lFirstSplitCommands[0].Split(new string[] { ":" }/*Separator*/, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                  //Remove all the spaces
                  lDelaySplitCommands[1] = lDelaySplitCommands[1].Replace(" ", "");//Remove all spaces

                  // A missing value, parse failures and overflow fall into the catch below, which
                  // replaces any partial reply with a failure line.
                  int lDelayInMilliseconds = int.Parse(lDelaySplitCommands[1]);

                  // The value is clamped to 0..10000, so "delay:20000" stores 10000 and "delay:-5"
                  // stores 0.
                  if (lDelayInMilliseconds < 0)
                  {
                    lDelayInMilliseconds = 0;
                  }
                  if (lDelayInMilliseconds > 10000)
                  {
                    lDelayInMilliseconds = 10000;
                  }
                  //change the delay
                  mConfig.DelayBetweenSendsInMilliseconds = lDelayInMilliseconds;
                  mConfig.SaveConfigurationToRegistry();

                  lResponseToClient.AppendLine("----------------------------------------");
                  lResponseToClient.AppendLine("Current Delay is set to: " + mConfig.DelayBetweenSendsInMilliseconds + "ms");
                  lResponseToClient.AppendLine("----------------------------------------");
                }
                catch
                {
                  // If the registry save throws, the new value is already set in mConfig even
                  // though this reply reports a failure.
                  lResponseToClient.Clear();
                  lResponseToClient.AppendLine("Command failed: " + lFirstSplitCommands[0] + " ((n))");
                }
              }
              else if (lFirstSplitCommands[0].ToLower().Contains("repeats:"))
              {
                // This is parsed and handled like delay:, and a missing or non-numeric value ends
                // in the failure reply below.
                string[] lRepeatsSplitCommands = lFirstSplitCommands[0].Split(new string[] { ":" }/*Separator*/, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                  //Remove all the spaces
                  lRepeatsSplitCommands[1] = lRepeatsSplitCommands[1].Replace(" ", "");//Remove all spaces

                  int lNumOfRepetitions = int.Parse(lRepeatsSplitCommands[1]);

                  // Clamped to 0..10, so 15 is stored as 10.
                  if (lNumOfRepetitions < 0)
                  {
                    lNumOfRepetitions = 0;
                  }
                  if (lNumOfRepetitions > 10)
                  {
                    lNumOfRepetitions = 10;
                  }
                  //change the repeats
                  mConfig.NumOfRepetitions = lNumOfRepetitions;
                  mConfig.SaveConfigurationToRegistry();

                  lResponseToClient.AppendLine("----------------------------------------");
                  lResponseToClient.AppendLine("Current Repeats Number is set to: " + mConfig.NumOfRepetitions);
                  lResponseToClient.AppendLine("----------------------------------------");
                }
                catch
                {
                  lResponseToClient.Clear();
                  lResponseToClient.AppendLine("Command failed: " + lFirstSplitCommands[0] + " ((n))");
                }
              }
              else
              {//Check all each command... 0,0,0 mute:on,mute:off
                // Items are handled in order, each with its own succeed or failed line. A later
                // item such as "delay:5" is not treated as a setting and is sent as a button name.
                for (int lCommandIndex = 0; lCommandIndex < lFirstSplitCommands.Length; lCommandIndex++)
                {
                  int lNumberOfCommands;
                  // Spaces around an item, as in "1, 2", are dropped first.
                  lFirstSplitCommands[lCommandIndex] = lFirstSplitCommands[lCommandIndex].Trim();
                  // An item that parses as an integer is sent one character at a time. For
                  // example, "105" sends the buttons 1, 0 and 5. TryParse also accepts signs, so
                  // "-1" sends "-" as a button.
                  bool lIsNumber = int.TryParse(lFirstSplitCommands[lCommandIndex], out lNumberOfCommands);
                  if (lIsNumber)
                  {//If it is 000 then send 0 3 times
                    bool lAllCharactersWereSent = true;
                    // Each digit is sent as its own button, and the loop stops at the first
                    // character that fails, so the rest of that item is skipped.
                    for (int lCharactersIndex = 0; lCharactersIndex < lFirstSplitCommands[lCommandIndex].Length; lCharactersIndex++)
                    {
                      // Every send uses the remote and repeat count held in mConfig at this
                      // moment.
                      if (!mRemoteControl.SendRemoteControlSignal(mConfig.CurrentRemoteControl, lFirstSplitCommands[lCommandIndex][lCharactersIndex].ToString(), mConfig.NumOfRepetitions, out lErrorDescription))
                      {
                        lAllCharactersWereSent = false;
                        break;
                      }
                      if (mConfig.DelayBetweenSendsInMilliseconds > 0)
                      {
                        // This sleep happens while mLock is held. For example, "12345" with a 500
                        // ms delay holds the lock for about 2.5 seconds, which also pauses both
                        // countdowns. The pause follows the last character too.
                        Thread.Sleep(mConfig.DelayBetweenSendsInMilliseconds);
                      }
                    }
                    if (lAllCharactersWereSent)
                    {
                      lResponseToClient.AppendLine("Command succeed: " + lFirstSplitCommands[lCommandIndex] + " ((y))");
                    }
                    else
                    {
                      lResponseToClient.AppendLine("Command failed: " + lFirstSplitCommands[lCommandIndex] + " ((n))");
                    }
                  }
                  else
                  {//If it's not a number, just send the command that it is
                    // Text that is not a number, such as "mute:on", is sent whole as one button
                    // name.
                    if (mRemoteControl.SendRemoteControlSignal(mConfig.CurrentRemoteControl, lFirstSplitCommands[lCommandIndex], mConfig.NumOfRepetitions, out lErrorDescription))
                    {
                      // Here the pause follows only a successful send. In the number path, a pause
                      // follows each character that was sent.
                      if (mConfig.DelayBetweenSendsInMilliseconds > 0)
                      {
                        Thread.Sleep(mConfig.DelayBetweenSendsInMilliseconds);
                      }
                      lResponseToClient.AppendLine("Command succeed: " + lFirstSplitCommands[lCommandIndex] + " ((y))");
                    }
                    else
                    {
                      lResponseToClient.AppendLine("Command failed: " + lFirstSplitCommands[lCommandIndex] + " ((n))");
                    }
                  }
                }
              }
            }

            // Each reply line ends with a newline from AppendLine.
            clientNickCommand.CommandOrResponse = lResponseToClient.ToString();
            // The reply callback is called while mLock is still held.
            respondToCommandThatComesFromClientPC(clientNickCommand);
          }
        }
        catch
        {
        }
      }
    }
  }
}
