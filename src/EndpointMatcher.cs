/*
 * Checks whether a host and port appear in a semicolon-separated allow-list of "host:port"
 * entries, and accepts a join link only if it is an absolute HTTPS URL. IsApproved splits the list
 * and parses each entry with TryParse. Ports must match exactly. Hosts are compared
 * case-insensitively after NormalizeHost strips whitespace, square brackets and trailing dots.
 * TryParse splits each entry at its last colon, so bracketed IPv6 hosts keep their inner colons.
 */
using System;
using System.Globalization;

namespace FehuServerNotice
{
    public static class EndpointMatcher
    {
        public static bool IsApproved(string host, int port, string approvedEndpoints)
        {
            // Out-of-range ports and blank hosts are rejected before the list is read, and a null
            // or empty list yields false.
            if (port < 1 || port > 65535 || string.IsNullOrWhiteSpace(host)) return false;
            // Empty segments, as in "a:1;;b:2" or after a trailing semicolon, fail TryParse and
            // are skipped.
            foreach (string candidate in (approvedEndpoints ?? "").Split(';'))
            {
                string approvedHost; int approvedPort;
                // Both sides are normalized, so "[::1]" matches "::1" and "example.org." matches
                // "EXAMPLE.ORG" on the same port.
                if (TryParse(candidate, out approvedHost, out approvedPort) && port == approvedPort &&
                    string.Equals(NormalizeHost(host), NormalizeHost(approvedHost), StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private static string NormalizeHost(string host)
        {
            return host.Trim().Trim('[', ']').TrimEnd('.');
        }

        public static bool TryParse(string endpoint, out string host, out int port)
        {
            // Both outputs are assigned before any early return.
            host = ""; port = 0;
            if (string.IsNullOrWhiteSpace(endpoint)) return false;
            endpoint = endpoint.Trim();
            // Splitting at the last colon turns "[::1]:2456" into host "[::1]" and port 2456; a
            // colon at index 0 means an empty host and fails.
            int separator = endpoint.LastIndexOf(':');
            // NumberStyles.None rejects signs, spaces and separators, so "+80" or "8 0" fail, and
            // the port must lie in 1–65535.
            if (separator <= 0 || !int.TryParse(endpoint.Substring(separator + 1), NumberStyles.None,
                CultureInfo.InvariantCulture, out port) || port < 1 || port > 65535) return false;
            host = endpoint.Substring(0, separator);
            // An unbracketed host that still holds a colon is rejected; for example "::1:2456"
            // would leave host "::1".
            if (host.Contains(":") && (!host.StartsWith("[") || !host.EndsWith("]"))) return false;
            // Slashes, backslashes, "@" and whitespace anywhere in the host reject the entry.
            if (host.IndexOfAny(new[] { '/', '\\', '@', ' ', '\t', '\r', '\n' }) >= 0) return false;
            // A host made only of brackets or dots, such as "[]" or ".", normalizes to empty and
            // fails.
            return NormalizeHost(host).Length > 0;
        }

        public static bool TryGetSafeJoinUrl(string input, out string url)
        {
            url = null; Uri uri;
            // Anything that is relative, not https, has no host or carries a "user@" part returns
            // false with url left null.
            if (!Uri.TryCreate(input, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttps ||
                String.IsNullOrWhiteSpace(uri.Host) || !String.IsNullOrEmpty(uri.UserInfo)) return false;
            // The escaped, canonical AbsoluteUri is returned rather than the raw input.
            url = uri.AbsoluteUri; return true;
        }
    }

    internal static class NoticeContent
    {
        /// <summary>
        /// The built-in text uses blank lines as paragraph breaks, and its bold tags are rendered
        /// by the view's rich-text styles.
        /// </summary>
        internal const string Body = "This mod is designed primarily for <b>active, populated multiplayer servers</b>, where clans, territories, trade, events and warfare can work as intended.\n\nFor this reason, multiplayer access while using this mod is limited to <b>official Evtavel servers</b>.\n\n<b>PLAY WITH US — FREE</b>\n\nYou are welcome to join the <b>Evtavel Community</b> and play with us completely free of charge.\n\n<b>Evtavel is a 27-year-old gaming community</b> built around long-term worlds, cooperation, competition, playing together, learning and creating together.\n\nThere is no paywall required to play, progress, fight, build or explore.\n\n<b>All supporter perks are cosmetic or community-focused.</b>\n\n<b>No gameplay advantages. No pay-to-win.</b>\n\nCome experience the mod the way it was designed to be played:\n\nactive players • clans • wars • territories • economy • events\n\n<b>Join Evtavel. Bring your friends. Build your clan. Create your legacy.</b>";
        /// <summary>
        /// Splitting on "\n\n" with StringSplitOptions.None keeps empty entries, so each double
        /// newline marks one boundary.
        /// </summary>
        internal static readonly string[] Paragraphs = Body.Split(new[] { "\n\n" }, StringSplitOptions.None);

        internal static NoticeDocument CreateDefault()
        {
            NoticeParagraph[] paragraphs = new NoticeParagraph[Paragraphs.Length];
            for (int index = 0; index < paragraphs.Length; index++)
                paragraphs[index] = new NoticeParagraph { Text = Paragraphs[index], Style = index == 9 ? "feature" : "body" };
            // Serves both as the fallback when the JSON file fails and as the content written into
            // a newly created file.
            return new NoticeDocument { Title = "MULTIPLAYER NOTICE", ButtonText = "CONTINUE", Paragraphs = paragraphs };
        }
    }
}
