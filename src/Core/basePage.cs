/*
 * Base page that gives derived pages the query string as a dictionary, the form mode read from
 * FormStatus, a default year and an alert helper for failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyLibrary;

namespace Core.BaseForm
{
    public enum PageFormStatus { Create, Edit, Del, Detail }

    public class basePage : System.Web.UI.Page
    {
        public Dictionary<string, string> QueryString
        {
            // Built anew on each read; a null key, as for a bare value without '=', is skipped.
            get { return Request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => Request.QueryString[k]); }
        }

        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus tmpStatus;
                // Case-insensitive; when parsing fails tmpStatus keeps its default, so a missing
                // or unknown FormStatus gives Create.
                Enum.TryParse(Request.QueryString["FormStatus"], true, out tmpStatus);
                return tmpStatus;
            }
        }

        public int DefYear
        {
            // For example, a current year of 2000 gives 89.
            get { return DateTime.Today.Year - 1911; }
        }

        public void ShowErrorMsg(string action, Exception ex)
        {
            JavaScriptExt.Alert(action + "失敗：" + ex.Message);
        }
    }
}
