using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Integration.StoreHouse
{
    public static class MappingSH
    {
        /// <summary>
        /// The products of the conception (all when it is null): those not deleted, and the deleted
        /// ones that have a code, so that StoreHouse learns of their deletion.
        /// </summary>
        public static IEnumerable<Product> GetExportibleProducts(IEnumerable<Mapping> mappings, Conception conception)
        {
            var mapped = new HashSet<PersistedEntity>(mappings.Select(mapping => mapping.Entity));
            return EntityManager.INSTANCE.Entities.OfType<Product>()
                .Where(product => (!product.Deleted || mapped.Contains(product)) &&
                                  (conception == null || product.Conception == conception));
        }
    }
}
