// Replacement for Microsoft.Xna.Framework.Storage (XNA 4.0), which MonoGame does not have. Only
// the members the game calls. The one device is the user's data folder
// (Environment.SpecialFolder.LocalApplicationData, which follows XDG_DATA_HOME), and each
// container is a real folder of files in it. The asynchronous calls complete at once.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), displayName);
            Directory.CreateDirectory(path);
            return Task.FromResult(new StorageContainer(path));
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private string _Path;

        internal StorageContainer(string path)
        {
            _Path = path;
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(_Path, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(_Path, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(_Path, file), mode);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(_Path, file));
        }

        public void Dispose()
        {
        }
    }
}
