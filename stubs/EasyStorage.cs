// Replacement of EasyStorage, the save-device library LaserCat was written against; it is not served
// by any registry. Own code, written from the game's calls: the storage device is the folder the game
// runs in, a container is a folder in it, and each file action runs in turn on a worker thread.
// Only the members LaserCat uses are here.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        public static Language[] SupportedLanguages { get; private set; }

        public static void SetSupportedLanguages(params Language[] languages)
        {
            SupportedLanguages = languages;
        }
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
        public PlayerIndex PlayerToPrompt { get; set; }
    }

    public class FileActionCompletedEventArgs : EventArgs
    {
        public FileActionCompletedEventArgs(Exception error)
        {
            Error = error;
        }

        // null when the action succeeded
        public Exception Error { get; private set; }
    }

    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool IsBusy { get; }
        event SaveCompletedEventHandler SaveCompleted;
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
        void LoadAsync(string containerName, string fileName, Action<Stream> loadAction);
        void Delete(string containerName, string fileName);
    }

    public class SharedSaveDevice : IAsyncSaveDevice, IGameComponent
    {
        private readonly object gate = new object();
        private Task pending = Task.CompletedTask;
        private string root;

        // A PC has one device that is always there: nothing raises these.
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public event SaveCompletedEventHandler SaveCompleted;
        public event SaveCompletedEventHandler LoadCompleted;

        public bool IsReady
        {
            get { return root != null; }
        }

        public bool IsBusy
        {
            get { lock (gate) { return !pending.IsCompleted; } }
        }

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            root = Directory.GetCurrentDirectory();
        }

        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            string path = PathOf(containerName, fileName);
            Queue(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream stream = File.Create(path))
                    saveAction(stream);
            }, args => SaveCompleted?.Invoke(this, args));
        }

        public void LoadAsync(string containerName, string fileName, Action<Stream> loadAction)
        {
            string path = PathOf(containerName, fileName);
            Queue(() =>
            {
                using (FileStream stream = File.OpenRead(path))
                    loadAction(stream);
            }, args => LoadCompleted?.Invoke(this, args));
        }

        public void Delete(string containerName, string fileName)
        {
            string path = PathOf(containerName, fileName);
            Queue(() => File.Delete(path), args => { }).Wait();
        }

        private string PathOf(string containerName, string fileName)
        {
            return Path.Combine(root, containerName, fileName);
        }

        // Runs the file actions one after another; a failure is handed to the completion, not thrown.
        private Task Queue(Action action, Action<FileActionCompletedEventArgs> completed)
        {
            lock (gate)
            {
                pending = pending.ContinueWith(previous =>
                {
                    Exception error = null;
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    completed(new FileActionCompletedEventArgs(error));
                }, TaskScheduler.Default);
                return pending;
            }
        }
    }
}
