using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FehuServerNotice.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData("host.", 2456, "HOST:2456", true)]
        [InlineData("::1", 2456, "[::1]:2456", true)]
        [InlineData("a.org", 2456, " ;::1:2456;a.org:x;a.org:2456", true)]
        [InlineData("a.org", 2457, "a.org:2456", false)]
        [InlineData("a.org", 65536, "a.org:65536", false)]
        [InlineData("a.org", 0, "a.org:0", false)]
        public void IsApprovedComparesNormalisedEndpoints(string host, int port, string approved, bool expected)
        {
            Assert.Equal(expected, EndpointMatcher.IsApproved(host, port, approved));
        }

        [Theory]
        [InlineData("::1:2456")]
        [InlineData("a.org:+80")]
        [InlineData("a.org/x:80")]
        [InlineData("user@a.org:80")]
        [InlineData("a org:80")]
        [InlineData("a.org:65536")]
        public void TryParseRejectsMalformedEndpoints(string endpoint)
        {
            string host; int port;
            Assert.False(EndpointMatcher.TryParse(endpoint, out host, out port));
        }

        [Theory]
        [InlineData("https://example.org/join us", "https://example.org/join%20us")]
        [InlineData("http://example.org/", null)]
        [InlineData("https://user:secret@example.org/", null)]
        [InlineData("", null)]
        public void TryGetSafeJoinUrlTakesOnlyHttpsWithoutUserInfo(string input, string expected)
        {
            string url;
            Assert.Equal(expected != null, EndpointMatcher.TryGetSafeJoinUrl(input, out url));
            Assert.Equal(expected, url);
        }

        [Theory]
        [InlineData(false, true, true, 1, 1, 7, 30, false)]
        [InlineData(true, false, true, 1, 1, 7, 0, true)]
        [InlineData(true, true, false, 0, 1, 7, 0, true)]
        [InlineData(true, false, false, 0, 1, 7, 0, false)]
        [InlineData(true, true, false, 1, 2, 7, 0, true)]
        [InlineData(true, true, false, 1, 1, 7, 7, true)]
        [InlineData(true, true, false, 1, 1, 7, 6.9, false)]
        [InlineData(true, true, false, 1, 1, 0, 0.9, false)]
        [InlineData(true, true, false, 1, 1, 0, 1, true)]
        public void ShouldShowFollowsSettingsAndState(bool enabled, bool showOnFirstRun, bool showEveryStart, int shownVersion,
            int version, int reminderDays, double daysSinceShown, bool expected)
        {
            DateTimeOffset now = new DateTimeOffset(2026, 12, 13, 12, 0, 0, TimeSpan.Zero);
            NoticeState state = shownVersion == 0 ? new NoticeState() : NoticeState.Displayed(shownVersion, now.AddDays(-daysSinceShown));
            Assert.Equal(expected, NoticePolicy.ShouldShow(enabled, showOnFirstRun, version, reminderDays, state, now, showEveryStart));
        }

        [Theory]
        [InlineData(4000, 4000, 0.8f, 0.8f)]
        [InlineData(510, 4000, 1f, 0.5f)]
        [InlineData(10, 10, 1f, 0.01f)]
        public void FitScaleIsCappedByUserScaleAndFloored(float width, float height, float userScale, float expected)
        {
            Assert.Equal(expected, NoticeLayout.FitScale(width, height, userScale), 4);
        }
    }
}
