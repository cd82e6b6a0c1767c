/*
 * Models a menu that comes from outside, with its own integer codes. Items point at groups,
 * categories and cooking places by number rather than by object, and groups point at parents the
 * same way. Every list starts empty, so a list is null only if a caller sets it so.
 */
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// A menu handed in from outside, with its own integer codes, to be written as it is.
    /// </summary>
    public class ExternalMenu
    {
        /// <summary>
        /// Unlike the integer ids, the department id is a string.
        /// </summary>
        public string DepartmentId { get; set; }
        public List<ExternalMenuItem> MenuItems { get; set; } = new List<ExternalMenuItem>();
        public List<ExternalMenuGroup> MenuGroups { get; set; } = new List<ExternalMenuGroup>();
        public List<ExternalPaymentType> PaymentTypes { get; set; } = new List<ExternalPaymentType>();
        public List<ExternalRemovalType> RemovalTypes { get; set; } = new List<ExternalRemovalType>();
        public List<ExternalProductCategory> ProductCategories { get; set; } = new List<ExternalProductCategory>();
        public List<ExternalCookingPlace> CookingPlaces { get; set; } = new List<ExternalCookingPlace>();
    }

    public class ExternalMenuItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public string FastCode { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// These ids are plain numbers; null leaves the link unset, and nothing here checks that a
        /// matching entry exists.
        /// </summary>
        public int? GroupId { get; set; }
        public int? CategoryId { get; set; }
        public int? CookingPlaceTypeId { get; set; }
        /// <summary>
        /// Nullable, so each flag has a third, unset state besides true and false.
        /// </summary>
        public bool? IncludedInMenu { get; set; }
        public bool? Deleted { get; set; }
        public string DefaultBarcode { get; set; }
        public List<ExternalModifier> Modifiers { get; set; } = new List<ExternalModifier>();
    }

    public class ExternalModifier
    {
        public int ModifierId { get; set; }
        /// <summary>
        /// Either bound may be null, so a modifier can give one, both or neither.
        /// </summary>
        public int? MinAmount { get; set; }
        public int? MaxAmount { get; set; }
    }

    public class ExternalMenuGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public string FastCode { get; set; }
        /// <summary>
        /// Refers to the parent group by number, like the items' GroupId.
        /// </summary>
        public int? ParentId { get; set; }
    }

    public class ExternalPaymentType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int PaymentTypeGroup { get; set; }
    }

    public class ExternalRemovalType
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsWriteOff { get; set; }
    }

    public class ExternalProductCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ExternalCookingPlace
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
