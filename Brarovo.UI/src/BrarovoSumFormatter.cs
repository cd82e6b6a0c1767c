/*
 * Formats any value with two decimals and group separators, followed by the display currency name,
 * ignoring the requested format.
 */
using Brarovo.Framework.Common.Currency;

namespace Brarovo.UI
{
	internal class BrarovoSumFormatter : System.IFormatProvider, System.ICustomFormatter
	{
		public object GetFormat(System.Type formatType)
		{
			return this;
		}
		public string Format(string format, object arg, System.IFormatProvider formatProvider)
		{
			return string.Format("{0:n2} {1}", arg, CurrencyHelper.GuiCurrencyName);
		}
	}
}
