using priveTia.DTO;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace priveTia.Helper
{
    /// <summary>
    /// Users table access through the shared CrudHelper context.
    /// </summary>
    class UserHelper
    {
        public int CountUser()
        {
            return CrudHelper.dbCtx.Users.Count();
        }

        /// <summary>
        /// New users get profile type 0 and are active; the password is stored as a salted hash.
        /// </summary>
        public void InsertUser(string login, string name, string password)
        {
            var user = new User();
            user.Login = login;
            user.Name = name;
            user.Password = HashPassword(password);
            user.ProfileType = 0;
            user.Active = 1;
            CrudHelper.dbCtx.Users.Add(user);
            CrudHelper.dbCtx.SaveChanges();
        }

        /// <summary>
        /// Checks a password against the user's stored hash. A password that an earlier version
        /// stored in plain text is accepted once and then replaced by its hash.
        /// </summary>
        public bool CheckPassword(User user, string password)
        {
            var parts = user.Password.Split(':');
            if (parts.Length != 3 || parts[0] != "pbkdf2")
            {
                if (user.Password != password)
                    return false;
                user.Password = HashPassword(password);
                CrudHelper.dbCtx.SaveChanges();
                return true;
            }
            var hash = Rfc2898DeriveBytes.Pbkdf2(password ?? "", Convert.FromBase64String(parts[1]), 100000, HashAlgorithmName.SHA256, 32);
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(parts[2]));
        }

        /// <summary>
        /// "pbkdf2:salt:hash", salt and hash in Base64: PBKDF2 with SHA-256 and a random salt.
        /// </summary>
        private static string HashPassword(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);
            return "pbkdf2:" + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
        }
    }
}
