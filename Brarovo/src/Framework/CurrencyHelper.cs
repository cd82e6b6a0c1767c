/*
 * Reads the currency name from the shared CafeSetup at each access.
 */
using Brarovo.Data;

namespace Brarovo.Framework.Common.Currency
{
    public static class CurrencyHelper
    {
        public static string GuiCurrencyName
        {
            get { return CafeSetup.INSTANCE.CurrencyName; }
        }
    }
}
