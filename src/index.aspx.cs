/*
 * Lets a kitchen display choose which monitor it is. A query-string ID that matches an existing
 * monitor signs the browser in at once, with a persistent forms-authentication cookie named after
 * that ID, and sends it to comande.aspx. Otherwise the dropdown lists the monitors, and the
 * confirm button signs in with the chosen ID.
 */
using System;
using System.Linq;
using System.Web.Security;

namespace KitchenMonitor
{
    public partial class index : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (var commDB = new DataClassesRistoPizzaDataContext())
            {
                //Controllo se sono gia Autenticato
                int IDMonitor = -1;
                // If ID is present but not numeric, TryParse sets IDMonitor to 0, not -1, so the
                // lookup below runs with 0.
                if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                    int.TryParse(Request.QueryString["ID"], out IDMonitor);

                if (commDB.PIZ_KM_Monitors.Any(ci => ci.ID == IDMonitor))
                {
                    //Se sono gia passato dalla pagina ed ho una Sessione
                    FormsAuthentication.RedirectFromLoginPage(IDMonitor.ToString(), true);
                    // Response.Redirect ends the response here, so a recognised monitor never
                    // reaches the dropdown binding.
                    Response.Redirect("comande.aspx");
                }

                //Carico i Monitor di cucina
                if (!IsPostBack)
                {
                    cbMonitor.DataTextField = "Descrizione";
                    cbMonitor.DataValueField = "ID";
                    // The dropdown is bound only on the first request, so on postback the list is
                    // not reloaded and SelectedValue keeps the user's choice.
                    cbMonitor.DataSource = commDB.PIZ_KM_Monitors.Select(ci => new { ci.Descrizione, ci.ID }).ToList();
                    cbMonitor.DataBind();
                }
            }
        }

        protected void btnConferma_OnClick(object sender, EventArgs e)
        {
            //Setto la sessione con la scelta cookiepersistente!
            FormsAuthentication.RedirectFromLoginPage(cbMonitor.SelectedValue, true);
            Response.Redirect("comande.aspx");
        }
    }
}
