/*
 * Decides whether to show the notice from the settings and the last recorded display. It also
 * defines the stored record of that display: an ISO 8601 round-trip timestamp string plus the
 * notice version.
 */
using System;
using System.Runtime.Serialization;

namespace FehuServerNotice
{
    public static class NoticePolicy
    {
        public static bool ShouldShow(bool enabled,bool showOnFirstRun,int version,int reminderDays,NoticeState state,DateTimeOffset now,bool showEveryStart=false){
            // A disabled notice is never shown, and showEveryStart bypasses every later check.
            if(!enabled)return false; if(showEveryStart)return true;
            // A missing record, or one whose timestamp cannot be parsed, counts as never shown, so
            // the first-run setting decides.
            if(state==null||!state.HasDisplay)return showOnFirstRun;
            // Any version change, up or down, shows the notice again regardless of elapsed time.
            if(state.NoticeVersion!=version)return true;
            // A reminderDays value below 1 is treated as 1; last shown 3 days ago with
            // reminderDays 3 gives 3 ≥ 3, so the notice shows.
            return (now-state.Timestamp)>=TimeSpan.FromDays(Math.Max(1,reminderDays));
        }
    }

    [DataContract]
    public sealed class NoticeState
    {
        [DataMember(Order=0)] public string LastNoticeShown { get; set; } = "";
        [DataMember(Order=1)] public int NoticeVersion { get; set; }
        /// <summary>
        /// An empty or unparsable string yields MinValue, which HasDisplay treats as no display.
        /// </summary>
        public DateTimeOffset Timestamp { get { DateTimeOffset value; return DateTimeOffset.TryParse(LastNoticeShown,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.RoundtripKind,out value)?value:DateTimeOffset.MinValue; } }
        public bool HasDisplay { get { return Timestamp!=DateTimeOffset.MinValue; } }
        /// <summary>
        /// Stored as UTC in "O" format so that Timestamp's RoundtripKind parse recovers the same
        /// instant.
        /// </summary>
        public static NoticeState Displayed(int version,DateTimeOffset now){return new NoticeState{LastNoticeShown=now.ToUniversalTime().ToString("O",System.Globalization.CultureInfo.InvariantCulture),NoticeVersion=version};}
    }
}
