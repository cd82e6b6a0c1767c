/*
 * Defines order data: payment events, payment transactions, bonuses, item sales and the cheque
 * lines of a sales report. Transactions, bonuses and item sales name their order by the Guid
 * OrderId rather than by reference. Departments, products, users and payment types are held as
 * entity objects. Most sums are nullable, so a missing value stays distinct from zero.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// SessionId and OperationDay may be null, while CashNumber always has a value, zero when
    /// unset.
    /// </summary>
    public class CafeSessionInfo
    {
        public Guid? SessionId { get; set; }
        public DateTime? OperationDay { get; set; }
        public int CashNumber { get; set; }
    }

    public class OrderPaymentEvent
    {
        public Guid Id { get; set; }
        public Guid OrderId { get; set; }
        public Guid SessionId { get; set; }
        public bool Planned { get; set; }
        public int OrderNum { get; set; }
        /// <summary>
        /// GetValueOrFakeDefault can turn a null sum into zero where a number is needed.
        /// </summary>
        public decimal? OrderSum { get; set; }
        public decimal? DiscountSum { get; set; }
        public decimal? IncreaseSum { get; set; }
        public Department Department { get; set; }
        /// <summary>
        /// Discount and Increase share the DiscountType type.
        /// </summary>
        public DiscountType Discount { get; set; }
        public DiscountType Increase { get; set; }
        public DateTime? OpenTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public CashRegister CashRegister { get; set; }
    }

    public enum TransactionType
    {
        PAYMENT,
        PREPAY,
        PREPAY_CLOSED
    }

    public class OrderPaymentTransaction
    {
        public Guid OrderId { get; set; }
        public TransactionType Type { get; set; }
        public PaymentType PaymentType { get; set; }
        public decimal? Sum { get; set; }
    }

    public class BonusInfo
    {
        public Guid OrderId { get; set; }
        public DiscountType DiscountType { get; set; }
        public decimal Sum { get; set; }
    }

    public class ItemSaleEvent
    {
        public Guid Id { get; set; }
        public Guid OrderId { get; set; }
        public Guid SessionId { get; set; }
        public bool Planned { get; set; }
        public User Waiter { get; set; }
        public Product DishInfo { get; set; }
        public DateTime? OpenTime { get; set; }
        public DateTime? PrintTime { get; set; }
        public DateTime? DeliverTime { get; set; }
        public string Comment { get; set; }
        public RestaurantSection RestaurantSection { get; set; }
        public CookingPlace CookingPlace { get; set; }
        public int OrderNum { get; set; }
        public string TableNum { get; set; }
        public decimal? DishPrice { get; set; }
        public decimal? DishAmount { get; set; }
        /// <summary>
        /// DishAmount and DishPlanAmount are separate nullable amounts, so one may be set without
        /// the other.
        /// </summary>
        public decimal? DishPlanAmount { get; set; }
        public decimal? DishSum { get; set; }
        public decimal? DishDiscountSum { get; set; }
        public decimal? Discount { get; set; }
        public decimal? Increase { get; set; }
        public decimal? NdsSum { get; set; }
        public RemovalType RemovalType { get; set; }
        public PaymentType WriteoffPaymentType { get; set; }
        /// <summary>
        /// Despite its flag-like name, it holds the three-state DishDeletionStatus; its default is
        /// NOT_DELETED, the enum's first member.
        /// </summary>
        public DishDeletionStatus DeletedWithWriteoff { get; set; }
        public int PrechequeGuestNum { get; set; }
    }

    /// <summary>
    /// One line of a sales report: a sold item's cheque with the order event it came from.
    /// </summary>
    public class ChequeRecord
    {
        /// <summary>
        /// SourceEvent and SourceOrderEvent are both of type OrderPaymentEvent and may point to the
        /// same object or to different ones.
        /// </summary>
        public OrderPaymentEvent SourceEvent { get; set; }
        public OrderPaymentEvent SourceOrderEvent { get; set; }
        public DateTime SourceDate { get; set; }
        public int SourceSessionNum { get; set; }
        public string SourceCashRegister { get; set; }
        public string CardUser { get; set; }
        public string CreditUser { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public string GuestCard { get; set; }
        public string AuthUser { get; set; }
        public string WriteoffUser { get; set; }
        public string PayTypes { get; set; }
        public string PaymentTypeGroup { get; set; }
        public int ProblemPriority { get; set; }
        /// <summary>
        /// Unlike the event sums, these are plain decimals, zero when not set.
        /// </summary>
        public decimal SumInt { get; set; }
        public decimal FullSumInt { get; set; }
    }
}
