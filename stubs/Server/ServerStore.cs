/*
 * Stand-in for the back-office server's data: one JSON file (object references kept with
 * $id/$ref) holding the restaurant's setup, its entities and its events. Loading it also fills
 * EntityManager.INSTANCE and CafeSetup.INSTANCE.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Newtonsoft.Json;

namespace Brarovo.Framework.Common
{
    public class ExportedToStoreHouseEvent
    {
        public string Path { get; set; }
        public DateTime Time { get; set; }
    }

    public class ServerStore
    {
        public static ServerStore Current { get; private set; } = new ServerStore();

        public CafeSetup CafeSetup { get; set; } = new CafeSetup();
        public List<CashRegister> CashRegisters { get; set; } = new List<CashRegister>();
        public List<PointOfSale> PointsOfSale { get; set; } = new List<PointOfSale>();
        public List<Group> Groups { get; set; } = new List<Group>();
        public List<Department> Departments { get; set; } = new List<Department>();
        public List<User> Users { get; set; } = new List<User>();
        public List<CookingPlace> CookingPlaces { get; set; } = new List<CookingPlace>();
        public List<ProductCategory> ProductCategories { get; set; } = new List<ProductCategory>();
        public List<ProductGroup> ProductGroups { get; set; } = new List<ProductGroup>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<PaymentType> PaymentTypes { get; set; } = new List<PaymentType>();
        public List<RemovalType> RemovalTypes { get; set; } = new List<RemovalType>();
        public List<DiscountType> DiscountTypes { get; set; } = new List<DiscountType>();
        public List<Mapping> Mappings { get; set; } = new List<Mapping>();
        public List<CafeSessionInfo> Sessions { get; set; } = new List<CafeSessionInfo>();
        public List<OrderPaymentEvent> Orders { get; set; } = new List<OrderPaymentEvent>();
        public List<OrderPaymentTransaction> Transactions { get; set; } = new List<OrderPaymentTransaction>();
        public List<ItemSaleEvent> ItemSales { get; set; } = new List<ItemSaleEvent>();
        public List<ExportedToStoreHouseEvent> Exports { get; set; } = new List<ExportedToStoreHouseEvent>();

        public static ServerStore Load(string path)
        {
            var store = JsonConvert.DeserializeObject<ServerStore>(File.ReadAllText(path),
                new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects });
            EntityManager.INSTANCE = new EntityManager();
            foreach (var property in typeof(ServerStore).GetProperties())
            {
                if (property.GetValue(store) is IEnumerable<PersistedEntity> entities)
                {
                    EntityManager.INSTANCE.Entities.AddRange(entities);
                }
            }
            CafeSetup.INSTANCE = store.CafeSetup;
            Current = store;
            return store;
        }

        internal IEnumerable<OrderPaymentEvent> OrdersOf(ICollection<Guid> sessionIds, bool planned)
        {
            return Orders.Where(order => sessionIds.Contains(order.SessionId) && order.Planned == planned);
        }
    }
}
