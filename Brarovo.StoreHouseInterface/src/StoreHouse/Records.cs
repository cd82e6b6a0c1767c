/*
 * Wraps a DbiRecord of one StoreHouse table in a typed class whose setters each assign one named
 * column through the record's string indexer. A caller turns a DbiRecord into the wrapper for its
 * table with an explicit cast, calls Initialize, then the setters, then FillExtraParameters for
 * columns that a subclass fills with fixed values. The wrappers keep no state beyond the record
 * they were given. Nothing checks that the record belongs to the table a wrapper is meant for.
 * Several wrappers share column names such as Code, Categ and Price.
 */
using System;
using Brarovo.StoreHouseInterface;
using Brarovo.Transfer.BDE;

namespace Brarovo.Integration.StoreHouse
{
    /// <summary>
    /// A record of one StoreHouse table: each setter writes a field of that table.
    /// </summary>
    public abstract class RKRecord
    {
        /// <summary>
        /// Keeps the record every setter writes to; it is set once here, and the property has no
        /// setter.
        /// </summary>
        protected RKRecord(DbiRecord record)
        {
            Record = record;
        }

        public DbiRecord Record { get; }

        /// <summary>
        /// Write-only: it stores the number in Sifr, the same column that
        /// DefaultDepartmentRecord.SetID writes as a string, so whichever write runs last decides
        /// the value.
        /// </summary>
        public long LocalId
        {
            set { Record["Sifr"] = value; }
        }

        /// <summary>
        /// Passes the record to its Clear; run it before the setters, because calling it afterwards
        /// applies Clear to columns already written.
        /// </summary>
        public void Initialize()
        {
            Record.Clear();
        }

        public void SetLocalId(long id)
        {
            LocalId = id;
        }

        public void SetName(string name)
        {
            Record["Name"] = name;
        }

        /// <summary>
        /// The parent's number goes into Parent as given; nothing here checks that a record with
        /// that number exists.
        /// </summary>
        public void SetParentId(long parentId)
        {
            Record["Parent"] = parentId;
        }

        /// <summary>
        /// Gives the fields of the table that no setter names their values.
        /// </summary>
        public virtual void FillExtraParameters()
        {
        }
    }

    public class DefaultMenuItemRecord : RKRecord
    {
        public DefaultMenuItemRecord(DbiRecord record) : base(record)
        {
        }

        /// <summary>
        /// Each cast builds a new wrapper for the given record, whatever table that record belongs
        /// to; the other record types cast the same way.
        /// </summary>
        public static explicit operator DefaultMenuItemRecord(DbiRecord record)
        {
            return new DefaultMenuItemRecord(record);
        }

        public void SetPrice(decimal price) { Record["Price"] = price; }
        public void SetCode(string code) { Record["Code"] = code; }
        public void SetTreeType(string treeType) { Record["TreeType"] = treeType; }
        public void SetLimitPrice(decimal limitPrice) { Record["LimitPrice"] = limitPrice; }
        public void SetCategoryId(long categoryId) { Record["Categ"] = categoryId; }
        public void SetModifiersGroupId(long groupId) { Record["ModiGroup"] = groupId; }
        public void SetLack(bool lack) { Record["Lack"] = lack; }
        public void SetAltName(string altName) { Record["AltName"] = altName; }
        public void SetCntPrice(decimal cntPrice) { Record["CntPrice"] = cntPrice; }
        public void SetStream(long stream) { Record["Stream"] = stream; }
        public void SetBarcode(string barcode) { Record["Barcode"] = barcode; }

        /// <summary>
        /// Every menu item gets the unit pcs here, since no setter of this class writes Unit.
        /// </summary>
        public override void FillExtraParameters()
        {
            Record["Unit"] = "pcs";
        }
    }

    /// <summary>
    /// Has no FillExtraParameters override, so this class gives a deleted item's record no Unit.
    /// </summary>
    public class DefaultDeletedMenuItemRecord : RKRecord
    {
        public DefaultDeletedMenuItemRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultDeletedMenuItemRecord(DbiRecord record)
        {
            return new DefaultDeletedMenuItemRecord(record);
        }

        public void SetCode(string code) { Record["Code"] = code; }
        public void SetCategoryId(long categoryId) { Record["Categ"] = categoryId; }
    }

    public class DefaultModifierRecord : RKRecord
    {
        public DefaultModifierRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultModifierRecord(DbiRecord record)
        {
            return new DefaultModifierRecord(record);
        }

        public void SetPrice(decimal price) { Record["Price"] = price; }

        /// <summary>
        /// Every modifier record gets the same weight, taken from ExportToStoreHouse rather than
        /// from a setter.
        /// </summary>
        public override void FillExtraParameters()
        {
            Record["Weight"] = ExportToStoreHouse.RkeeperModifierWeight;
        }
    }

    /// <summary>
    /// Adds no setters and no extra parameters, so only the base columns Sifr, Name and Parent can
    /// be written.
    /// </summary>
    public class DefaultDeletedModifierRecord : RKRecord
    {
        public DefaultDeletedModifierRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultDeletedModifierRecord(DbiRecord record)
        {
            return new DefaultDeletedModifierRecord(record);
        }
    }

    public class DefaultDepartmentRecord : RKRecord
    {
        public DefaultDepartmentRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultDepartmentRecord(DbiRecord record)
        {
            return new DefaultDepartmentRecord(record);
        }

        /// <summary>
        /// Writes Sifr as a string, where SetLocalId writes it as a long.
        /// </summary>
        public void SetID(string id) { Record["Sifr"] = id; }
        public void SetDeleted(bool deleted) { Record["Deleted"] = deleted; }
    }

    public class RecordStream : RKRecord
    {
        public RecordStream(DbiRecord record) : base(record)
        {
        }

        public static explicit operator RecordStream(DbiRecord record)
        {
            return new RecordStream(record);
        }

        public void SetOrd(int ord) { Record["Ord"] = ord; }
    }

    public class DefaultMoneyRecord : RKRecord
    {
        public DefaultMoneyRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultMoneyRecord(DbiRecord record)
        {
            return new DefaultMoneyRecord(record);
        }

        /// <summary>
        /// Write-only, like LocalId; it stores a short into Tip.
        /// </summary>
        public short Tip
        {
            set { Record["Tip"] = value; }
        }

        public void SetExchangeRate(decimal rate) { Record["Rate"] = rate; }
        public void SetDiscount(decimal discount) { Record["Discount"] = discount; }
        public void SetFlags(short flags) { Record["Flags"] = flags; }
        public void SetRefer(int refer) { Record["Refer"] = refer; }
        public void SetTree(int tree) { Record["Tree"] = tree; }
        public void SetAccess(int access) { Record["Access"] = access; }
    }

    public class DefaultReasonRecord : RKRecord
    {
        public DefaultReasonRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultReasonRecord(DbiRecord record)
        {
            return new DefaultReasonRecord(record);
        }

        public void SetUsed(bool used) { Record["Used"] = used; }
    }

    public class DefaultCategoryRecord : RKRecord
    {
        public DefaultCategoryRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultCategoryRecord(DbiRecord record)
        {
            return new DefaultCategoryRecord(record);
        }
    }

    public class DefaultPersonalRecord : RKRecord
    {
        public DefaultPersonalRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultPersonalRecord(DbiRecord record)
        {
            return new DefaultPersonalRecord(record);
        }
    }

    public class DefaultDiscountTypeRecord : RKRecord
    {
        public DefaultDiscountTypeRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultDiscountTypeRecord(DbiRecord record)
        {
            return new DefaultDiscountTypeRecord(record);
        }

        public void SetPercent(decimal percent) { Record["Percent"] = percent; }
    }

    /// <summary>
    /// A record of a sales table: the operation day, the department and the order number come
    /// first in each of them.
    /// </summary>
    public class DefaultSaleRecord : RKRecord
    {
        public DefaultSaleRecord(DbiRecord record) : base(record)
        {
        }

        public static explicit operator DefaultSaleRecord(DbiRecord record)
        {
            return new DefaultSaleRecord(record);
        }

        /// <summary>
        /// The time part is dropped: an operation day given at 14:30 is written as 00:00 of that
        /// day.
        /// </summary>
        public void SetOrder(DateTime operationDay, string department, int orderNum)
        {
            Record["Date"] = operationDay.Date;
            Record["Depart"] = department;
            Record["OrderNum"] = orderNum;
        }

        /// <summary>
        /// Writes any column by name, for columns without their own setter; the name is passed to
        /// the record unchecked.
        /// </summary>
        public void SetField(string field, object value)
        {
            Record[field] = value;
        }
    }
}
