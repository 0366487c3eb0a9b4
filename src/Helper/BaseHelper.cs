/*
 * Holds process-wide static settings that any code can read or replace: connection string, current
 * Project, image paths and database flags.
 */
using priveTia.DTO;


namespace priveTia.Helper
{
    class BaseHelper
    {
        public static string? ConnectionString { get; set; }
        public static Project? Project { get; set; }
        public static string? RemoteImagePath { get; set; }
        public static string? LocalImagePath { get; set; }
        
        public static bool RemoteDatabase { get; set; }
        public static bool AllowMigration { get; set; }
    }

}
