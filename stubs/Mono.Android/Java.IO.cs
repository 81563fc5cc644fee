// Stand-in for Android: the Java.IO types of Mono.Android that the app uses, on System.IO.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public string Path { get; }

        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// Gives an empty string for a bare name with no folder part, whereas Java's getParent
        /// gives null.
        /// </summary>
        public string Parent => System.IO.Path.GetDirectoryName(Path);

        public bool IsDirectory => Directory.Exists(Path);

        public bool IsHidden => Name.StartsWith(".");

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdir()
        {
            if (Exists() || !Directory.Exists(Parent))
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            if (!Directory.Exists(Parent))
                throw new IOException("No such file or directory: " + Path);
            System.IO.File.Create(Path).Dispose();
            return true;
        }

        public override string ToString() => Path;
    }

    public class IOException : Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileOutputStream : Java.Lang.Object, IDisposable
    {
        readonly FileStream stream;

        public FileOutputStream(File file)
        {
            try
            {
                stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);
            }
            catch (System.Exception e) when (e is DirectoryNotFoundException || e is UnauthorizedAccessException)
            {
                // Java throws FileNotFoundException when the file cannot be opened, whereas this
                // stub throws the base IOException, so catch blocks for FileNotFoundException miss
                // it.
                throw new IOException(file.Path + ": " + e.Message);
            }
        }

        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();

        void IDisposable.Dispose() => Close();
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }
}
