// Stand-in for the Parse SDK's ParseQuery<T>: equality constraints run against the in-process ParseServer.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private readonly List<KeyValuePair<string, object>> constraints;

        internal ParseQuery(string className) : this(className, new List<KeyValuePair<string, object>>())
        {
        }

        private ParseQuery(string className, List<KeyValuePair<string, object>> constraints)
        {
            this.className = className;
            this.constraints = constraints;
        }

        /// <summary>A new query that also requires field `key` to equal `value` (objects compare by ObjectId).</summary>
        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            List<KeyValuePair<string, object>> more = new List<KeyValuePair<string, object>>(constraints);
            more.Add(new KeyValuePair<string, object>(key, value));
            return new ParseQuery<T>(className, more);
        }

        /// <summary>Every matching record, oldest first.</summary>
        public Task<IEnumerable<T>> FindAsync()
        {
            IEnumerable<T> found = ParseServer.Find(className, constraints, null).Cast<T>().ToList();
            return Task.FromResult(found);
        }

        /// <summary>The matching record with this id; refused with ParseException ObjectNotFound when there is none.</summary>
        public Task<T> GetAsync(string objectId)
        {
            T found = ParseServer.Find(className, constraints, objectId).Cast<T>().FirstOrDefault();
            if (found == null)
            {
                return Task.FromException<T>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found."));
            }
            return Task.FromResult(found);
        }
    }
}
