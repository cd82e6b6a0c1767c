/*
 * Stand-in for the back-office server's service clients: each call returns a ServiceCall whose
 * CallSync() runs the query on the loaded ServerStore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.Framework.Common
{
    public static class ServiceClientFactory
    {
        public static readonly SessionsService SessionsService = new SessionsService();
        public static readonly EventsService EventsService = new EventsService();
    }

    public class ServiceCall<T>
    {
        private readonly Func<T> query;

        public ServiceCall(Func<T> query)
        {
            this.query = query;
        }

        public T CallSync()
        {
            return query();
        }
    }

    public class SessionsService
    {
        /// <summary>
        /// The closed sessions whose operation day lies in the range, days compared by date.
        /// </summary>
        public ServiceCall<List<CafeSessionInfo>> GetSessionsByOperDay(DateTime from, DateTime to)
        {
            return new ServiceCall<List<CafeSessionInfo>>(() => ServerStore.Current.Sessions
                .Where(session => session.OperationDay.HasValue && session.OperationDay.Value.Date >= from.Date && session.OperationDay.Value.Date <= to.Date)
                .ToList());
        }
    }

    public class EventsService
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(EventsService));

        /// <summary>
        /// Records that the data was exported to StoreHouse into the folder.
        /// </summary>
        public ServiceCall<ExportedToStoreHouseEvent> CreateExportedToStoreHouseEvent(string path)
        {
            return new ServiceCall<ExportedToStoreHouseEvent>(() =>
            {
                var exported = new ExportedToStoreHouseEvent { Path = path, Time = DateTime.Now };
                ServerStore.Current.Exports.Add(exported);
                Log.InfoFormat("Exported to StoreHouse into {0} at {1}", path, exported.Time);
                return exported;
            });
        }

        public ServiceCall<List<OrderPaymentEvent>> GetOrderPaymentEvents(List<Guid> sessionIds, bool planned)
        {
            return new ServiceCall<List<OrderPaymentEvent>>(() => ServerStore.Current.OrdersOf(sessionIds, planned).ToList());
        }

        /// <summary>
        /// The transactions of the sessions' orders, by order id.
        /// </summary>
        public ServiceCall<Dictionary<Guid, List<OrderPaymentTransaction>>> GetOrderPaymentTransactions(List<Guid> sessionIds, bool planned)
        {
            return new ServiceCall<Dictionary<Guid, List<OrderPaymentTransaction>>>(() => ServerStore.Current.OrdersOf(sessionIds, planned)
                .ToDictionary(order => order.OrderId,
                    order => ServerStore.Current.Transactions.Where(transaction => transaction.OrderId == order.OrderId).ToList()));
        }

        public ServiceCall<List<ItemSaleEvent>> GetItemSaleEventsBySessions(List<Guid> sessionIds, bool planned)
        {
            return new ServiceCall<List<ItemSaleEvent>>(() => ServerStore.Current.ItemSales
                .Where(item => sessionIds.Contains(item.SessionId) && item.Planned == planned).ToList());
        }
    }
}
