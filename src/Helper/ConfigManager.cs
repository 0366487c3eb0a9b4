using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using Avalonia.Media;

namespace priveTia.Helper
{
    /// <summary>
    /// This file handles the loading, updating, and saving of configuration data.
    /// It stores configuration values in <b>AppData\Roaming</b>, which is a <b>hidden folder</b>.
    /// </summary>
    public class AppConfig
    {
        public string ActiveProfile { get; set; }
        public Dictionary<string, DatabaseProfileConfig> DbProfiles { get; set; }

        public GlobalConfig GlobalConfig { get; set; }
    }

    public class DatabaseProfileConfig
    {
        public string DatabaseName { get; set; }
        public string DatabaseUser { get; set; }
        public string DatabasePassword { get; set; }
        /// <summary>
        /// "Sqlite" for a SQLite file; anything else, or nothing, is SQL Server.
        /// </summary>
        public string Provider { get; set; }
    }

    public class GlobalConfig
    {
        public string Language { get; set; }
        public int InputErrorLimit { get; set; }
        public string StretchType { get; set; }

        public string ExportPath { get; set; }
    }


    /// <summary>
    /// Every getter and setter rereads the file from disk, so changes made elsewhere are always
    /// seen but each call costs a full read and parse.
    /// </summary>
    public static class ConfigManager
    {
        internal static readonly string ConfigFilePath =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Zendarex", "iRap", "config.json");

        // This function Loads configuration from the config file.
        // If file doesn't exist, it returns a new AppConfig object with default settings.
        // If file exists, reads the user data and returns an AppConfig object with all user settings.
        public static AppConfig LoadConfig()
        {
            // If config.json doesn't exist, or an interrupted write left it empty, return default configuration.
            if (!File.Exists(ConfigFilePath) || new FileInfo(ConfigFilePath).Length == 0)
            {
                // First-run defaults; ActiveProfile must name a key present in DbProfiles or
                // getActiveDbProfile returns null.
                AppConfig defaultConfig = new AppConfig()
                {
                    ActiveProfile = "Default",
                    DbProfiles = new Dictionary<string, DatabaseProfileConfig>
                    {
                        {
                            "Default", new DatabaseProfileConfig()
                            {
                                DatabaseName = "irap",
                                DatabaseUser = "sa",
                                DatabasePassword = "<DB_PASSWORD>",
                            }
                        }
                    },
                    GlobalConfig = new GlobalConfig
                    {
                        Language = "en-US",
                        InputErrorLimit = 100,
                        StretchType = "Fill",
                        ExportPath = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "Zendarex", "iRap", "Export"),
                    }
                };
                // Written immediately so the next call reads the file instead of rebuilding
                // defaults.
                SaveConfig(defaultConfig);
                // Returns the in-memory object; later calls get a freshly deserialized copy, so
                // edits to this instance are lost unless saved.
                return defaultConfig;
            }
            // Read the user data from config.json file
            var json = File.ReadAllText(ConfigFilePath);
            
            // Return the App Config object
            return JsonConvert.DeserializeObject<AppConfig>(json);
        }

        /// <summary>
        /// Overwrites the whole file; callers load, change one field and save, so two overlapping
        /// read-modify-write calls can drop one change.
        /// </summary>
        public static void SaveConfig(AppConfig config)
        {
            // Convert AppConfig object into JSON file
            // Formatting.Indented - JSON format is structured and readable.
            var json = JsonConvert.SerializeObject(config, Formatting.Indented);

            // CreateDirectory does nothing when the folder exists, so this is cheap on every save.
            var directory = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Write JSON file into hidden folder
            File.WriteAllText(ConfigFilePath, json);
        }

        /// <summary>
        /// Removing the profile named by ActiveProfile leaves ActiveProfile dangling;
        /// getActiveDbProfile then returns null.
        /// </summary>
        public static void DeleteProfile(string profileName)
        {
            // Load config data
            AppConfig config = LoadConfig();

            // if matching profile found then remove it
            if (config.DbProfiles.ContainsKey(profileName))
            {
                config.DbProfiles.Remove(profileName);
                SaveConfig(config);
                Log.Debug("Profile '{ProfileName}' deleted successfully", profileName);
            }
            else
            {
                // A missing profile is logged only; no exception reaches the caller.
                Log.Error("Profile '{ProfileName}' does not exist", profileName);
            }
        }

        // Retrieves the currently active database profile configuration.
        public static DatabaseProfileConfig getActiveDbProfile()
        {
            var config = LoadConfig();
            // TryGetValue sets the out value to null on a miss, so a missing active profile yields
            // null.
            if (config.DbProfiles.TryGetValue(config.ActiveProfile, out var activeProfile))
            {
                Log.Debug("DatabaseProfile - '{ActiveProfile}' Loaded Successfully", config.ActiveProfile);
                return activeProfile;
            }

            return activeProfile;
        }

        public static string GetLanguage()
        {
            return LoadConfig().GlobalConfig.Language;
        }

        public static int GetInputErrorLimit()
        {
            return LoadConfig().GlobalConfig.InputErrorLimit;
        }
        
        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including null, falls back to
        /// Stretch.None.
        /// </summary>
        public static Stretch GetStretchType()
        {
            var stretchType = LoadConfig().GlobalConfig.StretchType;
            switch (stretchType)
            {
                case "Fill": return Stretch.Fill;
                case "UniformToFill": return Stretch.UniformToFill;
                case "Uniform": return Stretch.Uniform;
                default: return Stretch.None;
            }
        }

        public static string GetExportPath()
        {
            return LoadConfig().GlobalConfig.ExportPath;
        }

        /// <summary>
        /// No range check; the value is stored as given.
        /// </summary>
        public static void SetInputErrorLimit(int errorLimit)
        {
            // Load data
            AppConfig config = LoadConfig();
            // Update the value
            config.GlobalConfig.InputErrorLimit = errorLimit;
            // Save the data into config file
            SaveConfig(config);
        }

        public static void SetLanguage(string language)
        {
            // Load data
            AppConfig config = LoadConfig();
            // Update the value
            config.GlobalConfig.Language = language;
            // Save the data into config file
            SaveConfig(config);
        }

        /// <summary>
        /// Only "Fill", "UniformToFill" and "Uniform" are recognized when read back; anything else
        /// reads as Stretch.None.
        /// </summary>
        public static void SetStretchType(string StretchType)
        {
            // Load data
            AppConfig config = LoadConfig();
            
            // Update the value
            config.GlobalConfig.StretchType = StretchType;
            
            // Save the data into config file
            SaveConfig(config);
        }

        public static void SetExportPath(string ExportPath)
        {
            // Load data
            AppConfig config = LoadConfig();
            // Update the value
            config.GlobalConfig.ExportPath = ExportPath;
            // Save the data into config file
            SaveConfig(config);
        }
    }
}
