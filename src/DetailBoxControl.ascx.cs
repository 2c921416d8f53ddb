/*
 * Renders one kitchen-order header (PIZ_KM_Testate) for the monitor whose numeric ID is the
 * logged-in user name. Page_Load fills the header literals, then binds a pair of grids for each
 * course index 0 to 6 through SetGridView and GetList, and marks rows whose line is not editable.
 * StatoAltrui reports other monitors that hold headers for the same order number. The button
 * handlers change the header state (4 completed, 3 parked) or its last-read time, raise
 * StatusUpdated where they do so, and redirect to comande.aspx carrying the SX query value. The
 * host must set IDTestata before Page_Load; -1 or an unknown ID hides the body and footer.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Text;
using System.Linq.Expressions;

namespace KitchenMonitor
{
    public partial class DetailBoxControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Header ID supplied by the hosting page; -1 is the "no order" value that Page_Load and
        /// StatoAltrui check for.
        /// </summary>
        public int IDTestata = -1;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The identity name is parsed as the monitor ID, so a non-numeric user name makes
            // Convert.ToInt32 throw here.
            int idMonitor = Convert.ToInt32(Context.User.Identity.Name);
            // Read before the -1 check; when no header matches this monitor, the date falls back
            // to 1 Jan 2000, and it becomes the cutoff for editable lines in GetList.
            DateTime lastUpdate = GetLastUpdate(idMonitor, IDTestata);
            HFIDComanda.Value = IDTestata.ToString();

            if (IDTestata == -1)
            {
                DisableComanda();
                return;
            }

            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();
            PIZ_KM_Testate element = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);
            if (element == null)
            {
                DisableComanda();
                return;
            }

            ltSala.Text = element.Sala;
            ltTavolo.Text = element.Tavolo;
            ltComanda.Text = element.idComanda.ToString();
            ltOra.Text = element.DataOraCreazione.ToString("t");


            tabUtenti user = db.tabUtentis.SingleOrDefault(ci => ci.IDUtente == element.idCameriere);
            if (user != null)
                ltCameriere.Text = user.Nome;


            // Deferred query: each Contains below runs its own database query for one course
            // index, and lines with an index outside 0 to 6 get no grid.
            var indici = db.PIZ_KM_Righes.Where(ci => ci.idTestata == IDTestata).Select(ci => ci.IndiceTurno);

            if (indici.Contains(0))
            {
                // The plain grid and its _plus twin receive the same rows for the course.
                SetGridView(GridView0, lastUpdate, element.ID, 0);
                SetGridView(GridView0_plus, lastUpdate, element.ID, 0);
            }
            if (indici.Contains(1))
            {
                SetGridView(GridView1, lastUpdate, element.ID, 1);
                SetGridView(GridView1_plus, lastUpdate, element.ID, 1);
            }
            if (indici.Contains(2))
            {
                SetGridView(GridView2, lastUpdate, element.ID, 2);
                SetGridView(GridView2_plus, lastUpdate, element.ID, 2);
            }
            if (indici.Contains(3))
            {
                SetGridView(GridView3, lastUpdate, element.ID, 3);
                SetGridView(GridView3_plus, lastUpdate, element.ID, 3);
            }
            if (indici.Contains(4))
            {
                SetGridView(GridView4, lastUpdate, element.ID, 4);
                SetGridView(GridView4_plus, lastUpdate, element.ID, 4);
            }
            if (indici.Contains(5))
            {
                SetGridView(GridView5, lastUpdate, element.ID, 5);
                SetGridView(GridView5_plus, lastUpdate, element.ID, 5);
            }
            if (indici.Contains(6))
            {
                SetGridView(GridView6, lastUpdate, element.ID, 6);
                SetGridView(GridView6_plus, lastUpdate, element.ID, 6);
            }

            // Filled after the grids so the concurrency text reflects the same header; it is empty
            // when no other monitor shares the order.
            ltOtherState.Text = StatoAltrui();
        }

        public event EventHandler StatusUpdated;

        /// <summary>
        /// Binds the rows, then hides and disables a grid that ends up empty so it takes no space
        /// or postbacks, and finally greys out rows for non-editable lines.
        /// </summary>
        private void SetGridView(GridView gridView, DateTime lastUpdate, long idTestata, long turno)
        {
            
            gridView.DataSource = GetList(lastUpdate, idTestata, turno);
            gridView.DataBind();
            if (gridView.Rows.Count == 0)
            {
                gridView.Visible = false;
                gridView.Enabled = false;
            }
            UpdateDisabledRow(gridView);

        }

        /// <summary>
        /// Builds two grouped queries with the same shape and concatenates them. Lines are grouped
        /// by header, row index, dish, description, course, editable flag and completion.
        /// Quantities are summed, and groups whose sum is not positive are dropped; for example,
        /// entries of 2 and -2 for the same dish add to 0 and disappear. ID is the highest line ID
        /// in the group and serves as the grid's data key. Status picks the plate icon for
        /// completed groups and the cook icon otherwise.
        /// </summary>
        private IQueryable GetList(DateTime lastUpdate, long idTestata, long idTurno)
        {
            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();

            // Editable lines inserted after the monitor's DataOraAggiornamento stay hidden until
            // btnConfermaLetturaModifiche moves that time forward.
            var queryAbilitati = db.PIZ_KM_Righes
            .Where(PIZ_KM_Righes => PIZ_KM_Righes.DataOraInserimento <= lastUpdate
    && PIZ_KM_Righes.idTestata == idTestata && PIZ_KM_Righes.IndiceTurno == idTurno && (PIZ_KM_Righes.isModificabile))
            .GroupBy(
      PIZ_KM_Righes => new { PIZ_KM_Righes.idTestata, PIZ_KM_Righes.IndiceRiga, PIZ_KM_Righes.idPietanza, PIZ_KM_Righes.DescrizioneRiga, PIZ_KM_Righes.IndiceTurno, PIZ_KM_Righes.isModificabile, PIZ_KM_Righes.RigaCompletata })
    .Select(g => new { ID = (int?) g.Max(p => p.ID), g.Key.idTestata, g.Key.IndiceRiga, g.Key.idPietanza, g.Key.DescrizioneRiga, Quantita = (double?) g.Sum(p => p.Quantita), g.Key.IndiceTurno, g.Key.isModificabile, Status = g.Key.RigaCompletata ? "icona-piatto.png" : "icona-cuoco.png", ClassEnable = g.Key.isModificabile ? "OKDO" : "NODO" })
    .Where(ci => ci.Quantita > 0);

            // Non-editable lines have no time cutoff, so they show regardless of when they were
            // inserted.
            var queryDisabilitati = db.PIZ_KM_Righes
            .Where(PIZ_KM_Righes => (PIZ_KM_Righes.idTestata == idTestata
                && PIZ_KM_Righes.IndiceTurno == idTurno
                 && (!PIZ_KM_Righes.isModificabile)))
            .GroupBy(
      PIZ_KM_Righes => new { PIZ_KM_Righes.idTestata, PIZ_KM_Righes.IndiceRiga, PIZ_KM_Righes.idPietanza, PIZ_KM_Righes.DescrizioneRiga, PIZ_KM_Righes.IndiceTurno, PIZ_KM_Righes.isModificabile, PIZ_KM_Righes.RigaCompletata })
    .Select(g => new { ID = (int?)g.Max(p => p.ID), g.Key.idTestata, g.Key.IndiceRiga, g.Key.idPietanza, g.Key.DescrizioneRiga, Quantita = (double?)g.Sum(p => p.Quantita), g.Key.IndiceTurno, g.Key.isModificabile, Status = g.Key.RigaCompletata ? "icona-piatto.png" : "icona-cuoco.png", ClassEnable = g.Key.isModificabile ? "OKDO" : "NODO" })
    .Where(ci => ci.Quantita > 0);

    // Editable rows come first, then non-editable ones; both sides project to the identical
    // anonymous type (qty, item, ID, Status, ClassEnable), which Concat requires.
    return queryAbilitati.Where(ci => ci.isModificabile).Select(ci => new { qty = ci.Quantita, item = ci.DescrizioneRiga, ci.ID, ci.Status, ci.ClassEnable })
    .Concat(queryDisabilitati.Where(ci => !ci.isModificabile).Select(ci => new { qty = ci.Quantita, item = ci.DescrizioneRiga, ci.ID, ci.Status, ci.ClassEnable }));
        }

        /// <summary>
        /// Returns the header's DataOraAggiornamento only when the header belongs to the given
        /// monitor; a missing header or a null time yields 1 Jan 2000.
        /// </summary>
        private DateTime GetLastUpdate(int idMonitor, int idTestata)
        {

            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();
            var testate = db.PIZ_KM_Testates.Where(ci => ci.idMonitor == idMonitor && ci.ID == idTestata);

            if (testate.Any())
            {
                return testate.First().DataOraAggiornamento == null ? new DateTime(2000, 1, 1) : testate.First().DataOraAggiornamento.Value;
            }

            return new DateTime(2000, 1, 1);

        }


        /// <summary>
        /// Expects the grid's DataKeys to hold the integer line ID from GetList; each row costs one
        /// extra query through IsAbilitato.
        /// </summary>
        private void UpdateDisabledRow(GridView gridView)
        {
            foreach (GridViewRow row in gridView.Rows)
            {
                int idRiga = (int)gridView.DataKeys[row.RowIndex].Value;
                if (!IsAbilitato(idRiga))
                    row.CssClass = "entry disabled";
            }
        }

        /// <summary>
        /// Single throws if no line has this ID, so the ID must come from an existing line, as the
        /// grid keys do.
        /// </summary>
        private bool IsAbilitato(int idRiga)
        {
            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();

            return db.PIZ_KM_Righes.Single(ci => ci.ID == idRiga).isModificabile;
        }

        private bool IsComplete(int idRiga)
        {
            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();

            return db.PIZ_KM_Righes.Single(ci => ci.ID == idRiga).RigaCompletata;
        }

        /// <summary>
        /// Returns null for editable lines; for the others, it returns true when a header on a
        /// different monitor with the same order number has a completed line at the same row index.
        /// </summary>
        private bool? IsCompleteOutside(int idRiga)
        {
            DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext();
            PIZ_KM_Righe rigaRiferimento = db.PIZ_KM_Righes.Single(ci => ci.ID == idRiga);

            if (rigaRiferimento.isModificabile)
                return null;

            return db.PIZ_KM_Righes.Any(ci => ci.PIZ_KM_Testate.idComanda == rigaRiferimento.PIZ_KM_Testate.idComanda
                && ci.IndiceRiga == rigaRiferimento.IndiceRiga && ci.RigaCompletata && ci.PIZ_KM_Testate.idMonitor != rigaRiferimento.PIZ_KM_Testate.idMonitor);
        }

        private void DisableComanda()
        {
            footer.Visible = false;
            detailContent.Visible = false;
        }

        private bool IsComandaCompleta()
        {
            DateTime lastUpdate = GetLastUpdate(Convert.ToInt32(Context.User.Identity.Name), IDTestata);
            using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
            {
                // controllo le comande modificabili quelle cioè ancora abilitate
                var comanda = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);

                var q = db.PIZ_KM_Righes.Where(ci => ci.DataOraInserimento <= lastUpdate && ci.idTestata == comanda.idComanda && ci.isModificabile)
                                .GroupBy(ci => new { ci.idTestata, ci.IndiceRiga, ci.idPietanza, ci.DescrizioneRiga, ci.IndiceTurno, ci.isModificabile })
                                .Select(ci => new
                                {
                                    ID = (int?)ci.Max(p => p.ID),
                                    ci.Key.idTestata,
                                    ci.Key.IndiceRiga,
                                    ci.Key.idPietanza,
                                    ci.Key.DescrizioneRiga,
                                    Quantita = (double?)ci.Sum(p => p.Quantita),
                                    ci.Key.IndiceTurno,
                                    ci.Key.isModificabile
                                }).Where(ci => ci.Quantita > 0);



                bool allComplete = true;
                foreach (var item in q)
                {
                    allComplete = allComplete && this.IsComplete(item.ID.Value);
                }

                return allComplete;
            }
        }

        /// <summary>
        /// Sets the header to state 4 and clears Posizione, saves it, then marks every editable
        /// line of the header completed. Only lines not already done get a completion time, so
        /// earlier times are kept.
        /// </summary>
        protected void btnConfermaComplete_OnClick(object sender, EventArgs e)
        {
            
            using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
            {
                PIZ_KM_Testate comanda = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);
                if (comanda == null)
                    return;

                comanda.idStatoRiga = 4;
                comanda.Posizione = null;
                db.SubmitChanges();

                // The query is enumerated twice; the second loop reads it again after the save, so
                // it sees the lines as now completed.
                var q = db.PIZ_KM_Righes.Where(ci => ci.idTestata == comanda.ID && ci.isModificabile);
                foreach (var item in q)
                {
                    if (!item.RigaCompletata)
                    {
                        item.RigaCompletata = true;
                        item.DataOraCompletamento = DateTime.Now;
                    }
                }
                db.SubmitChanges();

                foreach (var item in q)
                {
                    // Called once for each editable line of this header, passing its header ID and
                    // row index, after the database changes are committed.
                    Interop.SetCompleteSame(item.idTestata, item.IndiceRiga, true);
                }
                   

                if (StatusUpdated != null)
                {
                    // Subscribers receive a fresh object as sender, not this control, so they
                    // cannot identify the source from it.
                    StatusUpdated(new object(), new EventArgs());
                }

                // Response.Redirect(string) ends the response, so nothing after it runs; the using
                // block still disposes the context.
                Response.Redirect(string.Format("comande.aspx?{0}", ExtraInfo()));
            }
        }

        /// <summary>
        /// Parks the order with state 3 and clears Posizione; unlike completion, it leaves the
        /// lines untouched.
        /// </summary>
        protected void btnConfermaParcheggiata_OnClick(object sender, EventArgs e)
        {
            using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
            {
                PIZ_KM_Testate comanda = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);
                if (comanda == null)
                    return;

                comanda.idStatoRiga = 3;
                comanda.Posizione = null;
                db.SubmitChanges();

                if (StatusUpdated != null)
                    StatusUpdated(new object(), new EventArgs());

                Response.Redirect(string.Format("comande.aspx?{0}", ExtraInfo()));
            }
        }

        /// <summary>
        /// Carries over only an SX value that parses as an integer, so the redirect becomes
        /// "comande.aspx?&amp;SX=2" or just "comande.aspx?".
        /// </summary>
        protected string ExtraInfo()
        {
            StringBuilder url = new StringBuilder("");

            // POSIZIONE SCHERMO
            Int32 iSX = 0;
            if (!string.IsNullOrEmpty(Request.QueryString["SX"]) && int.TryParse(Request.QueryString["SX"], out iSX))
            {
                url.AppendFormat("&SX={0}", iSX);
            }

            return url.ToString();
        }

        /// <summary>
        /// Matches the header only if it belongs to the current monitor. Stamping
        /// DataOraAggiornamento with the current time moves GetList's cutoff, so every editable
        /// line inserted so far is shown on the next load; no StatusUpdated is raised.
        /// </summary>
        protected void btnConfermaLetturaModifiche_OnClick(object sender, EventArgs e)
        {
            using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
            {
                PIZ_KM_Testate comanda = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.idMonitor == Convert.ToInt32(Context.User.Identity.Name)
                && ci.ID == IDTestata);
                if (comanda == null)
                    return;

                comanda.DataOraAggiornamento = DateTime.Now;

                db.SubmitChanges();
            }
            Response.Redirect(string.Format("comande.aspx?{0}", ExtraInfo()));
        }

        protected void TimerOther_Tick(object sender, EventArgs e)
        {
            // The concurrency text is rebuilt on each timer tick without rebinding the grids.
            ltOtherState.Text = StatoAltrui();

            for (int i = 0; i <= 6; i++)
            {
                GridView gridView = (GridView)this.FindControl("GridView" + i);
            }
        }


        /// <summary>
        /// Builds HTML describing headers on other monitors that share this header's order number:
        /// first all their distinct monitor descriptions, then one paragraph each for states 2 (in
        /// progress), 3 (parked) and 4 (completed). As a side effect, it sets lbStatoConcorrenza to
        /// a row of icons: always a base icon, plus alert for state 2 and park for state 3, with
        /// none for state 4. On each early return, it yields an empty string and leaves the label
        /// unchanged.
        /// </summary>
        private string StatoAltrui()
        {
            if (IDTestata == -1)
                return string.Empty;

            using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
            {
                var testata = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);
                if (testata == null)
                    return string.Empty;
                var idcomanda = testata.idComanda;
                var comande = db.PIZ_KM_Testates.Where(ci => ci.idMonitor != Convert.ToInt32(Context.User.Identity.Name) && ci.idComanda == idcomanda);

                if (!comande.Any())
                    return string.Empty;
                StringBuilder sb = new StringBuilder();
                StringBuilder sbIcone = new StringBuilder();

                sb.Append("<p>In concorrenza con: ");
                sbIcone.Append("<img src=\"./img/azzurra.png\" />");
                foreach (var item in comande.Select(ci => new { ci.PIZ_KM_Monitor.Descrizione }).Distinct())
                {
                    sb.Append(item.Descrizione);
                    sb.Append(", ");
                }
                // Strips the trailing ", "; comande.Any() ensured at least one description was
                // appended, so there are always two characters to remove.
                sb.Remove(sb.Length - 2, 2);
                sb.Append("</p>");


                // These filters stay deferred, so each Any and Select below queries the database
                // again.
                var work = comande.Where(ci => ci.idStatoRiga == 2);
                var delayed = comande.Where(ci => ci.idStatoRiga == 3);
                var complete = comande.Where(ci => ci.idStatoRiga == 4);

                if (work.Any())
                {
                    var workMonitors = work.Select(ci => new { ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                    sb.Append("<p>In lavorazione su: ");

                    sbIcone.Append("<img src=\"./img/alert.png\" />");

                    foreach (var item in workMonitors)
                    {
                        sb.Append(item.Descrizione);
                        sb.Append(", ");
                    }
                    // Same trim as above, made valid by work.Any() having guaranteed at least one
                    // entry.
                    sb.Remove(sb.Length - 2, 2);
                    sb.Append("</p>");
                }


                if (delayed.Any())
                {
                    var delayedMonitors = delayed.Select(ci => new { ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                    sb.Append("<p>Parcheggiata su: ");

                    sbIcone.Append("<img src=\"./img/park.png\" />");

                    foreach (var item in delayedMonitors)
                    {
                        sb.Append(item.Descrizione);
                        sb.Append(", ");
                    }
                    sb.Remove(sb.Length - 2, 2);
                    sb.Append("</p>");
                }


                if (complete.Any())
                {
                    var completeMonitors = complete.Select(ci => new { ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                    sb.Append("<p>Completata su: ");

                    foreach (var item in completeMonitors)
                    {
                        sb.Append(item.Descrizione);
                        sb.Append(", ");
                    }
                    sb.Remove(sb.Length - 2, 2);
                    sb.Append("</p>");
                }

                // Icons go to a separate label, while the text paragraphs are returned for the
                // caller to place.
                lbStatoConcorrenza.Text = sbIcone.ToString();
                return sb.ToString();
            }
        }

    }
}
