using System.IO;
using Xunit;

namespace DbCmpTests
{
    public class TrialTests
    {
        /// <summary>Runs the trial check in a process of its own whose home is a temporary folder.</summary>
        static string RunTrial(string home, string arg)
        {
            string[] lines = TestDb.Run(arg, "HOME", home);
            // The check prints the stored and expected codes before a refusal; the days come last.
            return lines[lines.Length - 1];
        }

        [Fact]
        public void FirstRunGivesFourteenDaysAndAChangedCodeGivesNone()
        {
            string home = Path.Combine(TestDb.DataDir, "home");
            Directory.CreateDirectory(home);

            Assert.Equal("14", RunTrial(home, "first"));
            Assert.Equal("0", RunTrial(home, "tamper"));
        }
    }
}
