/*
 * Checks DishHelper's derived values for one sold dish: sums with surcharge and discount,
 * business-day calendar fields, problem labels, and names read through the order. Each test builds
 * its order with Helper. The constructor resets the static CafeSetup.INSTANCE before every test,
 * and the assembly attribute turns off parallel runs so tests cannot overwrite that shared setup
 * for each other.
 */
using System;
using System.Globalization;
using System.Threading;
using Brarovo.Data;
using Brarovo.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DishHelperTests
    {
        /// <summary>
        /// The invariant UI culture keeps day names and labels in English. The 6:00 day start makes
        /// early-morning times belong to the previous business day.
        /// </summary>
        public DishHelperTests()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            CafeSetup.INSTANCE = new CafeSetup { CurrencyName = "EUR" };
            CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime = TimeSpan.FromHours(6);
        }

        /// <summary>
        /// The same order is passed as both source events, so the department, register and discount
        /// values can come from either link.
        /// </summary>
        private static DishHelper Helper(ItemSaleEvent item, DateTime? openTime = null)
        {
            var order = new OrderPaymentEvent
            {
                OpenTime = openTime,
                Discount = new DiscountType { Percent = 10 },
                CashRegister = new CashRegister { NameLocal = "Till 1" },
                Department = new Department { NameLocal = "Bar", Parent = new Department { NameLocal = "Cafe Ltd" } }
            };
            return new DishHelper(item, new ChequeRecord { SourceEvent = order, SourceOrderEvent = order });
        }

        [Fact]
        public void PlannedSumRoundsSurchargedPriceThenAppliesDiscountAndRoundsHalfDown()
        {
            // 9.99 plus 5% is 10.4895, which rounds to 10.49. Taking 10% off gives 9.441, shown as
            // 9.44.
            var item = new ItemSaleEvent { DishAmount = 1, DishPrice = 9.99m, Increase = 5, Discount = 10 };
            var helper = Helper(item);
            Assert.Equal(9.441m, helper.DishPlanSumInt);
            Assert.Equal(9.44m, helper.DishPlanSum);

            // Without the surcharge, 9.99 less 10% is 8.991. Increase still reports the item's own
            // 5.
            helper.IgnoreIncreaseByComputing = true;
            Assert.Equal(8.991m, helper.DishPlanSumInt);
            Assert.Equal(5m, helper.Increase);

            var half = Helper(new ItemSaleEvent { DishAmount = 1, DishPrice = 28.045m });
            Assert.Equal(28.04m, half.DishPlanSum);

            // The setter writes through to the item. The surcharge is still ignored here, so 2 ×
            // 9.99 less 10% is 17.982, shown as 17.98.
            helper.DishPlanAmount = 2;
            Assert.Equal(2m, item.DishPlanAmount);
            Assert.Equal(17.98m, helper.DishPlanSum);
        }

        [Fact]
        public void CalendarFieldsFollowTheBusinessDayWhileHoursUseTheRawTime()
        {
            // With a 6:00 day start, 2:00 on 1 Jan 2026 falls in the business day of Wednesday 31
            // Dec 2025. HourOpen still reads 2 from the raw time.
            var helper = Helper(new ItemSaleEvent(), new DateTime(2026, 1, 1, 2, 0, 0));
            Assert.Equal(2025, helper.YearOpen);
            Assert.Equal(12, helper.Mounth);
            Assert.Equal("Wednesday", helper.DayOfWeekOpen);
            Assert.Equal(2, helper.HourOpen);
        }

        [Fact]
        public void ProblemNamePrefersTheWriteOffPaymentTypeThenTheDeletionStatus()
        {
            var item = new ItemSaleEvent { WriteoffPaymentType = new PaymentType { NameLocal = "Staff" }, DeletedWithWriteoff = DishDeletionStatus.DELETED_WITH_WRITEOFF };
            var helper = Helper(item);
            Assert.Equal("Written off on the house", helper.ProblemName);
            Assert.Equal("Staff", helper.NonCashPaymentType);

            item.WriteoffPaymentType = null;
            Assert.Equal("Deleted with write-off", helper.ProblemName);
            item.DeletedWithWriteoff = DishDeletionStatus.DELETED_WITHOUT_WRITEOFF;
            Assert.Equal("Deleted without write-off", helper.ProblemName);
            item.DeletedWithWriteoff = DishDeletionStatus.NOT_DELETED;
            Assert.Equal(string.Empty, helper.ProblemName);
        }

        [Fact]
        public void LinksReadThroughTheOrderAndGuardsGiveEmptyOrZero()
        {
            var helper = Helper(new ItemSaleEvent { TableNum = "12a" });
            Assert.Equal("Bar", helper.Department);
            Assert.Equal("Cafe Ltd", helper.JurName);
            Assert.Equal("Till 1", helper.CashRegisterName);
            Assert.Equal(10m, helper.DiscountPercent);
            Assert.Equal(0m, helper.IncreasePercent);
            // "12a" is not a plain number, so TableNumInt gives 0.
            Assert.Equal(0, helper.TableNumInt);
            Assert.Equal("Unknown", helper.WaiterName);

            // A null cheque record leaves no order to read, so the fields fall back to empty text
            // or zero.
            var bare = new DishHelper(new ItemSaleEvent(), null);
            Assert.Equal("", bare.Department);
            Assert.Equal("", bare.JurName);
            Assert.Equal(0, bare.YearOpen);
            Assert.Equal(string.Empty, bare.DayOfWeekOpen);
            Assert.Equal(0m, bare.SumInt);
            Assert.Equal(string.Empty, bare.DishName);
        }

        [Fact]
        public void SumFormatterShowsTwoDecimalsAndTheCurrencyName()
        {
            // The c0 format is expected to print two decimals followed by the currency name set up
            // in the constructor.
            var text = string.Format(new BrarovoSumFormatter(), "{0:c0}", 1234.5m);
            Assert.Equal(string.Format("{0:n2} EUR", 1234.5m), text);
        }
    }
}
