using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ValreTo
{
    /// <summary>
    /// The program's settings, kept in settings.json in a ValreTo folder under the user's
    /// application data. A missing file gives empty values.
    /// </summary>
    public class Settings
    {
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ValreTo");
        private static readonly string FileName = Path.Combine(Folder, "settings.json");

        public string Customer { get; set; } = "";
        public List<string> Users { get; set; } = new List<string>();
        public string Chain { get; set; } = "";
        /// <summary>
        /// What the database dialog stores: Server, User, Password enciphered, Database.
        /// </summary>
        public JObject? Wawi { get; set; }
        public string ApiToken { get; set; } = "";
        public string ApiUrl { get; set; } = "";
        public int CompanyId { get; set; }

        public static Settings Load()
        {
            Directory.CreateDirectory(Folder);
            if (!File.Exists(FileName))
            {
                return new Settings();
            }
            return JsonConvert.DeserializeObject<Settings>(File.ReadAllText(FileName)) ?? new Settings();
        }

        public void Save()
        {
            File.WriteAllText(FileName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
