/*
 * Serializes the StoreHouse export and cash register settings as XML. The first read of any static
 * property loads the file named by FileName, or starts from defaults when that file is missing.
 * Later reads and writes go to the cached object, and only Save writes them back. Setting FileName
 * drops the cache, so unsaved changes are lost and the next read loads the new file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// The user's settings, kept in an XML file beside the program: read on first use, written by Save.
    /// </summary>
    public static class SharedConfig
    {
        /// <summary>
        /// By default the file sits in the program's base directory, whatever the working directory
        /// is.
        /// </summary>
        private static string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharedConfig.xml");
        /// <summary>
        /// Null until the first read, and null again after FileName changes.
        /// </summary>
        private static Settings settings;

        /// <summary>
        /// A public type with public read-write properties, as XmlSerializer needs; a property
        /// missing from the file keeps its default.
        /// </summary>
        public class Settings
        {
            public bool StoreHouseExportMenu { get; set; }
            public bool StoreHouseExportTreatModifierAsDish { get; set; }
            public bool StoreHouseExportSales { get; set; }
            public bool StoreHouseExportPlannedSales { get; set; }
            public DateTime? StoreHouseExportLastUploadingDate { get; set; }
            public string StoreHouseExportDepartment { get; set; }
            public string StoreHouseExportPath { get; set; }
            public bool CashRegisterOneSettings { get; set; }
            /// <summary>
            /// XmlSerializer writes this byte array as base64 text.
            /// </summary>
            public byte[] StoreHouseExportCashRegisterSettings { get; set; }
        }

        /// <summary>
        /// The file of the settings; the next use reads the settings from it.
        /// </summary>
        public static string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                settings = null;
            }
        }

        private static Settings Current
        {
            get
            {
                if (settings == null)
                {
                    // A missing file yields defaults without creating one; a malformed file makes
                    // Deserialize throw, settings stays null, and the next read tries again.
                    if (File.Exists(fileName))
                    {
                        using (var stream = File.OpenRead(fileName))
                        {
                            settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                        }
                    }
                    else
                    {
                        settings = new Settings();
                    }
                }
                return settings;
            }
        }

        /// <summary>
        /// Because it goes through Current, a Save before any read first loads the file and then
        /// rewrites it; File.Create replaces an existing file.
        /// </summary>
        public static void Save()
        {
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(Settings)).Serialize(stream, Current);
            }
        }

        /// <summary>
        /// Each of these reads or writes the cached Settings; a write stays in memory until Save.
        /// </summary>
        public static bool StoreHouseExportMenu { get { return Current.StoreHouseExportMenu; } set { Current.StoreHouseExportMenu = value; } }
        public static bool StoreHouseExportTreatModifierAsDish { get { return Current.StoreHouseExportTreatModifierAsDish; } set { Current.StoreHouseExportTreatModifierAsDish = value; } }
        public static bool StoreHouseExportSales { get { return Current.StoreHouseExportSales; } set { Current.StoreHouseExportSales = value; } }
        public static bool StoreHouseExportPlannedSales { get { return Current.StoreHouseExportPlannedSales; } set { Current.StoreHouseExportPlannedSales = value; } }
        public static DateTime? StoreHouseExportLastUploadingDate { get { return Current.StoreHouseExportLastUploadingDate; } set { Current.StoreHouseExportLastUploadingDate = value; } }
        public static string StoreHouseExportDepartment { get { return Current.StoreHouseExportDepartment; } set { Current.StoreHouseExportDepartment = value; } }
        public static string StoreHouseExportPath { get { return Current.StoreHouseExportPath; } set { Current.StoreHouseExportPath = value; } }
        public static bool CashRegisterOneSettings { get { return Current.CashRegisterOneSettings; } set { Current.CashRegisterOneSettings = value; } }
        public static byte[] StoreHouseExportCashRegisterSettings { get { return Current.StoreHouseExportCashRegisterSettings; } set { Current.StoreHouseExportCashRegisterSettings = value; } }
    }
}
