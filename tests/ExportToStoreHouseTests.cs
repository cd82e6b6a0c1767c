/*
 * Checks the table files that ExportToStoreHouse writes for StoreHouse, as tab-separated .DB files
 * with a header line, from sample data loaded into ServerStore. The menu export is checked both
 * from the database dictionaries and from an ExternalMenu object, and the sales export with
 * shared, per-till and optional departments. Cancellation between steps, refused export codes, the
 * Prepare filtering step and the code checks in MappingSHExport are covered as well. Every test
 * writes into its own temp folder, which is deleted afterwards.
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
using Brarovo.StoreHouseInterface;
using Xunit;

namespace Tests
{
    public class ExportToStoreHouseTests : IDisposable
    {
        private static readonly DateTime Day1 = new DateTime(2026, 3, 1);
        private static readonly DateTime Day2 = new DateTime(2026, 3, 2);
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ExportToStoreHouse export;

        public ExportToStoreHouseTests()
        {
            Directory.CreateDirectory(dir);
            ServerStore.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.json"));
            export = new ExportToStoreHouse();
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Drops the header line of the table's .DB file. A missing file throws, so an empty result
        /// means the table was written with only its header.
        /// </summary>
        private string[] Rows(string table)
        {
            return File.ReadAllLines(Path.Combine(dir, table + ".DB")).Skip(1).ToArray();
        }

        /// <summary>
        /// Splits each data row on tabs and returns the field at the given zero-based index.
        /// </summary>
        private string[] Column(string table, int index)
        {
            return Rows(table).Select(row => row.Split('\t')[index]).ToArray();
        }

        [Fact]
        public void MenuExportWritesTheDictionariesFromTheDatabase()
        {
            export.ExportMenu(dir, "5", false, () => false);

            // Only the first Menu row is compared in full. The other rows are compared by code,
            // ending with the group codes 10 and 20.
            Assert.Equal(new[] { "101\tSoup\t10\t4.5\t 101\tL\t2\t1\t30\tFalse\t\t1\t1\t\tpcs", "102", "201", "10", "20" },
                Rows("Menu").Select((row, i) => i == 0 ? row : row.Split('\t')[0]));
            Assert.Equal(new[] { "199" }, Column("Menu_", 0));
            Assert.Equal(new[] { "301\tGarlic sauce\t30\t1\t1", "30\tSauces\t0\t0\t1" }, Rows("Modify"));
            Assert.Equal(new[] { "11\tCash\t1\t1\t263\t1.0\t0.0\t0\t0\t0", "12\tCard\t2\t2\t256\t1.0\t0.0\t0\t0\t0" }, Rows("Money"));
            Assert.Equal(new[] { "1\tGuest refused\tFalse", "2\tSpoiled\tTrue" }, Rows("Reasons"));
            // The Departs table gets one row built from the department argument "5".
            Assert.Equal(new[] { "5\t5\tFalse" }, Rows("Departs"));
            Assert.Equal(new[] { "1\tFood", "2\tDrinks" }, Rows("Categ"));
            Assert.Equal(new[] { "1\tHappy hour\t10", "2\tService\t-5" }, Rows("DiscType"));
            Assert.Equal(new[] { "1\tAnna", "2\tBoris" }, Rows("Personal"));
        }

        [Fact]
        public void ModifiersTreatedAsDishesJoinTheMenu()
        {
            // With the third argument true, modifier 301 and its group 30 are added to Menu after
            // the dishes and dish groups.
            export.ExportMenu(dir, "5", true, () => false);
            Assert.Equal(new[] { "101", "102", "201", "301", "10", "20", "30" }, Column("Menu", 0));
        }

        [Fact]
        public void PersonalExportKeepsTheUsersEmployedInThePeriod()
        {
            export.ExportMenu(dir, "5", false, () => false);
            // A second export rewrites Personal, keeping only the users employed between
            // 2025-07-01 and Day1.
            export.ExportPersonal(dir, new DateTime(2025, 7, 1), Day1);
            Assert.Equal(new[] { "1\tAnna" }, Rows("Personal"));
        }

        [Fact]
        public void CancellationStopsBetweenSteps()
        {
            // The cancel callback turns true once Money has rows, so Money is written before
            // Reasons and Menu. Those later tables still exist with only a header.
            export.ExportMenu(dir, "5", false, () => Rows("Money").Length > 0);
            Assert.Equal(2, Rows("Money").Length);
            Assert.Empty(Rows("Reasons"));
            Assert.Empty(Rows("Menu"));
        }

        /// <summary>
        /// Builds a small external menu. Type 1 items and groups go to Menu, and the type 2 ones go
        /// to Modify. Item 11 is deleted, and Borscht has a five-character fast code.
        /// </summary>
        private static ExternalMenu Menu()
        {
            return new ExternalMenu
            {
                DepartmentId = "7",
                MenuGroups = { new ExternalMenuGroup { Id = 1, Name = "Soups", Type = 1 }, new ExternalMenuGroup { Id = 2, Name = "Toppings", Type = 2 } },
                MenuItems =
                {
                    new ExternalMenuItem { Id = 10, Name = "Borscht", Type = 1, GroupId = 1, CategoryId = 3, Price = 5, FastCode = "12345", IncludedInMenu = true, CookingPlaceTypeId = 4,
                        Modifiers = { new ExternalModifier { ModifierId = 2, MinAmount = 1, MaxAmount = 3 } } },
                    new ExternalMenuItem { Id = 11, Name = "Gone", Type = 1, GroupId = 1, Deleted = true },
                    new ExternalMenuItem { Id = 20, Name = "Cream", Type = 2, GroupId = 2 }
                },
                PaymentTypes = { new ExternalPaymentType { Id = 5, Name = "Cash", PaymentTypeGroup = 1 } },
                RemovalTypes = { new ExternalRemovalType { Id = 1, Name = "Refused" } },
                ProductCategories = { new ExternalProductCategory { Id = 3, Name = "Soup" } },
                CookingPlaces = { new ExternalCookingPlace { Id = 4, Name = "Hot shop" } }
            };
        }

        [Fact]
        public void ExternalMenuExportWritesTheChosenTables()
        {
            export.ExportMenu(dir, Menu(), false, false);
            // The fast code "12345" comes out as "1234", and the group row is written with a
            // blank-padded code of "0".
            Assert.Equal(new[] { "10\tBorscht\t1\t5\t1234\tL\t3\t3\t2\tFalse\t\t1\t4\t\tpcs", "1\tSoups\t0\t0.0\t   0\tT\t0\t0\t0\tFalse\t\t0\t0\t\tpcs" }, Rows("Menu"));
            // The deleted item goes to Menu_ with a four-space code field.
            Assert.Equal(new[] { "11\tGone\t    \t0\t1" }, Rows("Menu_"));
            Assert.Equal(new[] { "20\tCream\t2\t1\t1", "2\tToppings\t0\t0\t1" }, Rows("Modify"));
            Assert.Equal(new[] { "5\tCash\t1\t1\t263\t1.0\t0.0\t0\t0\t0" }, Rows("Money"));
            Assert.Equal(new[] { "7\t7\tFalse" }, Rows("Departs"));
            Assert.Equal(new[] { "4\tHot shop\t4" }, Rows("Streams"));

            // Passing an array of RKDbType values writes the chosen tables, here Categ. The Money
            // table still holds its single row.
            export.ExportMenu(dir, Menu(), false, new[] { RKDbType.Categ });
            Assert.Equal(new[] { "3\tSoup" }, Rows("Categ"));
            Assert.Single(Rows("Money"));
        }

        [Fact]
        public void ExternalMenuCodesThatStoreHouseCannotTakeFailTheExport()
        {
            var groupCode = Menu();
            // Payment type id 3000 is refused with a message that mentions "group".
            groupCode.PaymentTypes[0].Id = 3000;
            Assert.Contains("group", Assert.Throws<BrarovoException>(() => export.ExportMenu(dir, groupCode, false, false)).Message);

            var repeated = Menu();
            // A second payment type with id 5 is refused as a repeated export code.
            repeated.PaymentTypes.Add(new ExternalPaymentType { Id = 5, Name = "Cash again", PaymentTypeGroup = 2 });
            Assert.Contains("same export code", Assert.Throws<BrarovoException>(() => export.ExportMenu(dir, repeated, false, false)).Message);

            var reason = Menu();
            // A removal reason with id 0 is refused, and the message names it in quotes.
            reason.RemovalTypes[0].Id = 0;
            Assert.Contains("\"Refused\"", Assert.Throws<BrarovoException>(() => export.ExportMenu(dir, reason, false, false)).Message);

            var refused = Menu();
            // Item 11 now shares id 10 with Borscht and is no longer deleted. With the last
            // argument true, the write fails, and the key violation is kept as the inner
            // exception.
            refused.MenuItems[1].Id = 10;
            refused.MenuItems[1].Deleted = false;
            var e = Assert.Throws<BrarovoException>(() => export.ExportMenu(dir, refused, false, true));
            Assert.StartsWith("Failed to export ExternalMenuItem {Id=10, Name=Gone,", e.Message);
            Assert.Contains("Key violation", e.InnerException.Message);
        }

        [Fact]
        public void SalesExportWritesPaymentsDishesAndDiscountsWithTheDictionaries()
        {
            // Each payment row holds date, department, order number, money code and sum. Each
            // discount row holds the discount type and amount, with a negative amount for the
            // service surcharge.
            export.ExportSales(dir, Day1, Day2, "4", () => false);
            Assert.Equal(new[] { "2026-03-01\t4\t1\t11\t8.1", "2026-03-02\t4\t2\t12\t12.6" }, Rows("Payments"));
            Assert.Equal(new[] { "2026-03-01\t4\t1\t101\t1\t4.5\t4.05\t1\t0\t1", "2026-03-01\t4\t1\t201\t2\t2.0\t3.6\t1\t0\t1", "2026-03-02\t4\t2\t102\t1\t12.0\t12.0\t1\t0\t0" }, Rows("Sales"));
            Assert.Equal(new[] { "2026-03-01\t4\t1\t1\t0.9", "2026-03-02\t4\t2\t2\t-0.6" }, Rows("Discounts"));
            Assert.Equal(new[] { "4\t4\tFalse" }, Rows("Departs"));
            Assert.Equal(2, Rows("Money").Length);

            // With the extra true argument, modifier 301 joins Day1's sales after its dishes.
            export.ExportSales(dir, Day1, Day1, "4", true, () => false);
            Assert.Equal(new[] { "101", "201", "301" }, Column("Sales", 3));
        }

        [Fact]
        public void SalesExportTakesTheDepartmentOfEachTillAndModifiersWhenAsked()
        {
            // Tills 1 and 2 map to departments "8" and "9", which replace the shared "4" in
            // payments and discounts. With these arguments no Departs file is created.
            export.ExportSales(dir, Day1, Day2, false, "4", new Dictionary<int, string> { { 1, "8" }, { 2, "9" } }, true, false, () => false);
            Assert.Equal(new[] { "8", "9" }, Column("Payments", 1));
            Assert.Equal(new[] { "101", "201", "301", "102" }, Column("Sales", 3));
            Assert.Equal(new[] { "8", "9" }, Column("Discounts", 1));
            Assert.False(File.Exists(Path.Combine(dir, "Departs.DB")));
        }

        [Fact]
        public void PlannedSalesAreExportedOnlyWhenAsked()
        {
            // With the flag after the period set to true, only order 3 is exported, dated Day1,
            // paid with money 12 for a sum of 12.0.
            export.ExportSales(dir, Day1, Day2, true, "4", null, false, true, () => false);
            Assert.Equal(new[] { "2026-03-01\t4\t3\t12\t12.0" }, Rows("Payments"));
            Assert.Equal(new[] { "102" }, Column("Sales", 3));
        }

        [Fact]
        public void SalesExportFailsWithoutClosedSessionsOrPayments()
        {
            // From 2026-04-01 with no end date, no closed session exists, so the export throws
            // before writing.
            var e = Assert.Throws<BrarovoException>(() => export.ExportSales(dir, new DateTime(2026, 4, 1), null, "4", () => false));
            Assert.Equal("There is no closed session in the specified date range.", e.Message);
            e = Assert.Throws<BrarovoException>(() => export.ExportSales(dir, Day2, Day2, true, "4", null, false, false, () => false));
            Assert.Equal("There are no payments of sales that meet the conditions.", e.Message);
        }

        /// <summary>
        /// Exposes the protected Prepare step and the lists it fills. After each call it checks
        /// that sessionDatesMap has the orders' session ids in the same order.
        /// </summary>
        private class PreparedExport : ExportToStoreHouse
        {
            public List<OrderPaymentEvent> Prepared(DateTime? from, DateTime? to, Dictionary<int, string> map)
            {
                Prepare(from, to, false, map);
                Assert.Equal(ordersList.Select(order => order.SessionId), sessionDatesMap.Keys);
                return ordersList;
            }

            public List<ItemSaleEvent> Sales { get { return saleEvents; } }
        }

        [Fact]
        public void PrepareFiltersByDayAndTillAndDropsRemovedItemsWithTheirTwins()
        {
            var prepared = new PreparedExport();
            // A Day1-only period keeps only order 1.
            Assert.Equal(new[] { 1 }, prepared.Prepared(Day1, Day1, null).Select(order => order.OrderNum));

            // Without a period but with a till map holding only till 2, only that till's order 2
            // remains. Its sum is 12 and Steak is its only remaining sale.
            var orders = prepared.Prepared(null, null, new Dictionary<int, string> { { 2, "9" } });
            Assert.Equal(new[] { 2 }, orders.Select(order => order.OrderNum));
            Assert.Equal(12m, orders[0].OrderSum);
            Assert.Equal(new[] { "Steak" }, prepared.Sales.Select(sale => sale.DishInfo.NameLocal));
        }

        [Fact]
        public void CheckBeforeExportAssignsMissingCodesAndRefusesDuplicates()
        {
            var mapping = new MappingSHExport();
            var tea = EntityManager.INSTANCE.GetAllNotDeleted<Mapping>().First(m => m.Entity.NameLocal == "Tea");
            // The Tea mapping is removed so that the check has to report it.
            EntityManager.INSTANCE.Entities.Remove(tea);
            var warnings = Path.Combine(dir, "warnings.txt");
            var defaultWarnings = MappingSHExport.WarningsFileName;
            // The warnings file is redirected into the temp folder, and the default is restored
            // before the assertion runs.
            MappingSHExport.WarningsFileName = warnings;

            // InitExport and EndExport wrap the check so that the warnings collected in file mode
            // are written out.
            mapping.InitExport(ShExportWarningsMode.EnabledInFile);
            mapping.TestBeforeExport(() => false, false, true, MappingConst.R_KEEPER_TRANSFER_TYPE.Name, false, false);
            mapping.EndExport();
            MappingSHExport.WarningsFileName = defaultWarnings;
            Assert.Contains("Tea has no StoreHouse code, its local id 3 is exported", File.ReadAllLines(warnings));

            // With the fifth argument true, the check assigns Tea the code 103.
            mapping.TestBeforeExport(() => false, false, true, MappingConst.R_KEEPER_TRANSFER_TYPE.Name, true, false);
            Assert.Equal(103, mapping.GetMappingIdForMenu(tea.Entity));

            var steak = EntityManager.INSTANCE.GetAllNotDeleted<Mapping>().First(m => m.Entity.NameLocal == "Steak");
            // Giving Steak Soup's code 101 makes the "StoreHouse" check throw, with the shared
            // code and both names in the message. With the last argument true, the same check does
            // not throw.
            steak.ExternalId = 101;
            var e = Assert.Throws<BrarovoException>(() => mapping.TestBeforeExport(() => false, false, true, "StoreHouse", false, false));
            Assert.Equal("StoreHouse code 101 is shared by Soup, Steak", e.Message);
            mapping.TestBeforeExport(() => false, false, true, "StoreHouse", false, true);
        }
    }
}
