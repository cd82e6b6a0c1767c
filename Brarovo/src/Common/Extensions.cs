using System;
using Brarovo.Data;

namespace Brarovo.Common.Extensions
{
    public static class Extensions
    {
        public static T GetValueOrFakeDefault<T>(this T? value) where T : struct
        {
            return value ?? default(T);
        }

        /// <summary>
        /// Moves the time back by the business day's start, so that a time before that start
        /// belongs to the business day before.
        /// </summary>
        public static DateTime BusinessStartDateTime(this DateTime time)
        {
            return time - CafeSetup.INSTANCE.BusinessDateSettings.DayStartTime;
        }
    }
}
