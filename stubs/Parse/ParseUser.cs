// Stand-in for the Parse SDK's ParseUser: sign-up, log-in and the current user, checked by the in-process ParseServer.
using System.Threading.Tasks;

namespace Parse
{
    public class ParseUser : ParseObject
    {
        internal string password;

        public ParseUser() : base(ParseServer.UserClass)
        {
        }

        /// <summary>The user signed up or logged in last; null after LogOut.</summary>
        public static ParseUser CurrentUser { get; private set; }

        public string Username
        {
            get { return ContainsKey("username") ? Get<string>("username") : null; }
            set { this["username"] = value; }
        }

        public string Password
        {
            set { password = value; }
        }

        public string Email
        {
            set { this["email"] = value; }
        }

        /// <summary>Refused with a ParseException when the name or password is missing or the name is taken; the new user becomes CurrentUser.</summary>
        public Task SignUpAsync()
        {
            try
            {
                ObjectId = ParseServer.SignUp(Username, password, fields);
                password = null;
                CurrentUser = this;
                return Task.CompletedTask;
            }
            catch (ParseException e)
            {
                return Task.FromException(e);
            }
        }

        /// <summary>Refused with a ParseException unless a user of that name has that password; the user becomes CurrentUser.</summary>
        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            try
            {
                ParseUser user = (ParseUser)ParseServer.LogIn(username, password);
                CurrentUser = user;
                return Task.FromResult(user);
            }
            catch (ParseException e)
            {
                return Task.FromException<ParseUser>(e);
            }
        }

        public static void LogOut()
        {
            CurrentUser = null;
        }
    }
}
