/*
 * Holds one configuration section: its name and type, the database connection settings, the local
 * and remote paths and a migration switch.
 */
using System.Text;

namespace priveTia.DTO
{
    public class ConfigType
    {
        public string SectionName { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public int DatabaseType { get; set; }
        public string DatabaseHost { get; set; }
        public int DatabasePort { get; set; }
        public string DatabaseName { get; set;}
        public string DatabaseUser { get; set; }
        public string DatabasePasswd { get; set; }
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
        public bool AllowMigration { get; set; }



        /// <summary>
        /// Builds one line of name=value pairs in declaration order, joined by commas after a
        /// leading space, e.g. " sectionName=Main,name=db,type=1,...". A null string adds nothing
        /// after its equals sign, and the bool prints as True or False.
        /// </summary>
        public override string ToString()
        {
            var b = new StringBuilder();
            b.Append(" sectionName=").Append(SectionName);
            b.Append(",name=").Append(Name);
            b.Append(",type=").Append(Type);
            b.Append(",databaseType=").Append(DatabaseType);
            b.Append(",databaseHost=").Append(DatabaseHost);
            b.Append(",databasePort=").Append(DatabasePort);
            b.Append(",databaseName=").Append(DatabaseName);
            b.Append(",databaseUser=").Append(DatabaseUser);
            b.Append(",databasePasswd=").Append(DatabasePasswd);
            b.Append(",localPath=").Append(LocalPath);
            b.Append(",remotePath=").Append(RemotePath);
            b.Append(",allowMigration=").Append(AllowMigration);
            return b.ToString();
        }
    }
}
