using System;
using System.Diagnostics;
using Xunit;

namespace SkypeRemoteControl.Tests
{
    /// <summary>
    /// The program, attached, with the WinLIRC stand-in running beside it.
    /// </summary>
    public sealed class ProgramWithWinLIRC : IDisposable
    {
        public readonly WinLIRC WinLIRC = new WinLIRC();
        public readonly OpenForm Program = new OpenForm();

        public ProgramWithWinLIRC()
        {
            Program.WaitUntilAttached();
        }

        public void Dispose()
        {
            Program.Dispose();
            WinLIRC.Dispose();
        }
    }

    public class RemoteControlTests : IClassFixture<ProgramWithWinLIRC>
    {
        private readonly ProgramWithWinLIRC mRunning;

        public RemoteControlTests(ProgramWithWinLIRC running)
        {
            mRunning = running;
        }

        private static void Choose(string remote, int delay, int repeats)
        {
            Assert.Contains("Selected Remote Control: " + remote, Chat.Ask("rc:" + remote));
            Assert.Contains("Current Delay is set to: " + delay + "ms", Chat.Ask("delay:" + delay));
            Assert.Contains("Current Repeats Number is set to: " + repeats, Chat.Ask("repeats:" + repeats));
        }

        [Fact]
        public void Refresh_ShowsTheServerReady()
        {
            Assert.True(Harness.WaitFor(() => mRunning.Program.Label("lblRemoteControlsReadyState") == "Remote Controls: Ready", 20000));
        }

        [Fact]
        public void Help_ListsRemotesButtonsDelayRepeatsAndCommands()
        {
            Choose("tv", 0, 1);

            string reply = Chat.Ask("help?");

            Assert.Contains("Supported Remote Controls:\ntv\ndvd\n", reply);
            Assert.Contains("Selected Remote Control: tv", reply);
            Assert.Contains("Supported buttons:\npower\nmute\nvol+\n", reply);
            Assert.Contains("Current Delay is set to: 0ms\nCurrent Repeats Number is set to: 1\n", reply);
            Assert.Contains("rc:[Remote Control Name]", reply);
        }

        [Fact]
        public void RemoteControl_IsSelectedAndStoredOrAnUnknownNameRefused()
        {
            string reply = Chat.Ask("rc:dvd");
            Assert.Contains("Selected Remote Control: dvd", reply);
            Assert.Contains("eject", reply);
            Assert.Equal("dvd", clsConfig.LoadConfigurationFromRegistry().CurrentRemoteControl);

            Assert.Contains("Wrong Remote Control Selected: nope ((n))", Chat.Ask("rc:nope"));
            Assert.Equal("dvd", clsConfig.LoadConfigurationFromRegistry().CurrentRemoteControl);
        }

        [Fact]
        public void DelayAndRepeats_AreClampedAndStoredOrANonNumberRefused()
        {
            Assert.Contains("Current Delay is set to: 10000ms", Chat.Ask("delay:25000"));
            Assert.Contains("Current Delay is set to: 0ms", Chat.Ask("delay:-5"));
            Assert.Contains("Command failed: delay:abc ((n))", Chat.Ask("delay:abc"));
            Assert.Contains("Current Repeats Number is set to: 10", Chat.Ask("repeats:15"));
            Assert.Contains("Current Repeats Number is set to: 0", Chat.Ask("repeats:-1"));
            Assert.Contains("Command failed: repeats:x ((n))", Chat.Ask("repeats:x"));

            Assert.Contains("Current Delay is set to: 30ms", Chat.Ask("delay:30"));
            Assert.Contains("Current Repeats Number is set to: 3", Chat.Ask("repeats:3"));
            clsConfig stored = clsConfig.LoadConfigurationFromRegistry();
            Assert.Equal(30, stored.DelayBetweenSendsInMilliseconds);
            Assert.Equal(3, stored.NumOfRepetitions);
        }

        [Fact]
        public void ButtonList_SendsEachButtonAndDigitWithTheRepeatsAndTheDelay()
        {
            Choose("tv", 200, 2);

            Stopwatch watch = Stopwatch.StartNew();
            string reply = Chat.Ask("12,power,bogus");

            Assert.True(watch.ElapsedMilliseconds >= 600);
            Assert.Equal("Command succeed: 12 ((y))\nCommand succeed: power ((y))\nCommand failed: bogus ((n))", reply);
            Assert.Contains("Signal: remote tv, button 1, repeats 2\nSignal: remote tv, button 2, repeats 2\nSignal: remote tv, button power, repeats 2\n", mRunning.WinLIRC.Printed);
            Chat.Ask("delay:0");

            Assert.Equal("Command succeed: 3 ((y))\nCommand succeed: 4 ((y))", Chat.Ask("3, 4"));
        }
    }
}
