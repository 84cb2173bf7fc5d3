// Stand-in for Arkadium.Core of the game engine: the message marker and the file access that
// ThemeSets calls. Files are opened below the program's own folder (AppContext.BaseDirectory).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Arkadium.Core
{
    public interface IMessage
    {
    }

    public enum FileSource
    {
        AppPackage
    }

    public enum OpenMode
    {
        Sequential
    }

    public class FileManager
    {
        public static FileManager Current { get; } = new FileManager();

        public void OpenStream(string path, FileSource source, OpenMode mode, Action<string, Stream> callback)
        {
            using (var stream = Open(path))
            {
                callback(path, stream);
            }
        }

        public Task<Stream> OpenStreamAsync(string path, FileSource source, OpenMode mode)
        {
            return Task.Run(() => Open(path));
        }

        private static Stream Open(string path)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, path));
        }
    }
}
