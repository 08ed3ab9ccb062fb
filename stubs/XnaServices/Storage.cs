// Stand-in for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have: one storage
// device that is a folder on disk (the SELNOZO_STORAGE environment variable names it; by
// default "Selnozo" under the user's local data folder). A container is a sub-folder; as in XNA,
// only one container is open at a time, until it is disposed.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// An asynchronous call of the stand-in, which always completes at once.
    /// </summary>
    internal sealed class CompletedResult : IAsyncResult
    {
        public CompletedResult(object state, object result)
        {
            this.AsyncState = state;
            this.Result = result;
        }

        private WaitHandle waitHandle;

        public object Result { get; private set; }

        public object AsyncState { get; private set; }

        /// <summary>
        /// Made only when asked for: the game never waits on it, and every save and load makes a result.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get { return this.waitHandle ?? (this.waitHandle = new ManualResetEvent(true)); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }

    public sealed class StorageDevice
    {
        private readonly string rootPath;

        private StorageDevice(string rootPath)
        {
            this.rootPath = rootPath;
        }

        /// <summary>
        /// The device is connected while its folder exists.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(this.rootPath); }
        }

        /// <summary>
        /// Picks the one device without asking, as XNA did on a PC.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string path = Environment.GetEnvironmentVariable("SELNOZO_STORAGE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selnozo");
            }
            Directory.CreateDirectory(path);
            IAsyncResult result = new CompletedResult(state, new StorageDevice(path));
            callback?.Invoke(result);
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            if (StorageContainer.IsOpen)
            {
                throw new InvalidOperationException("A container is already open; dispose it first.");
            }
            string path = Path.Combine(this.rootPath, displayName);
            Directory.CreateDirectory(path);
            IAsyncResult result = new CompletedResult(state, new StorageContainer(path));
            callback?.Invoke(result);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
            IsOpen = true;
        }

        /// <summary>
        /// Whether a container is open and not yet disposed.
        /// </summary>
        internal static bool IsOpen { get; private set; }

        public void Dispose()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Opens a file of the container; with FileMode.Open a missing file throws.
        /// </summary>
        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(this.path, file), fileMode);
        }

        /// <summary>
        /// Creates the file, or truncates it; what is written is on disk when the stream closes.
        /// </summary>
        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(this.path, file));
        }
    }
}
