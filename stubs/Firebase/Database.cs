// Stand-in for the Firebase Realtime Database (Firebase Unity SDK, Firebase.Database): there is no
// Firebase server here, so the database is a JSON tree in this process's memory, addressed by
// '/'-separated paths, starting empty. Writes, removals and transactions change it at once; their
// tasks are already complete when returned (so a ContinueWith runs on a pool thread, as with the
// SDK). ValueChanged handlers are called once when added, then after every change of the data at
// their path, on the thread that made the change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    /// <summary>
    /// DatabaseReference and Query only carry a path split into segments and pass every call to the
    /// one shared FirebaseDatabase, which keeps the tree and the listener list under a single lock
    /// and calls handlers only after releasing it. Reads hand out DataSnapshot objects built from
    /// deep copies, so a later write does not alter a snapshot already returned.
    /// </summary>
    public sealed class FirebaseDatabase
    {
        static readonly FirebaseDatabase s_Default = new FirebaseDatabase();

        readonly object m_Lock = new object();
        JToken m_Root;
        readonly List<Listener> m_Listeners = new List<Listener>();

        sealed class Listener
        {
            public Query query;
            public EventHandler<ValueChangedEventArgs> handler;
        }

        public static FirebaseDatabase DefaultInstance { get { return s_Default; } }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(this, Split(path));
        }

        internal static string[] Split(string path)
        {
            return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string[] Join(string[] segments, string path)
        {
            string[] more = Split(path);
            string[] all = new string[segments.Length + more.Length];
            segments.CopyTo(all, 0);
            more.CopyTo(all, segments.Length);
            return all;
        }

        internal DataSnapshot Get(string[] path)
        {
            lock (m_Lock)
            {
                return Snapshot(path);
            }
        }

        internal void Set(string[] path, JToken value)
        {
            List<KeyValuePair<Listener, DataSnapshot>> changed;
            lock (m_Lock)
            {
                changed = Write(path, value);
            }
            Notify(changed);
        }

        /// <summary>Reads, runs the transaction and writes its data in one step, then notifies.</summary>
        internal DataSnapshot Transact(string[] path, Func<MutableData, TransactionResult> transaction)
        {
            List<KeyValuePair<Listener, DataSnapshot>> changed;
            DataSnapshot result;
            lock (m_Lock)
            {
                MutableData data = new MutableData(ToValue(Find(m_Root, path, 0)));
                // Unlike the SDK, which may call the transaction function several times and lets
                // it abort, here it runs exactly once, under the lock, against the current data,
                // and whatever it leaves in Value is written.
                TransactionResult outcome = transaction(data);
                changed = Write(path, outcome.data.Value == null ? null : JToken.FromObject(outcome.data.Value));
                result = Snapshot(path);
            }
            Notify(changed);
            return result;
        }

        internal void AddListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            DataSnapshot current;
            lock (m_Lock)
            {
                m_Listeners.Add(new Listener { query = query, handler = handler });
                current = Snapshot(query.m_Path);
            }
            // The SDK delivers this first value later through its own event dispatch; here the
            // handler runs inside the += itself, before it returns.
            handler(query, new ValueChangedEventArgs(current));
        }

        internal void RemoveListener(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (m_Lock)
            {
                int i = m_Listeners.FindIndex(l => SamePath(l.query.m_Path, query.m_Path) && l.handler == handler);
                if (i >= 0) m_Listeners.RemoveAt(i);
            }
        }

        /// <summary>
        /// Replaces the data at the path (null removes it) and returns the listeners whose data
        /// changed, each with its new snapshot. Called under the lock.
        /// </summary>
        List<KeyValuePair<Listener, DataSnapshot>> Write(string[] path, JToken value)
        {
            List<Listener> related = m_Listeners.FindAll(l => IsPrefix(l.query.m_Path, path) || IsPrefix(path, l.query.m_Path));
            List<JToken> before = related.ConvertAll(l => Copy(Find(m_Root, l.query.m_Path, 0)));

            m_Root = WriteAt(m_Root, path, 0, Normalize(value));

            List<KeyValuePair<Listener, DataSnapshot>> changed = new List<KeyValuePair<Listener, DataSnapshot>>();
            for (int i = 0; i < related.Count; i++)
            {
                if (!JToken.DeepEquals(before[i], Find(m_Root, related[i].query.m_Path, 0)))
                {
                    changed.Add(new KeyValuePair<Listener, DataSnapshot>(related[i], Snapshot(related[i].query.m_Path)));
                }
            }
            return changed;
        }

        static void Notify(List<KeyValuePair<Listener, DataSnapshot>> changed)
        {
            foreach (KeyValuePair<Listener, DataSnapshot> item in changed)
            {
                item.Key.handler(item.Key.query, new ValueChangedEventArgs(item.Value));
            }
        }

        DataSnapshot Snapshot(string[] path)
        {
            return new DataSnapshot(path.Length == 0 ? null : path[path.Length - 1], Copy(Find(m_Root, path, 0)));
        }

        static JToken Copy(JToken token)
        {
            return token == null ? null : token.DeepClone();
        }

        internal static JToken Find(JToken node, string[] path, int index)
        {
            for (int i = index; i < path.Length && node != null; i++)
            {
                JObject obj = node as JObject;
                node = obj == null ? null : obj[path[i]];
            }
            return node;
        }

        /// <summary>Returns the node with the value set below it; empty objects do not exist.</summary>
        static JToken WriteAt(JToken node, string[] path, int index, JToken value)
        {
            if (index == path.Length) return value;
            JObject obj = node as JObject ?? new JObject();
            JToken oldChild = obj[path[index]];
            JToken newChild = WriteAt(oldChild, path, index + 1, value);
            if (newChild == null) obj.Remove(path[index]);
            else if (!ReferenceEquals(oldChild, newChild)) obj[path[index]] = newChild;
            return obj.Count == 0 ? null : obj;
        }

        /// <summary>As the database stores JSON: no nulls, no empty objects, arrays as objects keyed "0", "1", ...</summary>
        static JToken Normalize(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null) return null;
            JArray array = token as JArray;
            if (array != null)
            {
                JObject indexed = new JObject();
                for (int i = 0; i < array.Count; i++) indexed.Add(i.ToString(), array[i]);
                token = indexed;
            }
            JObject obj = token as JObject;
            if (obj == null) return token;
            JObject result = new JObject();
            foreach (JProperty property in obj.Properties())
            {
                JToken child = Normalize(property.Value);
                if (child != null) result.Add(property.Name, child);
            }
            return result.Count == 0 ? null : result;
        }

        internal static JToken Parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JToken.ReadFrom(reader);
            }
        }

        /// <summary>Numbers as long or double, text, bool, and objects as Dictionary&lt;string, object&gt;.</summary>
        internal static object ToValue(JToken token)
        {
            if (token == null) return null;
            JObject obj = token as JObject;
            if (obj != null)
            {
                // Array-like data also comes back as a Dictionary here, because Normalize stored
                // arrays as objects keyed "0", "1", ...; the SDK's Value gives a List<object> for
                // such data.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JProperty property in obj.Properties()) dict[property.Name] = ToValue(property.Value);
                return dict;
            }
            JValue value = (JValue)token;
            if (value.Type == JTokenType.Integer) return Convert.ToInt64(value.Value);
            if (value.Type == JTokenType.Float) return Convert.ToDouble(value.Value);
            return value.Value;
        }

        /// <summary>The database's key order: keys that are 32-bit integers first, by number, then the rest as text.</summary>
        internal static int CompareKeys(string a, string b)
        {
            int x, y;
            bool ax = int.TryParse(a, out x), by = int.TryParse(b, out y);
            if (ax && by) return x.CompareTo(y);
            if (ax) return -1;
            if (by) return 1;
            return string.CompareOrdinal(a, b);
        }

        static bool IsPrefix(string[] prefix, string[] path)
        {
            if (prefix.Length > path.Length) return false;
            for (int i = 0; i < prefix.Length; i++)
                if (prefix[i] != path[i]) return false;
            return true;
        }

        static bool SamePath(string[] a, string[] b)
        {
            return a.Length == b.Length && IsPrefix(a, b);
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase m_Database;
        internal readonly string[] m_Path;

        internal Query(FirebaseDatabase database, string[] path)
        {
            m_Database = database;
            m_Path = path;
        }

        /// <summary>The handler is called at once with the current data, then after each change of it.</summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { m_Database.AddListener(this, value); }
            remove { m_Database.RemoveListener(this, value); }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(m_Database.Get(m_Path));
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] path) : base(database, path) { }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(m_Database, FirebaseDatabase.Join(m_Path, pathString));
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            m_Database.Set(m_Path, FirebaseDatabase.Parse(jsonValue));
            return Task.CompletedTask;
        }

        public Task RemoveValueAsync()
        {
            m_Database.Set(m_Path, null);
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            return Task.FromResult(m_Database.Transact(m_Path, transaction));
        }
    }

    /// <summary>An unchanging copy of the data at one path, as it was when read.</summary>
    public class DataSnapshot
    {
        readonly string m_Key;
        readonly JToken m_Data;

        internal DataSnapshot(string key, JToken data)
        {
            m_Key = key;
            m_Data = data;
        }

        public string Key { get { return m_Key; } }

        public object Value { get { return FirebaseDatabase.ToValue(m_Data); } }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                List<DataSnapshot> children = new List<DataSnapshot>();
                JObject obj = m_Data as JObject;
                if (obj != null)
                {
                    foreach (JProperty property in obj.Properties()) children.Add(new DataSnapshot(property.Name, property.Value));
                    children.Sort((a, b) => FirebaseDatabase.CompareKeys(a.m_Key, b.m_Key));
                }
                return children;
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] segments = FirebaseDatabase.Split(path);
            return new DataSnapshot(segments.Length == 0 ? m_Key : segments[segments.Length - 1], FirebaseDatabase.Find(m_Data, segments, 0));
        }

        public bool HasChild(string path)
        {
            return FirebaseDatabase.Find(m_Data, FirebaseDatabase.Split(path), 0) != null;
        }

        public string GetRawJsonValue()
        {
            return m_Data == null ? null : m_Data.ToString(Formatting.None);
        }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; private set; }
    }

    /// <summary>The data a transaction reads and replaces; Value null removes it.</summary>
    public class MutableData
    {
        internal MutableData(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    /// <summary>
    /// This stub offers only Success; the SDK also has TransactionResult.Abort, which leaves the
    /// data unchanged.
    /// </summary>
    public class TransactionResult
    {
        internal readonly MutableData data;

        TransactionResult(MutableData data)
        {
            this.data = data;
        }

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult(resultData);
        }
    }
}
