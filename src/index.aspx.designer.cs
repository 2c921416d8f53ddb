namespace KitchenMonitor
{
    public partial class index
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList cbMonitor;

        protected global::System.Web.UI.WebControls.Button btnConferma;
    }
}
