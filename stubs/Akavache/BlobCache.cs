// Replacement for Akavache: a key-value cache of objects kept as JSON in a file under the user's local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public static class BlobCache
    {
        static IBlobCache localMachine;

        public static string ApplicationName { get; set; } = "Akavache";

        // Made on first use, under the application name set then.
        public static IBlobCache LocalMachine
        {
            get
            {
                if (localMachine == null)
                {
                    var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), ApplicationName, "BlobCache");
                    localMachine = new JsonFileBlobCache(Path.Combine(folder, "blobs.json"));
                }
                return localMachine;
            }
        }
    }

    /// <summary>
    /// Only these three members exist here, with no expiry, invalidation or key listing, unlike
    /// Akavache's IBlobCache, where InsertObject and GetObject are extension methods that also take
    /// an expiration.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<Unit> InsertObject<T>(string key, T value);

        IObservable<T> GetObject<T>(string key);

        IObservable<Unit> Flush();
    }

    sealed class JsonFileBlobCache : IBlobCache
    {
        readonly string path;
        readonly Dictionary<string, string> entries;

        public JsonFileBlobCache(string path)
        {
            this.path = path;
            entries = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        // The insert takes effect whether or not anyone subscribes.
        public IObservable<Unit> InsertObject<T>(string key, T value)
        {
            lock (entries)
            {
                entries[key] = JsonConvert.SerializeObject(value);
                Write();
            }
            return Observable.Return(Unit.Default);
        }

        // The result comes asynchronously; a missing key fails with KeyNotFoundException.
        public IObservable<T> GetObject<T>(string key)
        {
            return Observable.Start(() =>
            {
                string json;
                lock (entries)
                {
                    if (!entries.TryGetValue(key, out json))
                    {
                        throw new KeyNotFoundException("The given key '" + key + "' was not present in the cache.");
                    }
                }
                return JsonConvert.DeserializeObject<T>(json);
            }, TaskPoolScheduler.Default);
        }

        /// <summary>
        /// Every insert already rewrites the whole file, so Flush only writes it again.
        /// </summary>
        public IObservable<Unit> Flush()
        {
            lock (entries)
            {
                Write();
            }
            return Observable.Return(Unit.Default);
        }

        void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(entries));
            File.Move(path + ".tmp", path, true);
        }
    }
}
