/*
 * Lenient converters for database and form values, plus recursive helpers that set read-only or
 * enabled state on every matching control below a collection.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class DBConvert
    {
        public static decimal ToDecimal(object value)
        {
            decimal tmpValue;
            // Null or unparseable input yields 0; NumberStyles.Number accepts signs and thousands
            // separators, so "1,234.5" gives 1234.5.
            return decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out tmpValue) ? tmpValue : 0;
        }

        public static short ToShort(object value)
        {
            // The decimal cast truncates toward zero ("12.9" gives 12) and throws
            // OverflowException outside the short range; ToInt does the same for int.
            return (short)ToDecimal(value);
        }

        public static int ToInt(object value)
        {
            return (int)ToDecimal(value);
        }

        public static DateTime? ToDate(object value)
        {
            DateTime tmpValue;
            // Parses with the current culture, unlike ToDecimal; anything unparseable gives null.
            return DateTime.TryParse(Convert.ToString(value), out tmpValue) ? tmpValue : (DateTime?)null;
        }
    }

    public static class DataFunc
    {
        public static void SetReadOnly(ControlCollection controls, bool readOnly)
        {
            foreach (Control item in controls)
            {
                if (item is TextBox) (item as TextBox).ReadOnly = readOnly;
                SetReadOnly(item.Controls, readOnly);
            }
        }

        public static void SetEnabled(ControlCollection controls, bool enabled)
        {
            foreach (Control item in controls)
            {
                // Every WebControl is affected, buttons included, whereas SetReadOnly only touches
                // text boxes.
                if (item is WebControl) (item as WebControl).Enabled = enabled;
                SetEnabled(item.Controls, enabled);
            }
        }
    }
}
