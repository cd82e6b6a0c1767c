/*
 * Turns one sold item event and its cheque record into flat values for a sales report, each
 * reached through the event, the cheque, or the cheque's source and order events. Most lookups
 * return an empty string or 0 when a link in that chain is null, but several cheque and event
 * properties read straight through and so need both objects present. Calendar fields taken from
 * the order open time pass through BusinessStartDateTime, while the hour fields use the raw time.
 * Planned sums are computed from amount, price, surcharge and discount. IgnoreIncreaseByComputing,
 * set by the caller, drops the surcharge from those sums.
 */
using System;

using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.UI.Properties;

namespace Brarovo.UI
{
	public class DishHelper
	{
		/// <summary>
		/// Not checked in the constructor; the properties that guard it return an empty string or 0
		/// when it is null.
		/// </summary>
		private readonly ChequeRecord chequeRecord;
		private readonly ItemSaleEvent itemSaleEvent;
		/// <summary>
		/// False by default and read only by DishPlanSumInt, so Increase and DishSum still report
		/// the stored values.
		/// </summary>
		private bool ignoreIncreaseByComputing;

		public DishHelper(ItemSaleEvent Event, ChequeRecord chequeRecord)
		{
			this.itemSaleEvent = Event;
			this.chequeRecord = chequeRecord;
		}
		public ItemSaleEvent SourceEvent { get { return itemSaleEvent; } }
		public ChequeRecord Cheque { get { return chequeRecord; } }
		/// <summary>
		/// Falls back to a localized unknown text rather than an empty string when no waiter is
		/// attached.
		/// </summary>
		public string WaiterName { get { return (itemSaleEvent.Waiter != null) ? itemSaleEvent.Waiter.NameLocal : Resources.DishHelperUnknown; } }
		public string Department { 
			get 
			{
				if ((chequeRecord == null) || (chequeRecord.SourceEvent == null) || (chequeRecord.SourceEvent.Department == null)) 
					return ""; 
				return chequeRecord.SourceEvent.Department.NameLocal; 
			} 
		}
		public string DishName { get { return (itemSaleEvent.DishInfo != null) ? itemSaleEvent.DishInfo.NameLocal : string.Empty; } }
		public string DishCode { get { return (itemSaleEvent.DishInfo != null) ? itemSaleEvent.DishInfo.Num : string.Empty; } }
		public string OpenTime { 
			get
			{
				// Converted to local time and shown as the current culture's short date and time.
				var time = itemSaleEvent.OpenTime.GetValueOrFakeDefault().ToLocalTime();
				return time.ToString("g");
			}
		}
		public string CardOwner 
		{ 
			get 
			{
				if (chequeRecord == null)
					return "";
				return chequeRecord.CardUser; 
			} 
		}
        public string CreditUser 
        {
            get 
            {
                return chequeRecord == null ? string.Empty : chequeRecord.CreditUser; 
            }
        }
        public string CardNumber 
		{ 
			get 
			{
				return chequeRecord == null ? string.Empty : chequeRecord.CardNumber; 
			} 
		}
		public string UniqOrderId 
		{ 
			get 
			{
				if ((chequeRecord == null) || (chequeRecord.SourceEvent == null))
					return "";
				return chequeRecord.SourceEvent.Id.ToString(); 
			} 
		}
		public decimal DiscountPercent
		{
			get
			{
				if ((chequeRecord == null) || (chequeRecord.SourceOrderEvent == null) || (chequeRecord.SourceOrderEvent.Discount == null))
					return 0;
				return chequeRecord.SourceOrderEvent.Discount.Percent.GetValueOrFakeDefault();
			}
		}
		public decimal IncreasePercent
		{
			get
			{
				return (chequeRecord == null ||chequeRecord.SourceOrderEvent == null || chequeRecord.SourceOrderEvent.Increase == null) ? 0 : chequeRecord.SourceOrderEvent.Increase.Percent.GetValueOrFakeDefault();
			}
		}
		public string OpenDate
		{
			get
			{
				if (chequeRecord == null)
					return "";
                // Uses the cheque's own SourceDate, not the order open time, with a fixed
                // year.month.day pattern that does not depend on culture.
                return chequeRecord.SourceDate.ToString("yyyy.MM.dd");
			}
		}
		public int YearOpen
		{
			get
			{
				// The year is taken after BusinessStartDateTime, as in Mounth and DayOfWeekOpen,
				// so these three always agree with each other.
				return (chequeRecord == null || chequeRecord.SourceOrderEvent == null) ? 0 : chequeRecord.SourceOrderEvent.OpenTime.GetValueOrFakeDefault().BusinessStartDateTime().Year;
			}
		}
		public string DishCategory 
		{ 
			get 
			{
				if ((itemSaleEvent == null) || (itemSaleEvent.DishInfo == null) || (itemSaleEvent.DishInfo.Category == null))
					return "";

				return itemSaleEvent.DishInfo.Category.NameLocal; 
			} 
		}
		public string DishGroup 
		{ 
			get 
			{
				if ((itemSaleEvent == null) || (itemSaleEvent.DishInfo == null) || (itemSaleEvent.DishInfo.Parent == null))
					return "";

				return itemSaleEvent.DishInfo.Parent.NameLocal; 
			} 
		}
		public string DishComment
		{
			get { return itemSaleEvent.Comment ?? string.Empty; }
		}

		public string RestaurantSection
		{
			get 
			{ 
				if ((itemSaleEvent == null) || (itemSaleEvent.RestaurantSection == null))
					return "";
				return itemSaleEvent.RestaurantSection.NameLocal; 
			}
		}

		public string JurName 
		{ 
			get 
			{
				if ((chequeRecord == null) || (chequeRecord.SourceEvent == null) || (chequeRecord.SourceEvent.Department == null) || (chequeRecord.SourceEvent.Department.Parent == null))
					return "";
				// Uses ToString of the department's parent rather than a NameLocal property.
				return chequeRecord.SourceEvent.Department.Parent.ToString();
			} 
		}

		public string CookingPlace
		{
			get
			{
				if ((itemSaleEvent == null) || (itemSaleEvent.CookingPlace == null))
					return "";
				return itemSaleEvent.CookingPlace.NameLocal;
			}
		}
		
		public string RestorauntGroup 
		{
			get
			{
				if ((itemSaleEvent == null) || (itemSaleEvent.RestaurantSection == null) || (itemSaleEvent.RestaurantSection.Group == null))
					return "";
				return itemSaleEvent.RestaurantSection.Group.NameLocal;
			}
		}

		public string CashRegisterName 
		{
			get
			{
				// Requires a cheque record; only its order event and that event's cash register
				// are tested for null.
				if ((chequeRecord.SourceOrderEvent == null) || (chequeRecord.SourceOrderEvent.CashRegister == null))
					return "";
				return chequeRecord.SourceOrderEvent.CashRegister.NameLocal;
			}
		}
		public string CardType
		{
			get { return chequeRecord == null ? string.Empty : chequeRecord.CardType; }
		}

		public string PrintTime
		{
			get
			{
				var result = this.itemSaleEvent.PrintTime.GetValueOrFakeDefault().ToLocalTime();

				return result.ToString("t");
			}
		}

		public string DeliverTime
		{
			get
			{
				DateTime result = itemSaleEvent.DeliverTime.GetValueOrFakeDefault().ToLocalTime();
				return result.ToString("t");
			}
		}

		public int SessionNum
		{
			// Requires a cheque record, since there is no null test here.
			get { return this.chequeRecord.SourceSessionNum; }
		}

		public int HourOpen
		{
			get 
			{
				if ((chequeRecord == null) || (chequeRecord.SourceOrderEvent == null))
					return 0;

				// Takes the hour from the raw open time, without BusinessStartDateTime or
				// conversion to local time, unlike YearOpen and OpenTime.
				return chequeRecord.SourceOrderEvent.OpenTime.GetValueOrFakeDefault().Hour;
			}
		}

		public int HourClose
		{
			get
			{
				if ((chequeRecord == null) || (chequeRecord.SourceOrderEvent == null))
					return 0;
				return chequeRecord.SourceOrderEvent.CloseTime.GetValueOrFakeDefault().Hour;
			}
		}

		public string DayOfWeekOpen
		{
			get
			{
				if ((chequeRecord != null) && (chequeRecord.SourceOrderEvent != null))
				{
					// Every DayOfWeek value has a case, so the empty string is reached only when
					// the cheque or its order event is missing.
					switch (chequeRecord.SourceOrderEvent.OpenTime.GetValueOrFakeDefault().BusinessStartDateTime().DayOfWeek)
					{
						case DayOfWeek.Sunday:
							return Resources.DishHelperSunday;
						case DayOfWeek.Monday:
							return Resources.DishHelperMonday;
						case DayOfWeek.Tuesday:
							return Resources.DishHelperTuesday;
						case DayOfWeek.Wednesday:
							return Resources.DishHelperWednesday;
						case DayOfWeek.Thursday:
							return Resources.DishHelperThursday;
						case DayOfWeek.Friday:
							return Resources.DishHelperFriday;
						case DayOfWeek.Saturday:
							return Resources.DishHelperSaturday;
					}
				}
				return string.Empty;
			}
		}

		public int Mounth
		{
			get 
			{
				return (chequeRecord == null || chequeRecord.SourceOrderEvent == null) ? 
					0 : 
					chequeRecord.SourceOrderEvent.OpenTime.GetValueOrFakeDefault().BusinessStartDateTime().Month;
			}
		}

		public int DishNumber
		{
			// Always 1, so summing this field over helpers counts the items.
			get { return 1; }
		}

		public int OrderNum 
		{ 
			get 
			{ 
				return itemSaleEvent.OrderNum; 
			} 
		}
		
		public string TableNum 
		{ 
			get { return itemSaleEvent.TableNum; } 
		}

		public int TableNumInt
		{
			// A null or non-numeric table number, such as one containing letters, gives 0.
			get { return int.TryParse(itemSaleEvent.TableNum, out var num) ? num : 0; }
		}
		
		public decimal DishPrice 
		{ 
			get { return itemSaleEvent.DishPrice.GetValueOrFakeDefault(); } 
		}

		/// <summary>
		/// Returns the same unrounded value as DishPrice; each plain and Int pair below differs
		/// only where their getters differ.
		/// </summary>
		public decimal DishPriceInt
		{
			get { return itemSaleEvent.DishPrice.GetValueOrFakeDefault(); }
		}

		public decimal DishAmount
		{
			get { return itemSaleEvent.DishAmount.GetValueOrFakeDefault(); }
		}

		public decimal DishAmountInt
		{
			get { return itemSaleEvent.DishAmount.GetValueOrFakeDefault(); }
		}

		public decimal DishPlanAmount 
		{ 
			// Falls back to the actual amount when no planned amount is stored.
			get { return (itemSaleEvent.DishPlanAmount != null) ? itemSaleEvent.DishPlanAmount.GetValueOrFakeDefault() : itemSaleEvent.DishAmount.GetValueOrFakeDefault(); } 
			// Writes into the wrapped sale event rather than a local field, so DishPlanSum and
			// DishPlanSumInt follow the new amount.
			set { itemSaleEvent.DishPlanAmount = value; }
		}

		public decimal DishPlanSum
		{
			// Rounds DishPlanSumInt to cents, with exact halves going down. For 9.441,
			// ceiling(943.6) is 944, giving 9.44. For 28.045, ceiling(2804.0) is 2804, giving
			// 28.04.
			get { return decimal.Round(Math.Ceiling(DishPlanSumInt * 100 - 0.5m) * 0.01m, 2); }
		}

		public decimal DishPlanSumInt
		{
			get
			{
				// A surcharge of 0 when IgnoreIncreaseByComputing is set leaves the factor
				// (100+0)/100 at 1.
				decimal increase = ignoreIncreaseByComputing ? 0.0m : itemSaleEvent.Increase.GetValueOrFakeDefault();

				// Amount times price times the surcharge factor is rounded to two places first,
				// then the discount factor is applied unrounded. For example, 1 × 9.99 × 1.05 =
				// 10.4895 rounds to 10.49, and times 0.90 gives 9.441.
				return decimal.Round(DishPlanAmount * itemSaleEvent.DishPrice.GetValueOrFakeDefault() * ((100 + increase) / 100), 2)
					* ((100 - itemSaleEvent.Discount.GetValueOrFakeDefault()) / 100);
			}
		}

		public decimal DishSum 
		{ 
			// The stored sum of the event, not recomputed, unlike DishPlanSum, which is derived
			// from amount, price, surcharge and discount.
			get { return itemSaleEvent.DishSum.GetValueOrFakeDefault(); } 
		}
		public decimal DishSumInt
		{
			get { return itemSaleEvent.DishSum.GetValueOrFakeDefault(); }
		}

		public decimal SumInt
		{
			get { return chequeRecord == null ? 0 : chequeRecord.SumInt; }
		}

		public decimal FullSumInt
		{
			get { return chequeRecord == null ? 0 : chequeRecord.FullSumInt; }
		}

		public decimal Discount 
		{ 
			get 
			{ 
				return itemSaleEvent.Discount.GetValueOrFakeDefault(); 
			} 
		}

		public decimal Increase 
		{ 
			get 
			{ 
				return itemSaleEvent.Increase.GetValueOrFakeDefault(); 
			} 
		}

		public decimal DishDiscountSum
		{
			// Reports no discount for removed items, while DishDiscountSumInt keeps the stored
			// value regardless of removal.
			get { return (itemSaleEvent.RemovalType != null) ? 0 : itemSaleEvent.DishDiscountSum.GetValueOrFakeDefault(); }
		}

		public decimal DishDiscountSumInt
		{
			get { return itemSaleEvent.DishDiscountSum.GetValueOrFakeDefault(); }
		}

		public string CashRegister 
		{ 
			// The cheque's stored cash register text; CashRegisterName instead reads the order
			// event's register.
			get { return chequeRecord.SourceCashRegister; } 
		}

		public int PrechequeGuestNum
		{
			// Adds one to the stored guest number, so a stored 0 shows as guest 1.
			get { return itemSaleEvent.PrechequeGuestNum + 1; }
		}

		/// <summary>
		/// This and the following cheque pass-throughs have no null test and require a cheque
		/// record.
		/// </summary>
		public string PayTypes
		{
			get {return chequeRecord.PayTypes; }
		}
		public string PaymentTypeGroup
		{
			get { return chequeRecord.PaymentTypeGroup; }
		}
		public string GuestCard
		{
			get { return chequeRecord.GuestCard; }
		}
		public string GuestName
		{
			// Same value as CardOwner, but without its null test on the cheque.
			get { return chequeRecord.CardUser; }
		}
		public string AuthUser
		{
			get { return chequeRecord.AuthUser; }
		}

		public string ProblemName
		{
			get
			{
				// A write-off payment type takes precedence over any deletion status. Otherwise a
				// not-deleted item gives an empty string, and every status other than the two
				// named ones is reported as deleted without write-off.
				if (itemSaleEvent.WriteoffPaymentType != null)
					return Resources.DishHelperWriteOffOnTheHouse;

				if (itemSaleEvent.DeletedWithWriteoff == DishDeletionStatus.NOT_DELETED)
					return string.Empty;
				if (itemSaleEvent.DeletedWithWriteoff == DishDeletionStatus.DELETED_WITH_WRITEOFF)
					return Resources.DishHelperDeletedWithWriteOff;
				return Resources.DishHelperDeletedWithoutWriteOff;
			}
		}
		public int ProblemPriority
		{
			get { return chequeRecord.ProblemPriority; }
		}
		public string WriteoffUser
		{
			get { return chequeRecord.WriteoffUser; }
		}

		public bool IgnoreIncreaseByComputing
		{
			get { return ignoreIncreaseByComputing;}
			set { ignoreIncreaseByComputing = value;}
		}

		/// <summary>
		/// Set by the caller; nothing in this class reads IsFood, IsDrink or IsNonvarying.
		/// </summary>
		public bool IsFood
		{ get; set; }

		public bool IsDrink
		{ get; set; }

		public bool IsNonvarying
		{ get; set; }

		public string NonCashPaymentType
		{
			// Empty exactly when ProblemName falls through to the deletion status, because both
			// test the same write-off payment type.
			get{ return ((itemSaleEvent == null) || (itemSaleEvent.WriteoffPaymentType == null)) ? "" : itemSaleEvent.WriteoffPaymentType.NameLocal;}
		}

		public string RemovalType
		{
			get { return itemSaleEvent != null && itemSaleEvent.RemovalType != null ? itemSaleEvent.RemovalType.NameLocal : string.Empty; }
		}

		public decimal NDSSum
		{
			get { return itemSaleEvent.NdsSum.GetValueOrFakeDefault(); }
		}
	}
}
