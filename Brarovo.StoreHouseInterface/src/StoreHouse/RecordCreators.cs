/*
 * Gives each StoreHouse table its name for opening through a DbiCursor. The writers use the shared
 * instances in RecordCreatorsProvider, and DefaultExportManager appends ".DB" to the sales table
 * names to get their file names.
 */
namespace Brarovo.Integration.StoreHouse
{
    /// <summary>
    /// Names the table whose records a writer creates.
    /// </summary>
    public class RecordCreator
    {
        public RecordCreator(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; }
    }

    public class DefaultMoneyRecordCreator : RecordCreator
    {
        /// <summary>
        /// Names the Money table, which RecordCreatorsProvider has no entry for.
        /// </summary>
        public DefaultMoneyRecordCreator() : base("Money")
        {
        }
    }

    public static class RecordCreatorsProvider
    {
        public static readonly RecordCreator MenuItemRecordCreator = new RecordCreator("Menu");
        public static readonly RecordCreator DeletedMenuItemRecordCreator = new RecordCreator("Menu_");
        public static readonly RecordCreator ModifierRecordCreator = new RecordCreator("Modify");
        public static readonly RecordCreator DeletedModifierRecordCreator = new RecordCreator("Modify_");
        public static readonly RecordCreator DepartmentRecordCreator = new RecordCreator("Departs");
        public static readonly RecordCreator ReasonRecordCreator = new RecordCreator("Reasons");
        public static readonly RecordCreator CategoryRecordCreator = new RecordCreator("Categ");
        /// <summary>
        /// WritePersonals empties this table before writing, while WriteBonusesOrDiscountsData and
        /// the sales writers append to their tables.
        /// </summary>
        public static readonly RecordCreator PersonalRecordCreator = new RecordCreator("Personal");
        public static readonly RecordCreator DiscountTypeRecordCreator = new RecordCreator("DiscType");
        /// <summary>
        /// The three sales tables, listed by DefaultExportManager's SalesFileNames in this order.
        /// </summary>
        public static readonly RecordCreator PaymentRecordCreator = new RecordCreator("Payments");
        public static readonly RecordCreator SaleRecordCreator = new RecordCreator("Sales");
        public static readonly RecordCreator DiscountRecordCreator = new RecordCreator("Discounts");
    }
}
