// Stand-in for the Parse client (namespace Parse) and the game's Parse server. Each class's objects are
// JSON files, <class>/<objectId>.json, in the folder PARSE_DATA_PATH names (default: "parse" beside
// Application.persistentDataPath); files live in its files/ folder. The folder is seeded with the four
// JSONValues objects the game downloads. Requests are answered one frame later, as a server would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Parse
{
    public class ParseFile
    {
        internal ParseFile(string name) { Name = name; }

        public string Name { get; private set; }
        /// <summary>
        /// Here Url is a local file path, not the http address on the server that the Parse SDK
        /// gives.
        /// </summary>
        public Uri Url { get { return new Uri(Path.Combine(ParseServer.Folder, "files", Name)); } }
    }

    public class ParseObject
    {
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public ParseObject(string className) { ClassName = className; }

        public string ClassName { get; private set; }
        public string ObjectId { get; internal set; }

        public object this[string key] { get { return fields[key]; } set { fields[key] = value; } }

        /// <summary>
        /// This is a plain cast. A JSON integer reads back as a long, so Get&lt;int&gt; throws
        /// here, while the Parse SDK converts the value to T.
        /// </summary>
        public T Get<T>(string key) { return (T)fields[key]; }

        public Task SaveAsync() { return ParseServer.Run(() => ParseServer.Save(this)); }

        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

        internal object Value(string key)
        {
            object value;
            return key == "objectId" ? ObjectId : fields.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>The constraints all hold whatever their order; then the order, then the limit.</summary>
    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        List<Func<ParseObject, bool>> constraints = new List<Func<ParseObject, bool>>();
        string orderKey;
        bool descending;
        int limit = 100;

        internal ParseQuery(string className) { this.className = className; }

        ParseQuery<T> With(Action<ParseQuery<T>> change)
        {
            var copy = (ParseQuery<T>)MemberwiseClone();
            copy.constraints = new List<Func<ParseObject, bool>>(constraints);
            change(copy);
            return copy;
        }

        ParseQuery<T> Where(Func<ParseObject, bool> constraint) { return With(q => q.constraints.Add(constraint)); }

        public ParseQuery<T> WhereLessThan(string key, object value) { return Where(o => o.Value(key) != null && Compare(o.Value(key), value) < 0); }
        public ParseQuery<T> WhereGreaterThan(string key, object value) { return Where(o => o.Value(key) != null && Compare(o.Value(key), value) > 0); }

        public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var list = values.Cast<object>().ToList();
            return Where(o => !list.Contains(o.Value(key)));
        }

        public ParseQuery<T> OrderBy(string key) { return With(q => { q.orderKey = key; q.descending = false; }); }
        public ParseQuery<T> OrderByDescending(string key) { return With(q => { q.orderKey = key; q.descending = true; }); }
        public ParseQuery<T> Limit(int count) { return With(q => q.limit = count); }

        public Task<T> GetAsync(string objectId)
        {
            return ParseServer.Run(() =>
            {
                var found = ParseServer.Load(className).FirstOrDefault(o => o.ObjectId == objectId);
                // An unknown id fails here with InvalidOperationException; the Parse SDK fails
                // with a ParseException whose code is ObjectNotFound.
                if (found == null) throw new InvalidOperationException("No " + className + " object " + objectId);
                return (T)found;
            });
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return ParseServer.Run(() =>
            {
                var found = ParseServer.Load(className).Where(o => constraints.All(c => c(o)));
                if (orderKey != null)
                {
                    var comparer = Comparer<object>.Create(Compare);
                    found = descending ? found.OrderByDescending(o => o.Value(orderKey), comparer) : found.OrderBy(o => o.Value(orderKey), comparer);
                }
                return found.Take(limit).Cast<T>().ToList().AsEnumerable();
            });
        }

        /// <summary>Numbers by value, the rest as text; a missing value comes first.</summary>
        static int Compare(object a, object b)
        {
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (a is string || b is string) return string.CompareOrdinal(a.ToString(), b.ToString());
            return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
        }
    }

    class ParseServer : MonoBehaviour
    {
        static readonly Queue<Action> requests = new Queue<Action>();
        static ParseServer instance;
        static string seeded;

        internal static string Folder
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PARSE_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "parse");
                if (path == seeded) return path;
                string seed = Path.Combine(AppContext.BaseDirectory, "ParseSeed");
                foreach (var file in Directory.GetFiles(seed, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(path, Path.GetRelativePath(seed, file));
                    if (File.Exists(target)) continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                return seeded = path;
            }
        }

        internal static Task<TResult> Run<TResult>(Func<TResult> work)
        {
            var source = new TaskCompletionSource<TResult>();
            requests.Enqueue(() =>
            {
                try { source.SetResult(work()); }
                catch (Exception e) { source.SetException(e); }
            });
            if (!instance)
            {
                instance = new GameObject("ParseServer").AddComponent<ParseServer>();
                DontDestroyOnLoad(instance);
            }
            return source.Task;
        }

        void Update()
        {
            while (requests.Count > 0) requests.Dequeue()();
        }

        internal static IEnumerable<ParseObject> Load(string className)
        {
            string dir = Path.Combine(Folder, className);
            if (!Directory.Exists(dir)) return new ParseObject[0];
            return Directory.GetFiles(dir, "*.json").Select(file =>
            {
                var o = new ParseObject(className) { ObjectId = Path.GetFileNameWithoutExtension(file) };
                foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
                {
                    var value = p.Value as JValue;
                    // Every JSON object value is read as a file, so Date or Pointer fields do not
                    // become a DateTime or a ParseObject as they do in the Parse SDK.
                    o.fields[p.Name] = value != null ? value.Value : new ParseFile((string)p.Value["name"]);
                }
                return o;
            }).ToList();
        }

        internal static bool Save(ParseObject o)
        {
            string dir = Path.Combine(Folder, o.ClassName);
            Directory.CreateDirectory(dir);
            if (o.ObjectId == null) o.ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
            var json = new JObject();
            foreach (var pair in o.fields)
            {
                var file = pair.Value as ParseFile;
                json[pair.Key] = file != null ? new JObject { { "__type", "File" }, { "name", file.Name } } : JToken.FromObject(pair.Value);
            }
            // Only the set fields are written, with no createdAt or updatedAt as a Parse server
            // adds.
            File.WriteAllText(Path.Combine(dir, o.ObjectId + ".json"), json.ToString(Formatting.Indented));
            return true;
        }
    }
}
