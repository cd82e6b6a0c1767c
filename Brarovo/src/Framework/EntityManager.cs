/*
 * Keeps every entity in one shared list; GetAllNotDeleted filters it lazily by type and deleted
 * flag, at each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.Framework.Data
{
    public class EntityManager
    {
        public static EntityManager INSTANCE = new EntityManager();

        public List<PersistedEntity> Entities { get; } = new List<PersistedEntity>();

        public IEnumerable<T> GetAllNotDeleted<T>() where T : PersistedEntity
        {
            return Entities.OfType<T>().Where(entity => !entity.Deleted);
        }
    }
}
