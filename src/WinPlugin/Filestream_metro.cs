/*
 * Declares file access and open-mode choices as nested enums, plus a static getStream that accepts
 * them with a path but always returns null without opening anything.
 */
using System.IO;

namespace WinPlugin
{
    public class Filestream_metro
    {
        public enum FileAccess
        {
            Read = 1,
            Write = 2,
            ReadWrite = 3,
        }
        public enum FileMode
        {
            CreateNew = 1,
            Create = 2,
            Open = 3,
            OpenOrCreate = 4,
            Truncate = 5,
            Append = 6,
        }
        
        public static Stream getStream(string path, FileMode mode, FileAccess access)
        {
            return null;
        }
    }
}
