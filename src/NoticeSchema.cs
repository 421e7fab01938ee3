/*
 * Defines the JSON shape of the notice file with lower-camel key names; title, buttonText,
 * paragraphs and each paragraph's text must be present, while style may be omitted.
 */
using System.Runtime.Serialization;

namespace FehuServerNotice
{
    [DataContract]
    internal sealed class NoticeDocument
    {
        [DataMember(Name="title", Order=0, IsRequired=true)] public string Title { get; set; }
        [DataMember(Name="buttonText", Order=1, IsRequired=true)] public string ButtonText { get; set; }
        /// <summary>
        /// IsRequired checks only that the key is present; null, empty and count rules are enforced
        /// by NoticeContentFile.Validate.
        /// </summary>
        [DataMember(Name="paragraphs", Order=2, IsRequired=true)] public NoticeParagraph[] Paragraphs { get; set; }
    }

    [DataContract]
    internal sealed class NoticeParagraph
    {
        [DataMember(Name="text", Order=0, IsRequired=true)] public string Text { get; set; }
        [DataMember(Name="style", Order=1)] public string Style { get; set; }
        /// <summary>
        /// Uses an exact, case-sensitive comparison, and any other style renders as body text.
        /// </summary>
        internal bool IsFeature { get { return Style == "feature"; } }
    }
}
