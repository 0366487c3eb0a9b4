using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using priveTia.DTO;
using priveTia.DTO.Import;
using System;
using System.Text;

namespace priveTia.Business
{
    /// <summary>
    /// EF Core context for coding projects, their images, imports and users on a local SQL Server
    /// Express instance, or on a SQLite file when the active profile's provider is "Sqlite".
    /// </summary>
    public class PersistenceContext : DbContext
    {
        public DbSet<Coding> Codings { get; set; }
        public DbSet<CodingImage> CodingImages { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<ImageImport> ImagesImport { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            var db_config = Helper.ConfigManager.getActiveDbProfile();

            // Connection values come from the active profile in config; the builder quotes them,
            // so a semicolon in any of them stays part of its value. A profile with a user logs in
            // with that user and password, one without uses the Windows identity.
            // A profile whose provider is "Sqlite" keeps the database in the file DatabaseName,
            // beside config.json unless the name is a full path.
            if (db_config.Provider == "Sqlite")
                optionsBuilder.UseSqlite($"Data Source={System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Helper.ConfigManager.ConfigFilePath), db_config.DatabaseName)}");
            else
            {
                var conn = new SqlConnectionStringBuilder();
                conn["Server"] = @".\SQLEXPRESS";
                conn["Database"] = db_config.DatabaseName;
                conn["Integrated Security"] = string.IsNullOrEmpty(db_config.DatabaseUser);
                conn["Encrypt"] = false;
                conn["User Id"] = db_config.DatabaseUser;
                conn["Password"] = db_config.DatabasePassword;
                optionsBuilder.UseSqlServer(conn.ToString());
            }

            optionsBuilder.EnableDetailedErrors(true);
            optionsBuilder.EnableSensitiveDataLogging(true);

            // Navigation properties load on access, so entity classes need virtual navigations for
            // the proxies.
            optionsBuilder.UseLazyLoadingProxies();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("dbo");

            // An image is identified by coding, sequence and type together, so the same sequence
            // may appear once per type.
            modelBuilder.Entity<CodingImage>()
                .HasKey(m => new { m.CodingId, m.Sequence, m.Type});
            
            modelBuilder.Entity<ImageImport>()
                .HasKey(m => new { m.SeqImport, m.CameraType });

            // Twelve digits with eight decimals allows up to four integer digits, enough for plus
            // or minus 180 degrees.
            modelBuilder.Entity<Coding>()
                .Property(coding => coding.Latitude)
                .HasPrecision(12, 8);

            modelBuilder.Entity<Coding>()
                .Property(coding => coding.Longitude)
                .HasPrecision(12, 8);
        }

        /// <summary>
        /// Returns a wrapping exception naming each failing entity type; it does not throw it.
        /// </summary>
        public Exception HandleDbUpdateException(DbUpdateException dbu)
        {
            var builder = new StringBuilder("A DbUpdateException was caught while saving changes. ");

            // Guards against failure while listing the entries so the original exception is still
            // wrapped.
            try
            {
                foreach (var result in dbu.Entries)
                {
                    builder.AppendFormat("Type: {0} was part of the problem. ", result.Entity.GetType().Name);
                }
            }
            catch (Exception e)
            {
                builder.Append("Error parsing DbUpdateException: " + e.ToString());
            }

            return new Exception(builder.ToString(), dbu);
        }
    }
}
