// Stand-in for the Parse SDK's ParseObject: a record of one class, saved to and read from the in-process ParseServer.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            this.className = className;
            IsDataAvailable = true;
        }

        public string ObjectId { get; set; }

        /// <summary>False for an object only known by its id (a pointer read from another record).</summary>
        public bool IsDataAvailable { get; internal set; }

        public object this[string key]
        {
            get { return fields[key]; }
            set { fields[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return fields.ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            object value = fields[key];
            if (value is T)
            {
                return (T)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        /// <summary>Creates the record when ObjectId is empty (and sets ObjectId), else updates the record with that id.</summary>
        public virtual Task SaveAsync()
        {
            try
            {
                ObjectId = ParseServer.Save(className, ObjectId, fields);
                return Task.CompletedTask;
            }
            catch (ParseException e)
            {
                return Task.FromException(e);
            }
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }
    }
}
