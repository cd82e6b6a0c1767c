/*
 * Defines the persisted entities, each with PersistedEntity's Guid, local number, local name and
 * deleted flag. They refer to one another by object references, and products and groups form trees
 * through Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Data
{
    public abstract class PersistedEntity
    {
        public Guid Id { get; set; }
        public long LocalId { get; set; }
        public string NameLocal { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// Returns the local name, which is null for an entity whose name was never set.
        /// </summary>
        public override string ToString()
        {
            return NameLocal;
        }
    }

    public class User : PersistedEntity
    {
        public DateTime? EmploymentDate { get; set; }
        public DateTime? DismissalDate { get; set; }
    }

    public class Department : PersistedEntity
    {
        public Department Parent { get; set; }
    }

    public class CashRegister : PersistedEntity
    {
        public int Number { get; set; }
    }

    public class PointOfSale : PersistedEntity
    {
        public CashRegister CashRegister { get; set; }
    }

    public class Group : PersistedEntity
    {
        public CashRegister CashRegister { get; set; }
        public List<PointOfSale> PointsOfSale { get; set; }

        /// <summary>
        /// Filtered anew at each enumeration; a null PointsOfSale makes Where throw as soon as the
        /// property is read.
        /// </summary>
        public IEnumerable<PointOfSale> NotDeletedPointsOfSales
        {
            get { return PointsOfSale.Where(pointOfSale => !pointOfSale.Deleted); }
        }
    }

    public class RestaurantSection : PersistedEntity
    {
        public Group Group { get; set; }
    }

    public class CookingPlace : PersistedEntity
    {
    }

    public class Conception : PersistedEntity
    {
    }

    public class ProductCategory : PersistedEntity
    {
    }

    public class ProductGroup : PersistedEntity
    {
        public ProductGroup Parent { get; set; }
        public bool IsModifier { get; set; }
    }

    public class Product : PersistedEntity
    {
        public string Num { get; set; }
        public ProductCategory Category { get; set; }
        public ProductGroup Parent { get; set; }
        public decimal? Price { get; set; }
        public CookingPlace CookingPlace { get; set; }
        public Conception Conception { get; set; }
        public ProductGroup ModifierGroup { get; set; }
        public int? MinModifiers { get; set; }
        public int? MaxModifiers { get; set; }

        /// <summary>
        /// Only the direct parent is checked: a product without a parent, or whose own group isn't
        /// a modifier group, is not a modifier even if a group further up is.
        /// </summary>
        public bool IsModifier
        {
            get { return Parent != null && Parent.IsModifier; }
        }
    }

    public class PaymentType : PersistedEntity
    {
        public int PaymentTypeGroup { get; set; }
    }

    public class RemovalType : PersistedEntity
    {
        public string Account { get; set; }
        public bool IsWriteOff { get; set; }
    }

    public class DiscountType : PersistedEntity
    {
        public decimal? Percent { get; set; }
    }

    /// <summary>
    /// The code an entity has in another program, by the transfer type that names that program.
    /// </summary>
    public class Mapping : PersistedEntity
    {
        public PersistedEntity Entity { get; set; }
        public string TransferType { get; set; }
        /// <summary>
        /// The code in the other program is a long, while the entity keeps its own Guid and
        /// LocalId.
        /// </summary>
        public long ExternalId { get; set; }
    }

    /// <summary>
    /// Tells apart a dish kept, one removed with a write-off and one removed without.
    /// </summary>
    public enum DishDeletionStatus
    {
        NOT_DELETED,
        DELETED_WITH_WRITEOFF,
        DELETED_WITHOUT_WRITEOFF
    }
}
