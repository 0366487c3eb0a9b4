using priveTia.DTO;
using System.Linq;

namespace priveTia.Helper
{
    /// <summary>
    /// Users table access through the shared CrudHelper context.
    /// </summary>
    class UserHelper
    {
        public int CountUser()
        {
            var users = CrudHelper.dbCtx.Users;
            int count = users.Count();
            return count;
        }

        /// <summary>
        /// New users get profile type 0 and are active; the password is stored exactly as given.
        /// </summary>
        public void InsertUser(string login, string name, string password)
        {
            var user = new User();
            user.Login = login;
            user.Name = name;
            user.Password = password;
            user.ProfileType = 0;
            user.Active = 1;
            CrudHelper.dbCtx.Users.Add(user);
            CrudHelper.dbCtx.SaveChanges();
        }
    }
}
