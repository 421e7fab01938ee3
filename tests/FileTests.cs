using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FehuServerNotice.Tests
{
    public class FileTests : IDisposable
    {
        private const string Document = "{\"title\":\"T\",\"buttonText\":\"OK\",\"paragraphs\":[@]}";
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(folder)) Directory.Delete(folder, true); }

        [Fact]
        public void LoadOrCreateWritesTheBuiltInDocumentAndReadsItBack()
        {
            string path = Path.Combine(folder, "notice.json");
            NoticeContentFile.LoadOrCreate(path, message => { throw new Exception(message); });
            NoticeDocument document = NoticeContentFile.LoadOrCreate(path, message => { throw new Exception(message); });
            Assert.Equal("MULTIPLAYER NOTICE", document.Title);
            Assert.Equal(NoticeContent.Paragraphs, document.Paragraphs.Select(paragraph => paragraph.Text));
            Assert.True(document.Paragraphs[9].IsFeature);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoadOrCreateReadsAnEditedFile(bool byteOrderMark)
        {
            string path = Path.Combine(Directory.CreateDirectory(folder).FullName, "notice.json");
            File.WriteAllText(path, Document.Replace("@", "{\"text\":\"P\"}"), new UTF8Encoding(byteOrderMark));
            NoticeDocument document = NoticeContentFile.LoadOrCreate(path, message => { throw new Exception(message); });
            Assert.Equal("T", document.Title);
            Assert.Equal("body", document.Paragraphs.Single().Style);
        }

        [Theory]
        [InlineData("{\"title\":\"T\",\"paragraphs\":[@]}", 1, 0)]
        [InlineData("{\"title\":\"T\",\"buttonText\":\"OK\",\"paragraphs\":[{\"text\":\"P\",\"style\":\"big\"}]}", 1, 0)]
        [InlineData(Document, 0, 0)]
        [InlineData(Document, 65, 0)]
        [InlineData(Document + " x", 1, 0)]
        [InlineData(Document, 1, 128 * 1024)]
        public void LoadOrCreateWarnsAndFallsBackOnABadFile(string json, int paragraphs, int trailingSpaces)
        {
            string path = Path.Combine(Directory.CreateDirectory(folder).FullName, "notice.json");
            File.WriteAllText(path, json.Replace("@", string.Join(",", Enumerable.Repeat("{\"text\":\"P\"}", paragraphs))) + new string(' ', trailingSpaces));
            List<string> warnings = new List<string>();
            Assert.Equal("MULTIPLAYER NOTICE", NoticeContentFile.LoadOrCreate(path, warnings.Add).Title);
            Assert.Single(warnings);
        }

        [Fact]
        public void StateStoreKeepsTheLastTwoSavesAndFallsBack()
        {
            string path = Path.Combine(folder, "state.json");
            NoticeStateStore store = new NoticeStateStore(path);
            List<string> warnings = new List<string>();
            store.Save(NoticeState.Displayed(1, DateTimeOffset.UtcNow));
            store.Save(NoticeState.Displayed(2, DateTimeOffset.UtcNow));
            Assert.Equal(2, store.Load(warnings.Add).NoticeVersion);
            File.WriteAllText(path, "{");
            Assert.Equal(1, store.Load(warnings.Add).NoticeVersion);
            File.WriteAllText(path + ".bak", "{\"LastNoticeShown\":\"never\",\"NoticeVersion\":1}");
            Assert.False(store.Load(warnings.Add).HasDisplay);
            Assert.Equal(2, warnings.Count);
        }
    }
}
