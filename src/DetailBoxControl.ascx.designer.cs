namespace KitchenMonitor
{
    public partial class DetailBoxControl
    {
        protected global::System.Web.UI.WebControls.Button btnConfermaLetturaModifiche;
        protected global::System.Web.UI.WebControls.LinkButton btnConfermaComplete;
        protected global::System.Web.UI.WebControls.LinkButton btnAnnullaComplete;
        protected global::System.Web.UI.WebControls.LinkButton btnConfermaParcheggiata;
        protected global::System.Web.UI.WebControls.LinkButton btnAnnullaParcheggiata;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl detailContent;
        protected global::System.Web.UI.WebControls.HiddenField HFIDComanda;
        protected global::System.Web.UI.WebControls.Literal ltTavolo;
        protected global::System.Web.UI.WebControls.Literal ltSala;
        protected global::System.Web.UI.WebControls.Literal ltOra;
        protected global::System.Web.UI.WebControls.Literal ltComanda;
        protected global::System.Web.UI.WebControls.Literal ltCameriere;
        protected global::System.Web.UI.WebControls.Label lbStatoConcorrenza;
        protected global::System.Web.UI.WebControls.GridView GridView0;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.GridView GridView2;
        protected global::System.Web.UI.WebControls.GridView GridView3;
        protected global::System.Web.UI.WebControls.GridView GridView4;
        protected global::System.Web.UI.WebControls.GridView GridView5;
        protected global::System.Web.UI.WebControls.GridView GridView6;
        protected global::System.Web.UI.WebControls.Label ltOtherState;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footer;
        protected global::System.Web.UI.WebControls.GridView GridView0_plus;
        protected global::System.Web.UI.WebControls.GridView GridView1_plus;
        protected global::System.Web.UI.WebControls.GridView GridView2_plus;
        protected global::System.Web.UI.WebControls.GridView GridView3_plus;
        protected global::System.Web.UI.WebControls.GridView GridView4_plus;
        protected global::System.Web.UI.WebControls.GridView GridView5_plus;
        protected global::System.Web.UI.WebControls.GridView GridView6_plus;
    }
}
