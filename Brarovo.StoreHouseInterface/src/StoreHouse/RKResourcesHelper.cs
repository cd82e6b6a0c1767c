using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Integration.StoreHouse
{
    public enum RKDbType
    {
        Money,
        Reasons,
        Departs,
        Categ,
        Menu,
        Modyfy,
        Streams
    }

    /// <summary>
    /// The StoreHouse tables of each kind and the template files of each table.
    /// </summary>
    public static class RKResourcesHelper
    {
        private static readonly Dictionary<RKDbType, string[]> Tables = new Dictionary<RKDbType, string[]>
        {
            { RKDbType.Money, new[] { "Money", "Money_" } },
            { RKDbType.Reasons, new[] { "Reasons", "Reasons_" } },
            { RKDbType.Departs, new[] { "Departs" } },
            { RKDbType.Categ, new[] { "Categ" } },
            { RKDbType.Menu, new[] { "Menu", "Menu_" } },
            { RKDbType.Modyfy, new[] { "Modify", "Modify_" } },
            { RKDbType.Streams, new[] { "Streams" } }
        };

        /// <summary>
        /// The menu alone: categories, dishes and modifiers, and the cooking places when asked.
        /// </summary>
        public static IEnumerable<RKDbType> GetShortMenuList(bool withStreams)
        {
            var types = new List<RKDbType> { RKDbType.Categ, RKDbType.Menu, RKDbType.Modyfy };
            if (withStreams)
            {
                types.Add(RKDbType.Streams);
            }
            return types;
        }

        /// <summary>
        /// The menu with the payment types, delete reasons and the department.
        /// </summary>
        public static IEnumerable<RKDbType> GetExtendedMenuList(bool withStreams)
        {
            return new[] { RKDbType.Money, RKDbType.Reasons, RKDbType.Departs }.Concat(GetShortMenuList(withStreams));
        }

        public static Dictionary<string, List<string>> GetResourcesList(IEnumerable<RKDbType> types)
        {
            return types.SelectMany(type => Tables[type]).ToDictionary(table => table, GetTableFiles);
        }

        public static List<string> GetTableFiles(string table)
        {
            return typeof(RKResourcesHelper).Assembly.GetManifestResourceNames()
                .Where(name => name.StartsWith(table + ".", StringComparison.Ordinal)).OrderBy(name => name).ToList();
        }
    }
}
