using System.Collections.Generic;
using System.IO;
using Brarovo.Data;

namespace Brarovo.Integration.StoreHouse
{
    public interface IExportManager
    {
        /// <summary>
        /// The dictionary tables and the files of each.
        /// </summary>
        Dictionary<string, List<string>> DictionaryFileNames { get; }

        /// <summary>
        /// The files of the sales tables, a new list on each call.
        /// </summary>
        List<string> SalesFileNames { get; }

        int GetOrderNum(OrderPaymentEvent ev);

        int GetOrderNum(ItemSaleEvent saleEvent);

        /// <summary>
        /// The template of a table file.
        /// </summary>
        Stream GetFile(string fileName);

        /// <summary>
        /// Whether a table file already in the folder is kept rather than replaced by its template.
        /// </summary>
        bool NeedUpdateTable(string tableName);
    }

    public class DefaultExportManager : IExportManager
    {
        public Dictionary<string, List<string>> DictionaryFileNames
        {
            get
            {
                var files = RKResourcesHelper.GetResourcesList(RKResourcesHelper.GetExtendedMenuList(true));
                foreach (var table in new[] { "Common", RecordCreatorsProvider.PersonalRecordCreator.TableName, RecordCreatorsProvider.DiscountTypeRecordCreator.TableName })
                {
                    files[table] = RKResourcesHelper.GetTableFiles(table);
                }
                return files;
            }
        }

        public List<string> SalesFileNames
        {
            get
            {
                return new List<string>
                {
                    RecordCreatorsProvider.PaymentRecordCreator.TableName + ".DB",
                    RecordCreatorsProvider.SaleRecordCreator.TableName + ".DB",
                    RecordCreatorsProvider.DiscountRecordCreator.TableName + ".DB"
                };
            }
        }

        public int GetOrderNum(OrderPaymentEvent ev)
        {
            return ev.OrderNum;
        }

        public int GetOrderNum(ItemSaleEvent saleEvent)
        {
            return saleEvent.OrderNum;
        }

        public Stream GetFile(string fileName)
        {
            var stream = typeof(DefaultExportManager).Assembly.GetManifestResourceStream(fileName);
            if (stream == null)
            {
                throw new FileNotFoundException("No table template " + fileName, fileName);
            }
            return stream;
        }

        public bool NeedUpdateTable(string tableName)
        {
            return false;
        }
    }
}
