/*
 * Page helpers: Alert queues a browser alert for the page handling the current request, and
 * GetControlsValue copies TextBox and Label text from a whole control tree into a caller-supplied
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    public static class JavaScriptExt
    {
        public static void Alert(string message)
        {
            Page page = (Page)HttpContext.Current.Handler;
            // A new Guid key on each call keeps several alerts in one request from replacing each
            // other; the encoder also adds the surrounding quotes.
            page.ClientScript.RegisterStartupScript(typeof(Page), Guid.NewGuid().ToString(), "alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");", true);
        }
    }

    public static class WebControlExt
    {
        public static void GetControlsValue(Control control, Dictionary<string, string> values)
        {
            foreach (Control item in control.Controls)
            {
                // Keys drop the first three characters of the control ID, so txtPayName is stored
                // as PayName; each such control needs an ID at least that long, and a later
                // control with the same key overwrites an earlier one.
                if (item is TextBox) values[item.ID.Substring(3)] = (item as TextBox).Text;
                if (item is Label) values[item.ID.Substring(3)] = (item as Label).Text;
                GetControlsValue(item, values);
            }
        }
    }
}
