using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

namespace SkypeRemoteControl.Tests
{
    /// <summary>
    /// Start, attach, a chat command's round trip and exit, with no WinLIRC server running.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void Start_ShowsBothStatesWithTheirCountdowns()
        {
            using (OpenForm program = new OpenForm())
            {
                Assert.True(Harness.WaitFor(() => program.Label("lblSkypeLibraryAttachCountDown").StartsWith("Next Attach In: ") && program.Label("lblRemoteControlsReadyCountDown").StartsWith("Next Refresh In: "), 3000));
                Assert.Equal("Chat Client: Not Attached", program.Label("lblSkypeLibraryAttachState"));
                Assert.Equal("Remote Controls: Not Ready", program.Label("lblRemoteControlsReadyState"));
            }
        }

        [Fact]
        public void Attach_ComesAfterTheFirstCountdownAndRestartsIt()
        {
            using (OpenForm program = new OpenForm())
            {
                program.WaitUntilAttached();
                Assert.Matches("Next Attach In: 5[0-9] s", program.Label("lblSkypeLibraryAttachCountDown"));
            }
        }

        [Fact]
        public void ChatCommand_IsAnsweredToItsSender()
        {
            using (OpenForm program = new OpenForm())
            {
                program.WaitUntilAttached();
                string reply = Chat.Ask("help?");

                Assert.Contains("No Information About Remote Controls. ((n))", reply);
                Assert.Contains("Current Delay is set to: ", reply);
                Assert.Contains("Supported Commands:", reply);
            }
        }

        [Fact]
        public void Exit_ReleasesTheChatLibrary()
        {
            using (OpenForm program = new OpenForm())
            {
                program.WaitUntilAttached();
            }

            Assert.Null(Chat.Ask("help?", 2500));
        }

        [Fact]
        public void AutoBuffer_HandsItemsOnInOrderOffTheCallersThread()
        {
            List<int> handed = new List<int>();
            int caller = Thread.CurrentThread.ManagedThreadId;
            bool onCaller = false;
            ManualResetEvent allHanded = new ManualResetEvent(false);
            clsAutoBuffer<int> buffer = new clsAutoBuffer<int>(item =>
            {
                onCaller |= Thread.CurrentThread.ManagedThreadId == caller;
                handed.Add(item);
                if (handed.Count == 100)
                {
                    allHanded.Set();
                }
            }, 0);

            for (int i = 0; i < 100; i++)
            {
                buffer.Enqueue(i);
            }

            Assert.True(allHanded.WaitOne(5000));
            Assert.Equal(Enumerable.Range(0, 100), handed);
            Assert.False(onCaller);
        }

        [Fact]
        public void AutoBuffer_PausesBetweenItemsAndDisposeDropsTheRest()
        {
            List<int> handed = new List<int>();
            ManualResetEvent firstHanded = new ManualResetEvent(false);
            clsAutoBuffer<int> buffer = new clsAutoBuffer<int>(item =>
            {
                lock (handed)
                {
                    handed.Add(item);
                }
                firstHanded.Set();
            }, 500);

            buffer.Enqueue(1);
            buffer.Enqueue(2);
            Assert.True(firstHanded.WaitOne(5000));
            buffer.Dispose();
            buffer.Enqueue(3);
            Thread.Sleep(1000);

            lock (handed)
            {
                Assert.Equal(new[] { 1 }, handed);
            }
        }
    }
}
