/*
 * Appends the sales tables for a set of orders: payments, sold dishes, and discounts with
 * surcharges. SalesWriter holds what the writers share: the orders indexed by id, the date of each
 * session, the till-to-department map, and a Write helper that opens a table, fills one reused
 * record per item and stops on cancellation. Each subclass turns its own input into items for
 * Write, and every record begins with the session date, the department and the order number.
 * WritePayments returns the highest discount type code, which WriteDishes takes as
 * deliveryMaxDiscountType, so the payments have to be written first for that value to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Integration.StoreHouse;
using Brarovo.Transfer.BDE;

namespace Brarovo.StoreHouseInterface
{
    /// <summary>
    /// Writes records of a sales table, each with the operation day, the department and the order number.
    /// </summary>
    public abstract class SalesWriter
    {
        protected readonly ExportToStoreHouse exportToStoreHouse;
        /// <summary>
        /// Session id to operation date; a session missing here throws KeyNotFoundException when a
        /// record is filled.
        /// </summary>
        protected readonly Dictionary<Guid, DateTime> sessionDatesMap;
        protected readonly List<OrderPaymentEvent> ordersList;
        protected readonly Dictionary<Guid, OrderPaymentEvent> orders;
        protected readonly Func<bool> isCancellationNeeded;
        private readonly string storeHouseExportDepartment;
        private readonly Dictionary<int, string> cashRegisterToDepartMap;

        protected SalesWriter(ExportToStoreHouse exportToStoreHouse, string storeHouseExportDepartment, Dictionary<int, string> cashRegisterToDepartMap,
            Dictionary<Guid, DateTime> sessionDatesMap, List<OrderPaymentEvent> ordersList, Func<bool> isCancellationNeeded)
        {
            this.exportToStoreHouse = exportToStoreHouse;
            this.storeHouseExportDepartment = storeHouseExportDepartment;
            this.cashRegisterToDepartMap = cashRegisterToDepartMap;
            this.sessionDatesMap = sessionDatesMap;
            this.ordersList = ordersList;
            this.isCancellationNeeded = isCancellationNeeded;
            // ToDictionary throws when two orders share an OrderId.
            orders = ordersList.ToDictionary(order => order.OrderId);
        }

        /// <summary>
        /// The department of the order's till in the map, else the one department.
        /// </summary>
        protected string GetDepartment(OrderPaymentEvent order)
        {
            string department;
            // With the map {3: "Bar"}, an order from till 3 goes to Bar, while one from till 5,
            // one without a till, or no order at all goes to storeHouseExportDepartment.
            return order != null && order.CashRegister != null && cashRegisterToDepartMap != null &&
                   cashRegisterToDepartMap.TryGetValue(order.CashRegister.Number, out department)
                ? department
                : storeHouseExportDepartment;
        }

        protected long Code(PersistedEntity entity)
        {
            // Unlike DictionaryWriter's Code, this keeps the long value.
            return entity == null ? 0 : exportToStoreHouse.GetMappingIdOrLoacalId(entity);
        }

        protected void SetOrder(DefaultSaleRecord record, OrderPaymentEvent order)
        {
            // The order's SessionId must be in sessionDatesMap.
            record.SetOrder(sessionDatesMap[order.SessionId], GetDepartment(order), exportToStoreHouse.GetOrderNum(order));
        }

        /// <summary>
        /// Appends a record for each item, filled by fill, until cancellation is asked.
        /// </summary>
        protected void Write<T>(DbiDatabase database, RecordCreator creator, IEnumerable<T> items, Action<DefaultSaleRecord, T> fill)
        {
            using (DbiCursor cursor = database.OpenTable(creator.TableName, Dbi.OpenMode.ReadWrite, Dbi.ShareMode.FullAccess, Dbi.XLTMode.XLTkeepOwnerCritSect))
            {
                var record = (DefaultSaleRecord)cursor.CreateRecord();
                foreach (var item in items)
                {
                    // Checked before each record, so a cancelled run leaves the records already
                    // appended.
                    if (isCancellationNeeded())
                    {
                        return;
                    }
                    // Clears the previous item's values from the shared record.
                    record.Initialize();
                    fill(record, item);
                    try
                    {
                        cursor.AppendRecord(record.Record);
                    }
                    catch (Exception e)
                    {
                        exportToStoreHouse.ThrowExportFailed(item, e);
                    }
                }
            }
        }
    }

    public class PaymentWriter : SalesWriter
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(PaymentWriter));

        /// <summary>
        /// Order id to its payment transactions; an order absent from it writes no payment record.
        /// </summary>
        private readonly Dictionary<Guid, ICollection<OrderPaymentTransaction>> transactionsMap;
        private readonly List<ItemSaleEvent> saleEvents;

        public PaymentWriter(ExportToStoreHouse exportToStoreHouse, string storeHouseExportDepartment, Dictionary<int, string> cashRegisterToDepartMap,
            Dictionary<Guid, ICollection<OrderPaymentTransaction>> transactionsMap, List<OrderPaymentEvent> ordersList, List<ItemSaleEvent> saleEvents,
            Dictionary<Guid, DateTime> sessionDatesMap, Func<bool> isCancellationNeeded)
            : base(exportToStoreHouse, storeHouseExportDepartment, cashRegisterToDepartMap, sessionDatesMap, ordersList, isCancellationNeeded)
        {
            this.transactionsMap = transactionsMap;
            this.saleEvents = saleEvents;
        }

        /// <summary>
        /// Writes a record per payment of the orders; gives the highest discount type code, the one
        /// a discounted dish of an order without a discount type is written with.
        /// </summary>
        public int WritePayments(DbiDatabase database)
        {
            // Only orders in ordersList are followed, in list order.
            var transactions = ordersList.Where(order => transactionsMap.ContainsKey(order.OrderId)).SelectMany(order => transactionsMap[order.OrderId]);
            Write(database, RecordCreatorsProvider.PaymentRecordCreator, transactions, (record, transaction) =>
            {
                SetOrder(record, orders[transaction.OrderId]);
                record.SetField("Money", Code(transaction.PaymentType));
                record.SetField("Sum", transaction.Sum.GetValueOrFakeDefault());
            });
            // Discount types coded 3 and 9 give 9, and none give 0; the long code is cast to int.
            return (int)exportToStoreHouse.GetExportibleDiscounts().Select(Code).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Writes a record per sold dish, and per sold modifier when modifiers are treated as dishes.
        /// </summary>
        public void WriteDishes(DbiDatabase database, bool treatModifierAsDish, ShExportWarningsMode mode, int deliveryMaxDiscountType)
        {
            // A sale without DishInfo is kept; a modifier sale is kept only with
            // treatModifierAsDish.
            var dishes = saleEvents.Where(sale => treatModifierAsDish || sale.DishInfo == null || !sale.DishInfo.IsModifier);
            Write(database, RecordCreatorsProvider.SaleRecordCreator, dishes, (record, sale) =>
            {
                OrderPaymentEvent order;
                // order stays null when the sale's order is not in ordersList, and GetDepartment
                // then gives the default department.
                orders.TryGetValue(sale.OrderId, out order);
                // Only logged, not added to the MappingSHExport warnings, and skipped when mode is
                // Disabled.
                if (mode != ShExportWarningsMode.Disabled && exportToStoreHouse.GetMappingIdForSale(sale.DishInfo) <= 0)
                {
                    Log.WarnFormat("{0} has no StoreHouse code", sale.DishInfo);
                }
                // The session date and order number come from the sale itself, not from its order.
                record.SetOrder(sessionDatesMap[sale.SessionId], GetDepartment(order), exportToStoreHouse.GetOrderNum(sale));
                record.SetField("Dish", Code(sale.DishInfo));
                record.SetField("Quantity", sale.DishAmount.GetValueOrFakeDefault());
                record.SetField("Price", sale.DishPrice.GetValueOrFakeDefault());
                record.SetField("Sum", sale.DishSum.GetValueOrFakeDefault());
                record.SetField("Waiter", exportToStoreHouse.GetUserSifr(sale.Waiter));
                // A reason is written when a removal type is set or the dish is marked deleted;
                // otherwise 0.
                record.SetField("Reason", sale.RemovalType != null || sale.DeletedWithWriteoff != DishDeletionStatus.NOT_DELETED
                    ? exportToStoreHouse.GetReasonsSifr(sale.RemovalType)
                    : 0);
                // An undiscounted sale gets 0. A discounted one takes its order's discount type,
                // or deliveryMaxDiscountType (for example 9 from WritePayments) when the order is
                // missing or has no discount type.
                record.SetField("DiscType", sale.Discount.GetValueOrFakeDefault() == 0 ? 0
                    : order != null && order.Discount != null ? Code(order.Discount) : deliveryMaxDiscountType);
            });
        }
    }

    public class DiscountWriter : SalesWriter
    {
        private readonly List<BonusInfo> bonuses;

        public DiscountWriter(ExportToStoreHouse exportToStoreHouse, Dictionary<Guid, DateTime> sessionDatesMap, List<OrderPaymentEvent> ordersList,
            List<BonusInfo> bonuses, Func<bool> isCancellationNeeded)
            : base(exportToStoreHouse, exportToStoreHouse.SalesDepartment, exportToStoreHouse.SalesDepartmentMap, sessionDatesMap, ordersList, isCancellationNeeded)
        {
            this.bonuses = bonuses;
        }

        /// <summary>
        /// Writes a record per order discount, and per surcharge as a negative sum.
        /// </summary>
        public void WriteDiscounts(DbiDatabase database)
        {
            // Discount records come first, then surcharges, so an order with both gives two
            // records. Zero sums are left out, and a surcharge of 50 is written as -50.
            var discounts = ordersList.Where(order => order.Discount != null && order.DiscountSum.GetValueOrFakeDefault() != 0)
                .Select(order => new BonusInfo { OrderId = order.OrderId, DiscountType = order.Discount, Sum = order.DiscountSum.Value })
                .Concat(ordersList.Where(order => order.Increase != null && order.IncreaseSum.GetValueOrFakeDefault() != 0)
                    .Select(order => new BonusInfo { OrderId = order.OrderId, DiscountType = order.Increase, Sum = -order.IncreaseSum.Value }));
            WriteBonuses(database, discounts);
        }

        public void WriteBonuses(DbiDatabase database)
        {
            // Bonuses of orders outside ordersList are dropped, which keeps the orders lookup in
            // the fill from failing.
            WriteBonuses(database, bonuses.Where(bonus => orders.ContainsKey(bonus.OrderId)));
        }

        private void WriteBonuses(DbiDatabase database, IEnumerable<BonusInfo> items)
        {
            Write(database, RecordCreatorsProvider.DiscountRecordCreator, items, (record, bonus) =>
            {
                SetOrder(record, orders[bonus.OrderId]);
                record.SetField("DiscType", Code(bonus.DiscountType));
                record.SetField("Sum", bonus.Sum);
            });
        }
    }
}
