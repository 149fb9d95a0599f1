using System;
using Xunit;

namespace TheFactory.Tests
{
    public class StartTests
    {
        [Fact]
        public void ProgramStartsAtTheSplashReachesTheMenuAndEndsOnExit()
        {
            PadScript script = new PadScript().UntilMenu()
                .Press("DPadDown", 3).Press("A")
                .Wait(100);

            string output = Play.RunMain(script);

            Assert.StartsWith("sound: Main Menu" + Environment.NewLine + "Loading..." + Environment.NewLine, output);
            // The game closed as Exit's A was let go, so the 100 frames after it were never read.
            Assert.Equal(100, script.LinesLeft);
        }
    }
}
