/*
 * A mail attachment holding a file name and its content as a stream. The stream is either the
 * caller's own stream or one wrapped around a byte array.
 */
using System;
using System.IO;

namespace brimeLio.Utilities.Mail
{
    public class Attach : IDisposable
    {
        /// <summary>
        /// FileName with extension: Sample.jpg, Sample.pdf etc...
        /// </summary>
        public string FileName { get; set; }

        public Stream FileData { get; private set; }

        public Attach(string fileName, Stream fileData)
        {
            FileName = fileName;
            FileData = fileData;
        }

        public Attach(string fileName, byte[] fileData)
        {
            FileName = fileName;
            FileData = new MemoryStream(fileData);
        }

        /// <summary>
        /// Disposes the stream even when the caller supplied it, then clears it, so a second call
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (FileData != null)
            {
                FileData.Dispose();
                FileData = null;
            }
        }
    }
}
