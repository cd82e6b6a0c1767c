/*
 * Fills the StoreHouse dictionary tables from the entities in EntityManager. Menu data is gathered
 * once into a cached ExternalMenu and passed to the ExportToStoreHouse writers. Payment types,
 * delete reasons and departments each get a small ExternalMenu built per call, while discount
 * types and personnel are appended record by record through a DbiCursor. Apart from users, which
 * take GetUserSifr, entities are written under the code from GetMappingIdOrLoacalId, with 0 for a
 * missing reference. The menu is built by whichever of WriteMenus, WriteModifiers or
 * WriteCategories reaches it first and is then reused; WriteMenus' result decides whether
 * WriteCategories writes anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Integration.StoreHouse;
using Brarovo.Transfer.BDE;

namespace Brarovo.StoreHouseInterface
{
    /// <summary>
    /// Writes the dictionaries from the database: the entities are turned into an external menu
    /// with their StoreHouse codes and written by the same writers as a menu handed in.
    /// </summary>
    public class DictionaryWriter
    {
        /// <summary>
        /// Supplies the codes, the exportable products and discounts, and the table writers; every
        /// method here goes through it.
        /// </summary>
        private readonly ExportToStoreHouse exportToStoreHouse;
        /// <summary>
        /// Built on first use by Menu and kept for the writer's life, so mappings added afterwards
        /// are not seen by later menu writes.
        /// </summary>
        private ExternalMenu menu;

        public DictionaryWriter(ExportToStoreHouse exportToStoreHouse)
        {
            this.exportToStoreHouse = exportToStoreHouse;
        }

        private ExternalMenu Menu
        {
            get { return menu ?? (menu = CreateMenu()); }
        }

        private int Code(PersistedEntity entity)
        {
            // A null reference, such as a product without a parent group or category, gives 0; the
            // long code is cast to int for the ExternalMenu fields and the discount records.
            return entity == null ? 0 : (int)exportToStoreHouse.GetMappingIdOrLoacalId(entity);
        }

        private ExternalMenu CreateMenu()
        {
            // Materialized once because the list is read twice, for the menu items and for the
            // categories.
            var products = exportToStoreHouse.GetExportibleProducts().ToList();
            // Modifier products and groups take type
            // MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id (2) and the rest 1, and a modifier
            // product is also kept out of the menu by IncludedInMenu. A product carries at most
            // one ExternalModifier, for its ModifierGroup with its min and max amounts. Groups are
            // all not-deleted ones whatever the products' conception, and categories are the
            // distinct non-null categories of the exported products.
            return new ExternalMenu
            {
                MenuItems = products.Select(product => new ExternalMenuItem
                {
                    Id = Code(product),
                    Name = product.NameLocal,
                    Type = product.IsModifier ? MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id : 1,
                    FastCode = product.Num,
                    Price = product.Price,
                    GroupId = Code(product.Parent),
                    CategoryId = Code(product.Category),
                    CookingPlaceTypeId = Code(product.CookingPlace),
                    IncludedInMenu = !product.IsModifier,
                    Deleted = product.Deleted,
                    Modifiers = product.ModifierGroup == null
                        ? new List<ExternalModifier>()
                        : new List<ExternalModifier> { new ExternalModifier { ModifierId = Code(product.ModifierGroup), MinAmount = product.MinModifiers, MaxAmount = product.MaxModifiers } }
                }).ToList(),
                MenuGroups = EntityManager.INSTANCE.GetAllNotDeleted<ProductGroup>().Select(group => new ExternalMenuGroup
                {
                    Id = Code(group),
                    Name = group.NameLocal,
                    Type = group.IsModifier ? MappingConst.EXTERNAL_MENU_GROUP_TYPE_MODIFIER.Id : 1,
                    ParentId = Code(group.Parent)
                }).ToList(),
                ProductCategories = products.Where(product => product.Category != null).Select(product => product.Category).Distinct()
                    .Select(category => new ExternalProductCategory { Id = Code(category), Name = category.NameLocal }).ToList()
            };
        }

        public void WritePaymentTypes(DbiDatabase database)
        {
            // Payment types travel in a fresh ExternalMenu holding only PaymentTypes, so the
            // cached menu is not built here.
            exportToStoreHouse.WritePaymentTypes(database, new ExternalMenu
            {
                PaymentTypes = EntityManager.INSTANCE.GetAllNotDeleted<PaymentType>()
                    .Select(type => new ExternalPaymentType { Id = Code(type), Name = type.NameLocal, PaymentTypeGroup = type.PaymentTypeGroup }).ToList()
            });
        }

        public void WriteDeleteReasons(DbiDatabase database)
        {
            // Delete reasons keep their IsWriteOff flag and, like payment types, go in a one-off
            // ExternalMenu.
            exportToStoreHouse.WriteDeleteReasons(database, new ExternalMenu
            {
                RemovalTypes = EntityManager.INSTANCE.GetAllNotDeleted<RemovalType>()
                    .Select(type => new ExternalRemovalType { Id = Code(type), Name = type.NameLocal, IsWriteOff = type.IsWriteOff }).ToList()
            });
        }

        /// <summary>
        /// Writes the one department, or each department of the per-till map.
        /// </summary>
        public void WriteDepartment(DbiDatabase database, string storeHouseExportDepartment, Dictionary<int, string> cashRegisterToDepartMap)
        {
            // With a map, storeHouseExportDepartment is ignored and each distinct department is
            // written once: {1:"A", 2:"A", 3:"B"} writes A and B.
            var departments = cashRegisterToDepartMap == null ? new[] { storeHouseExportDepartment } : cashRegisterToDepartMap.Values.Distinct();
            foreach (var department in departments)
            {
                exportToStoreHouse.WriteDepartment(database, new ExternalMenu { DepartmentId = department });
            }
        }

        /// <summary>
        /// Writes the dishes, their groups as tree records and the deleted dishes; tells whether
        /// the exported products have categories.
        /// </summary>
        public bool WriteMenus(DbiDatabase database, bool treatModifierAsDish, Func<bool> isCancellationNeeded)
        {
            // A cancelled run returns false, so a caller passing the result on to WriteCategories
            // skips the categories as well.
            if (isCancellationNeeded())
            {
                return false;
            }
            exportToStoreHouse.WriteNomenclature(database, Menu, treatModifierAsDish);
            // Menu returns the instance just written, not a rebuilt one.
            return Menu.ProductCategories.Count > 0;
        }

        public void WriteModifiers(DbiDatabase database, bool treatModifierAsDish, Func<bool> isCancellationNeeded)
        {
            if (!isCancellationNeeded())
            {
                // Reads the same cached menu as WriteMenus.
                exportToStoreHouse.WriteModifiers(database, Menu);
            }
        }

        public void WriteCategories(DbiDatabase database, bool hasProductCategories)
        {
            // With false, as WriteMenus gives when no exported product has a category or the run
            // was cancelled, nothing is written.
            if (hasProductCategories)
            {
                exportToStoreHouse.WriteCategories(database, Menu);
            }
        }

        public void WriteBonusesOrDiscountsData(DbiDatabase database)
        {
            // The table is not emptied first, unlike the personnel table, so the records are
            // appended to what it already holds.
            using (DbiCursor cursor = database.OpenTable(RecordCreatorsProvider.DiscountTypeRecordCreator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                // One record is reused; Initialize clears the previous discount's values before
                // each fill.
                var record = (DefaultDiscountTypeRecord)cursor.CreateRecord();
                foreach (var discount in exportToStoreHouse.GetExportibleDiscounts())
                {
                    record.Initialize();
                    record.SetLocalId(Code(discount));
                    record.SetName(discount.NameLocal);
                    // A discount without a percent is written as 0.
                    record.SetPercent(discount.Percent.GetValueOrDefault());
                    try
                    {
                        cursor.AppendRecord(record.Record);
                    }
                    catch (Exception e)
                    {
                        // Hands the failing discount and the append error to ThrowExportFailed.
                        exportToStoreHouse.ThrowExportFailed(discount, e);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the personnel with the users employed at some time in the period, when one
        /// is given.
        /// </summary>
        public void WritePersonals(DbiDatabase database, DateTime? from, DateTime? to)
        {
            var tableName = RecordCreatorsProvider.PersonalRecordCreator.TableName;
            // Emptying first makes each run replace the personnel instead of adding to it.
            database.EmptyTable(tableName);
            using (DbiCursor cursor = database.OpenTable(tableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                var record = (DefaultPersonalRecord)cursor.CreateRecord();
                foreach (var user in EntityManager.INSTANCE.GetAllNotDeleted<User>())
                {
                    // Users hired after to or dismissed before from are skipped; a null bound
                    // skips nobody, so without a period every not-deleted user is written.
                    if ((to.HasValue && user.EmploymentDate > to) || (from.HasValue && user.DismissalDate < from))
                    {
                        continue;
                    }
                    record.Initialize();
                    // Users are keyed by GetUserSifr rather than Code, the same value WriteDishes
                    // puts in the Waiter field.
                    record.SetLocalId(exportToStoreHouse.GetUserSifr(user));
                    record.SetName(user.NameLocal);
                    try
                    {
                        cursor.AppendRecord(record.Record);
                    }
                    catch (Exception e)
                    {
                        exportToStoreHouse.ThrowExportFailed(user, e);
                    }
                }
            }
        }
    }
}
