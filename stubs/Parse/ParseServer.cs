// Stand-in for the Parse server: users and records kept in memory in this process, and a loopback HTTP listener for the REST log-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseServer
    {
        internal const string UserClass = "_User";

        private class Record
        {
            public string id;
            public string password;
            public Dictionary<string, object> fields = new Dictionary<string, object>();
        }

        /// <summary>How a field holding an object is stored: by class and id only.</summary>
        private record Pointer(string ClassName, string ObjectId);

        private static readonly object sync = new object();
        private static readonly Dictionary<string, List<Record>> classes = new Dictionary<string, List<Record>>();
        private static readonly Random random = new Random();
        private static HttpListener listener;
        private static string basePath;

        private static List<Record> Records(string className)
        {
            List<Record> records;
            if (!classes.TryGetValue(className, out records))
            {
                records = new List<Record>();
                classes.Add(className, records);
            }
            return records;
        }

        private static Record Add(string className)
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            Record record = new Record();
            do
            {
                char[] id = new char[10];
                for (int i = 0; i < id.Length; i++)
                {
                    id[i] = letters[random.Next(letters.Length)];
                }
                record.id = new string(id);
            } while (Records(className).Exists(r => r.id == record.id));
            Records(className).Add(record);
            return record;
        }

        private static object Store(object value)
        {
            ParseObject obj = value as ParseObject;
            return obj != null ? new Pointer(obj.className, obj.ObjectId) : value;
        }

        private static ParseObject Load(string className, string objectId, Dictionary<string, object> fields)
        {
            ParseObject obj = className == UserClass ? new ParseUser() : new ParseObject(className);
            obj.ObjectId = objectId;
            obj.IsDataAvailable = fields != null;
            if (fields != null)
            {
                foreach (KeyValuePair<string, object> pair in fields)
                {
                    Pointer pointer = pair.Value as Pointer;
                    obj.fields[pair.Key] = pointer != null ? Load(pointer.ClassName, pointer.ObjectId, null) : pair.Value;
                }
            }
            return obj;
        }

        private static void Copy(Record record, Dictionary<string, object> fields)
        {
            foreach (KeyValuePair<string, object> pair in fields)
            {
                record.fields[pair.Key] = Store(pair.Value);
            }
        }

        private static Record FindUser(string username)
        {
            return Records(UserClass).Find(r => r.fields.TryGetValue("username", out object name) && Equals(name, username));
        }

        internal static string Save(string className, string objectId, Dictionary<string, object> fields)
        {
            lock (sync)
            {
                Record record = string.IsNullOrEmpty(objectId) ? Add(className) : Records(className).Find(r => r.id == objectId);
                if (record == null)
                {
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found for update.");
                }
                Copy(record, fields);
                return record.id;
            }
        }

        internal static string SignUp(string username, string password, Dictionary<string, object> fields)
        {
            lock (sync)
            {
                if (string.IsNullOrEmpty(username))
                {
                    throw new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name.");
                }
                if (string.IsNullOrEmpty(password))
                {
                    throw new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password.");
                }
                // Only the name has to be unused here; Parse also refuses a sign-up whose email
                // another user already has.
                if (FindUser(username) != null)
                {
                    throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
                }
                Record record = Add(UserClass);
                record.password = password;
                Copy(record, fields);
                return record.id;
            }
        }

        internal static ParseObject LogIn(string username, string password)
        {
            lock (sync)
            {
                Record record = FindUser(username);
                // A missing name or password gives ObjectNotFound in this stub, where Parse
                // answers with UsernameMissing or PasswordMissing; only a wrong name or password
                // gives ObjectNotFound in both.
                if (record == null || string.IsNullOrEmpty(password) || record.password != password)
                {
                    throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
                }
                return Load(UserClass, record.id, record.fields);
            }
        }

        /// <summary>Records of the class whose fields equal every constraint (and whose id is objectId unless null), oldest first.</summary>
        internal static List<ParseObject> Find(string className, List<KeyValuePair<string, object>> constraints, string objectId)
        {
            lock (sync)
            {
                // Every match is returned, while a Parse query with no limit set gives at most 100
                // results.
                List<ParseObject> found = new List<ParseObject>();
                foreach (Record record in Records(className))
                {
                    bool match = objectId == null || record.id == objectId;
                    foreach (KeyValuePair<string, object> constraint in constraints)
                    {
                        match = match && record.fields.TryGetValue(constraint.Key, out object value) && Equals(value, Store(constraint.Value));
                    }
                    if (match)
                    {
                        found.Add(Load(className, record.id, record.fields));
                    }
                }
                return found;
            }
        }

        /// <summary>
        /// Answers the REST log-in that RENVEVIANetworking sends ({baseUrl}/login with username and password in the query or
        /// a form body) from the same users, on a loopback address such as "http://127.0.0.1:1337/1".
        /// </summary>
        public static void Listen(string baseUrl)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
            basePath = new Uri(baseUrl).AbsolutePath.TrimEnd('/');
            listener.Start();
            HttpListener own = listener;
            Task.Run(async () =>
            {
                while (own.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await own.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(context);
                }
            });
        }

        public static void StopListening()
        {
            listener.Close();
            listener = null;
        }

        private static void Fields(string text, Dictionary<string, string> args)
        {
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string pair = Uri.UnescapeDataString(part.Replace('+', ' '));
                int eq = pair.IndexOf('=');
                if (eq > 0 && !args.ContainsKey(pair.Substring(0, eq)))
                {
                    args.Add(pair.Substring(0, eq), pair.Substring(eq + 1));
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            Dictionary<string, string> args = new Dictionary<string, string>();
            Fields(request.Url.Query.TrimStart('?'), args);
            if (request.ContentType != null && request.ContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                Fields(new StreamReader(request.InputStream).ReadToEnd(), args);
            }

            Dictionary<string, object> reply = new Dictionary<string, object>();
            int status = 200;
            if (request.Url.AbsolutePath.Substring(basePath.Length).Trim('/') != "login")
            {
                status = 404;
                reply["error"] = "unknown path " + request.Url.AbsolutePath;
            }
            else
            {
                try
                {
                    ParseObject user = LogIn(args.GetValueOrDefault("username"), args.GetValueOrDefault("password"));
                    // The reply holds the user's id and stored fields but no sessionToken, which a
                    // Parse log-in reply includes.
                    reply["objectId"] = user.ObjectId;
                    foreach (KeyValuePair<string, object> pair in user.fields)
                    {
                        reply[pair.Key] = pair.Value is ParseObject ? ((ParseObject)pair.Value).ObjectId : pair.Value;
                    }
                }
                catch (ParseException e)
                {
                    status = 404;
                    reply["code"] = (int)e.Code;
                    reply["error"] = e.Message;
                }
            }

            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
