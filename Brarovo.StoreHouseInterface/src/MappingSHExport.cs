/*
 * Holds the settings and constants of the StoreHouse export and checks entity codes before it
 * runs. MappingSHExport reads codes from the not-deleted mappings whose transfer type carries the
 * StoreHouse name. It collects warnings between InitExport and EndExport: InitExport sets the mode
 * and clears them, TestBeforeExport walks each exported table to report duplicate codes and to
 * fill in or warn about missing ones, and EndExport writes the warnings to a file when the mode
 * asks for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Integration.StoreHouse;

namespace Brarovo.StoreHouseInterface
{
    /// <summary>
    /// Disabled stops the per-dish missing-code log in WriteDishes; only EnabledInFile makes
    /// EndExport write the collected warnings to WarningsFileName.
    /// </summary>
    public enum ShExportWarningsMode
    {
        Disabled,
        Enabled,
        EnabledInFile
    }

    public class MappingConstItem
    {
        public MappingConstItem(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
    }

    public static class MappingConst
    {
        /// <summary>
        /// Its Name, not its Id, is the TransferType value that Mappings filters on.
        /// </summary>
        public static readonly MappingConstItem R_KEEPER_TRANSFER_TYPE = new MappingConstItem(1, "StoreHouse");
        /// <summary>
        /// Its Id is the type given to modifier menu items and groups, against 1 for the rest.
        /// </summary>
        public static readonly MappingConstItem EXTERNAL_MENU_GROUP_TYPE_MODIFIER = new MappingConstItem(2, "Modifiers");
    }

    public class MappingSettings
    {
        /// <summary>
        /// One shared instance; both flags start false.
        /// </summary>
        public static readonly MappingSettings Instance = new MappingSettings();

        /// <summary>
        /// Gives an entity without a StoreHouse code the next free one before the export.
        /// </summary>
        public bool AutoAssigneExternalId { get; set; }

        /// <summary>
        /// Lets the export go on when two entities of one table share a code.
        /// </summary>
        public bool EnableDublicateKeysImport { get; set; }
    }

    /// <summary>
    /// The StoreHouse codes of entities: the mappings of the StoreHouse transfer type.
    /// </summary>
    public class MappingSHExport
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(MappingSHExport));

        /// <summary>
        /// Public and settable, defaulting to a file in the application's base directory.
        /// </summary>
        public static string WarningsFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StoreHouseExportWarnings.txt");

        /// <summary>
        /// Filled by AddWarning during a run, kept whatever the mode, and cleared only by
        /// InitExport.
        /// </summary>
        private readonly List<string> warnings = new List<string>();

        public Conception Conception { get; set; }

        public ShExportWarningsMode ExportMessageBoxMode { get; private set; }

        public IEnumerable<Mapping> Mappings
        {
            get
            {
                // Queried anew on each access, with no cache.
                return EntityManager.INSTANCE.GetAllNotDeleted<Mapping>()
                    .Where(mapping => mapping.TransferType == MappingConst.R_KEEPER_TRANSFER_TYPE.Name);
            }
        }

        public long GetMappingIdForMenu(PersistedEntity entity)
        {
            // A linear search of the mappings on each call; the first mapping of the entity wins
            // and a missing one gives 0.
            var mapping = Mappings.FirstOrDefault(m => m.Entity == entity);
            return mapping == null ? 0 : mapping.ExternalId;
        }

        public long GetMappingIdForSale(PersistedEntity entity)
        {
            return GetMappingIdForMenu(entity);
        }

        public IEnumerable<DiscountType> GetExportibleDiscounts()
        {
            return EntityManager.INSTANCE.GetAllNotDeleted<DiscountType>();
        }

        public void InitExport(ShExportWarningsMode mode)
        {
            ExportMessageBoxMode = mode;
            warnings.Clear();
        }

        /// <summary>
        /// Checks the codes of every table the export writes: a missing code is assigned or warned
        /// of, a code two entities of one table share fails the export unless duplicates are enabled.
        /// Modifiers share the menu table's codes when they are treated as dishes.
        /// </summary>
        public void TestBeforeExport(Func<bool> isCancellationNeeded, bool treatModifierAsDish, bool exportMenu,
            string transferTypeName, bool autoAssigneExternalId, bool enableDublicateKeysImport)
        {
            // Payment types, delete reasons, users and discount types are always checked; each
            // list is one code space in which duplicates are looked for.
            var tables = new List<IEnumerable<PersistedEntity>>
            {
                EntityManager.INSTANCE.GetAllNotDeleted<PaymentType>(),
                EntityManager.INSTANCE.GetAllNotDeleted<RemovalType>(),
                EntityManager.INSTANCE.GetAllNotDeleted<User>(),
                EntityManager.INSTANCE.GetAllNotDeleted<DiscountType>()
            };
            if (exportMenu)
            {
                // Only products are limited to Conception; groups and categories are taken whole.
                var products = EntityManager.INSTANCE.GetAllNotDeleted<Product>().Where(product => Conception == null || product.Conception == Conception);
                var groups = EntityManager.INSTANCE.GetAllNotDeleted<ProductGroup>();
                var menu = products.Where(product => !product.IsModifier).Cast<PersistedEntity>().Concat(groups.Where(group => !group.IsModifier));
                var modifiers = products.Where(product => product.IsModifier).Cast<PersistedEntity>().Concat(groups.Where(group => group.IsModifier));
                tables.Add(EntityManager.INSTANCE.GetAllNotDeleted<ProductCategory>());
                // With treatModifierAsDish the menu and the modifiers form one table, so a dish
                // and a modifier sharing a code count as duplicates; otherwise each is checked on
                // its own.
                tables.AddRange(treatModifierAsDish ? new[] { menu.Concat(modifiers) } : new[] { menu, modifiers });
            }

            foreach (var table in tables)
            {
                if (isCancellationNeeded())
                {
                    // Cancellation stops between tables; tables already checked keep any mappings
                    // assigned to them.
                    return;
                }
                TestTable(table.ToList(), transferTypeName, autoAssigneExternalId, enableDublicateKeysImport);
            }
        }

        private void TestTable(List<PersistedEntity> entities, string transferTypeName, bool autoAssigneExternalId, bool enableDublicateKeysImport)
        {
            // Each code is looked up once and reused by both passes below.
            var codes = entities.ToDictionary(entity => entity, GetMappingIdForMenu);
            // Only positive codes can clash; 0 means no mapping.
            foreach (var duplicate in entities.Where(entity => codes[entity] > 0).GroupBy(entity => codes[entity]).Where(group => group.Count() > 1))
            {
                var message = string.Format("StoreHouse code {0} is shared by {1}", duplicate.Key, string.Join(", ", duplicate));
                if (!enableDublicateKeysImport)
                {
                    // The first clash aborts before any code of this table is assigned.
                    throw new BrarovoException(message);
                }
                AddWarning(message);
            }

            // Assigned codes continue above the table's highest: codes 5, 0, 7, 0 give the two
            // uncoded entities 8 and 9, and a table without codes starts at 1.
            long nextId = codes.Values.DefaultIfEmpty(0).Max();
            foreach (var entity in entities.Where(entity => codes[entity] <= 0))
            {
                if (autoAssigneExternalId)
                {
                    // The mapping carries transferTypeName, while Mappings reads only the
                    // StoreHouse name, so another name does not give the entity a code there.
                    EntityManager.INSTANCE.Entities.Add(new Mapping { Entity = entity, TransferType = transferTypeName, ExternalId = ++nextId });
                }
                else
                {
                    // Without auto-assign the entity is left unchanged and only reported.
                    AddWarning(string.Format("{0} has no StoreHouse code, its local id {1} is exported", entity, entity.LocalId));
                }
            }
        }

        private void AddWarning(string message)
        {
            Log.Warn(message);
            warnings.Add(message);
        }

        public void EndExport()
        {
            if (ExportMessageBoxMode == ShExportWarningsMode.EnabledInFile && warnings.Count > 0)
            {
                // Nothing is written when there are no warnings, so an earlier file stays in
                // place; otherwise the file is overwritten.
                File.WriteAllLines(WarningsFileName, warnings);
            }
        }
    }
}
