using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FehuServerNotice.Tests
{
    /// <summary>Starts the plugin as the example's host does.</summary>
    public class PluginTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(folder)) Directory.Delete(folder, true); }

        private string Start(params string[] joins)
        {
            TextWriter console = Console.Out; StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Program.Main(new[] { folder }.Concat(joins).ToArray()); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void NoticeShowsUntilContinueAndAgainForANewVersion()
        {
            Assert.Contains("MULTIPLAYER NOTICE", Start());
            Assert.Contains("\"NoticeVersion\":1", File.ReadAllText(Path.Combine(folder, "FehuServerNotice.state.json")));
            Assert.DoesNotContain("MULTIPLAYER NOTICE", Start());
            File.WriteAllText(Path.Combine(folder, "FehuServerNotice.cfg"), "[Notice]\nNoticeVersion = 2\n");
            Assert.Contains("MULTIPLAYER NOTICE", Start());
        }

        [Fact]
        public void JoinsOnlyApprovedEndpoints()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "FehuServerNotice.cfg"), "[Servers]\nApprovedEndpoints = 127.0.0.1:2456\n");
            string output = Start("127.0.0.1:2456", "127.0.0.1:2457");
            Assert.Contains("Joining server 127.0.0.1:2456", output);
            Assert.DoesNotContain("Joining server 127.0.0.1:2457", output);
            Assert.Contains("Join refused: 127.0.0.1:2457", output);
        }
    }
}
