/*
 * Stores the notice state as JSON at a given path and keeps the previous file as a ".bak" copy.
 * Load reads the main file and, if that fails or the content is invalid, tries the backup. If both
 * fail it returns an empty state. Save writes a flushed temporary file and then swaps it in.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace FehuServerNotice
{
    public sealed class NoticeStateStore
    {
        private readonly string path;
        public NoticeStateStore(string path){this.path=path;}

        private static NoticeState Read(string file){
            using(FileStream stream=File.OpenRead(file)){
                NoticeState state=(NoticeState)new DataContractJsonSerializer(typeof(NoticeState)).ReadObject(stream);
                // A record without a parsable timestamp or with a version below 1 counts as
                // corrupt, so Load moves on to the backup.
                if(state==null||!state.HasDisplay||state.NoticeVersion<1)throw new InvalidDataException("Invalid notice timestamp or version.");
                return state;
            }
        }

        private static bool IsReadFailure(Exception ex){
            // Only these exception types count as read failures; any other exception propagates
            // out of Load.
            return ex is IOException||ex is InvalidDataException||ex is UnauthorizedAccessException||ex is SerializationException||ex is FormatException;
        }

        public NoticeState Load(Action<string> warn)
        {
            // When the main file is missing, an empty state is returned without looking at the
            // backup.
            if(!File.Exists(path))return new NoticeState();
            try{return Read(path);}catch(Exception ex) when (IsReadFailure(ex)){
                if(warn!=null)warn("Notice state could not be read: "+ex.Message);
                // A failing backup is ignored silently, so the warning above is the only one
                // issued.
                try{if(File.Exists(path+".bak"))return Read(path+".bak");}
                catch(Exception backupEx) when (IsReadFailure(backupEx)){}
                // An empty state has no display, so NoticePolicy treats the notice as never shown.
                return new NoticeState();
            }
        }

        public void Save(NoticeState state)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A GUID suffix gives a unique temporary name beside the target, and CreateNew below
            // refuses to overwrite an existing file.
            string temp=path+"."+Guid.NewGuid().ToString("N")+".tmp";
            try{
                using(FileStream stream=new FileStream(temp,FileMode.CreateNew,FileAccess.Write,FileShare.None)){
                    // Flush(true) forces the data to disk before the file replaces the live one.
                    new DataContractJsonSerializer(typeof(NoticeState)).WriteObject(stream,state);stream.Flush(true);
                }
                // File.Replace swaps in the new file and keeps the old one as ".bak"; the first
                // save has no old file, so a plain move is used.
                if(File.Exists(path))File.Replace(temp,path,path+".bak");
                else File.Move(temp,path);
            } finally { if(File.Exists(temp))File.Delete(temp); }
        }
    }
}
