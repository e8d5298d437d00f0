// Stand-in for the sign-in service, which is not rebuilt here: gives each new session the user and unit set in appSettings.
using System;
using System.Configuration;
using System.Web;

namespace actReceiptAudit.Web
{
    public class SignInStandIn : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            app.PostAcquireRequestState += (sender, e) =>
            {
                HttpContext context = ((HttpApplication)sender).Context;
                if (context.Session != null && context.Session.IsNewSession)
                {
                    context.Session["default_UserName"] = ConfigurationManager.AppSettings["default_UserName"];
                    context.Session["default_UnitNo"] = ConfigurationManager.AppSettings["default_UnitNo"];
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
