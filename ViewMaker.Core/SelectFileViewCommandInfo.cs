/*
 * Holds a filter string and a stream as data for a file selection command.
 */
using System.IO;

namespace ViewMaker.Core
{
    public class SelectFileViewCommandInfo
    {
        public string Filter { get; set; }
        public Stream FileStream { get; set; }
    }
}
