// Stand-in for the part of J#'s runtime library (vjslib) that the backup calls: java.io's file
// streams and java.util.zip's ZipOutputStream and ZipEntry. The archive is written by the
// framework's System.IO.Compression; J#'s signed bytes are copied to and from byte[].
using System;
using System.IO;
using System.IO.Compression;

namespace java.io
{
    public class FileOutputStream
    {
        internal Stream stream;

        public FileOutputStream(string name)
        {
            stream = new FileStream(name, FileMode.Create);
        }
    }

    public class FileInputStream
    {
        private Stream stream;

        public FileInputStream(string name)
        {
            stream = File.OpenRead(name);
        }

        // Returns the count read, or -1 at the end of the file.
        public int read(sbyte[] b, int off, int len)
        {
            byte[] buffer = new byte[len];
            int count = stream.Read(buffer, 0, len);
            if (count == 0 && len > 0)
                return -1;
            Buffer.BlockCopy(buffer, 0, b, off, count);
            return count;
        }

        public void close()
        {
            stream.Close();
        }
    }
}

namespace java.util.zip
{
    public class ZipEntry
    {
        public const int DEFLATED = 8;
        internal string name;
        internal int method = DEFLATED;

        public ZipEntry(string name)
        {
            this.name = name;
        }

        public void setMethod(int method)
        {
            this.method = method;
        }
    }

    public class ZipOutputStream
    {
        private ZipArchive archive;
        private Stream entry;

        public ZipOutputStream(java.io.FileOutputStream output)
        {
            archive = new ZipArchive(output.stream, ZipArchiveMode.Create);
        }

        // As in Java, the entry before this one is closed first.
        public void putNextEntry(ZipEntry e)
        {
            closeEntry();
            entry = archive.CreateEntry(e.name, e.method == ZipEntry.DEFLATED ? CompressionLevel.Optimal : CompressionLevel.NoCompression).Open();
        }

        public void write(sbyte[] b, int off, int len)
        {
            byte[] buffer = new byte[len];
            Buffer.BlockCopy(b, off, buffer, 0, len);
            entry.Write(buffer, 0, len);
        }

        public void closeEntry()
        {
            if (entry != null)
                entry.Close();
            entry = null;
        }

        // Finishes the archive and closes the file.
        public void close()
        {
            closeEntry();
            archive.Dispose();
        }
    }
}
