/*
 * Prepares the application's database through the shared CrudHelper.dbCtx context. SetupDataBase
 * applies pending Entity Framework migrations and seeds a first user through UserHelper when the
 * Users table is empty. It logs any failure instead of throwing, and calls
 * CrudHelper.RefreshContext in every case. InitDatabase seeds a different login under the same
 * empty-table test, so whichever of the two seeds first decides the starting account.
 * MakeConnectionString turns a ConfigType into a SQL Server connection string, or null.
 */
using Microsoft.EntityFrameworkCore;
using priveTia.DTO;
using Serilog;
using System;
using System.Linq;

namespace priveTia.Helper
{
    internal static class DatabaseHelper
    {
        public static void InitDatabase()
        {
            UserHelper userHelper = new UserHelper();
            // Seeding happens only when no user exists at all, so repeated calls add at most one
            // user.
            if (userHelper.CountUser() == 0)
            {
                userHelper.InsertUser("iRap", "iRap User", "iRap");
            }
        }

        public static void SetupDataBase()
        {
            try
            {
                // Migrations and seeding run when a migration is pending: on a new database and
                // on one made by an older version.
                if (CrudHelper.dbCtx.Database.GetPendingMigrations().Any())
                {
                    // The user count comes after Migrate, because the Users table may not exist
                    // until the migrations have run.
                    CrudHelper.dbCtx.Database.Migrate();
                    UserHelper userHelper = new UserHelper();
                    if (userHelper.CountUser() == 0)
                    {
                        userHelper.InsertUser("admin", "iRap User", "admin");
                    }
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, "Failed to apply migrations");
            }

            finally
            {
                // This runs after success and after a logged exception alike, so callers always
                // continue with a refreshed context.
                CrudHelper.RefreshContext();
            }

        }

        /// <summary>
        /// Returns null for a null config and for any DatabaseType other than 1 or 2.
        /// </summary>
        public static string? MakeConnectionString(ConfigType? cfgType)
        {
            if (cfgType == null)
            {
                return null;
            }

            if (cfgType.DatabaseType == 1)
            {
                var conn = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
                // Uses SQL Server's "host,port" form; for example, host srv and port 1433 give
                // "srv,1433".
                conn["Data Source"] = $"{cfgType.DatabaseHost},{cfgType.DatabasePort}";
                conn["Database"] = cfgType.DatabaseName;
                conn["User Id"] = cfgType.DatabaseUser;
                conn["Password"] = cfgType.DatabasePasswd;
                conn["Connect Timeout"] = 30;

                // The builder quotes values with special characters, so a semicolon or quote in
                // the password or name stays part of that value.
                return conn.ToString();
            }

            if (cfgType.DatabaseType == 2)
            {
                var conn = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder();
                conn["Data Source"] = @"(LocalDB)\MSSQLLocalDB";
                // For LocalDB, DatabaseName is used as the database file to attach, not as a
                // catalog name.
                conn["AttachDbFilename"] = cfgType.DatabaseName;
                // Integrated security uses the current Windows account, so DatabaseUser and
                // DatabasePasswd are ignored here.
                conn["Integrated Security"] = true;
                conn["Connect Timeout"] = 30;
                conn["Trusted_Connection"] = true;

                return conn.ToString();
            }
            return null;
        }


    }
}
