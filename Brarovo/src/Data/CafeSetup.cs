/*
 * Holds the cafe-wide settings in one shared, replaceable static instance. DayStartTime starts at
 * zero, so BusinessStartDateTime leaves times unchanged until it is set.
 */
using System;

namespace Brarovo.Data
{
    public class CafeSetup
    {
        public static CafeSetup INSTANCE = new CafeSetup();

        public BusinessDateSettings BusinessDateSettings { get; set; } = new BusinessDateSettings();
        public DateTime? PeriodStartDate { get; set; }
        public string CurrencyName { get; set; }
    }

    public class BusinessDateSettings
    {
        public TimeSpan DayStartTime { get; set; }
    }
}
