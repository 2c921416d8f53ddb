/*
 * Drives a kitchen-monitor page. The signed-in identity's name is the monitor's numeric ID, and
 * ticket queries are scoped by it, except in GetCurrentTime and GetNewRows. Page_Load first reads
 * the monitor's box count. It then fills the left ticket list (LoadComandeSX), restores tickets
 * already placed in detail boxes from their saved Posizione (LoadComande), builds the pending-dish
 * summary (LoadRiepilogo), and opens the ticket named by the ID query value in the first free box.
 * The SX and R query values pick the left list and the summary mode; several methods re-read them
 * into IDPanelSX and IDRiepilogo, and redirects carry them along. The static [WebMethod] methods
 * return JSON for client-side calls: new rows, row states, overlap with other monitors, and
 * marking rows complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;

namespace KitchenMonitor
{
    public class comande : System.Web.UI.Page
    {
        /// <summary>
        /// Selects the left list: 1 shows completed tickets (state 4), 2 parked ones (state 3), and
        /// any other value inserted ones (state 1). It is filled from the SX query value.
        /// </summary>
        private int IDPanelSX;
        /// <summary>
        /// Summary mode from the R query value: 1 sums rows of tickets in state 1, anything else
        /// rows of tickets in state 2. It also decides which of the two recap buttons is styled
        /// active.
        /// </summary>
        private int IDRiepilogo;
        /// <summary>
        /// Number of detail boxes this monitor shows; ApriComanda only places tickets when it is 4,
        /// 5 or 6.
        /// </summary>
        private int MaxSize;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Literal ltMonitorName;
        protected Literal ltMenuName;
        protected UpdatePanel UpdatePanelSX;
        protected LinkButton btnComandeInserite;
        protected Literal ltInseriteNumero;
        protected LinkButton btnComandeComplete;
        protected LinkButton btnComandeParcheggiate;
        protected Literal ltParcheggiateNumero;
        protected Timer TimerSx;
        protected Repeater RepeaterList;
        protected ImageButton ImageButtonExit;
        protected DetailBoxControl DetailBoxControl1;
        protected DetailBoxControl DetailBoxControl2;
        protected DetailBoxControl DetailBoxControl3;
        protected DetailBoxControl DetailBoxControl4;
        protected DetailBoxControl DetailBoxControl5;
        protected DetailBoxControl DetailBoxControl6;
        protected UpdatePanel UpdatePanelRiepilogo;
        protected Repeater RepeaterRiepilogo;
        protected LinkButton tiketRecapShowAll;
        protected LinkButton tiketRecapShowWorking;
        protected UpdatePanel UpdatePanelRiepilogoExpand;
        protected Repeater RepeaterRiepilogoExpand;

        /// <summary>
        /// Ready-made attribute text, e.g. MaxSize 5 gives class="tickets-5".
        /// </summary>
        public string TicketClass { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect with one argument ends the response, so nothing below runs for
            // anonymous users.
            if (!Context.User.Identity.IsAuthenticated) Response.Redirect("index.aspx");

            using (var db = new DataClassesRistoPizzaDataContext())
            {
                // A non-numeric identity name throws FormatException, and Single throws unless
                // exactly one monitor matches.
                var idMonitor = Convert.ToInt32(Context.User.Identity.Name);
                var Monitor = db.PIZ_KM_Monitors.Single(ci => ci.ID == idMonitor);
                ltMonitorName.Text = Monitor.Descrizione;
                TicketClass = string.Format("class=\"tickets-{0}\"", Monitor.MaxSize);
                MaxSize = Monitor.MaxSize;
            }

            // LoadComandeSX and LoadRiepilogo parse SX and R themselves, so running them before
            // the parsing below still honours the query values.
            LoadComandeSX();
            LoadComande();
            LoadRiepilogo();

            // -1 means no ticket to open. int.TryParse writes 0 on a failed parse, so ?ID=abc
            // reaches ApriComanda as 0: it is put in a free box, SavePosition cannot find it, and
            // the box is reset to -1.
            int IDTestata = -1;
            if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                int.TryParse(Request.QueryString["ID"], out IDTestata);

            if (!string.IsNullOrEmpty(Request.QueryString["SX"]))
                int.TryParse(Request.QueryString["SX"], out IDPanelSX);

            if (!string.IsNullOrEmpty(Request.QueryString["R"]))
                int.TryParse(Request.QueryString["R"], out IDRiepilogo);

            // An absent or unparsable R leaves 0 (the field default or TryParse's failure value),
            // which marks the show-all button active.
            if (IDRiepilogo == 0)
            {
                tiketRecapShowAll.CssClass = "button active";
                tiketRecapShowWorking.CssClass = "button";
            }
            else
            {
                tiketRecapShowAll.CssClass = "button";
                tiketRecapShowWorking.CssClass = "button active";
            }

            // Runs after LoadComande so boxes already holding saved tickets are not seen as free,
            // and a ticket already on screen is not placed twice.
            ApriComanda(IDTestata);

            // Event subscriptions do not survive between requests, so they are attached on every
            // load; a status change in any box rebuilds the summary.
            DetailBoxControl1.StatusUpdated += DetailBoxControlOnStatusUpdated;
            DetailBoxControl2.StatusUpdated += DetailBoxControlOnStatusUpdated;
            DetailBoxControl3.StatusUpdated += DetailBoxControlOnStatusUpdated;
            DetailBoxControl4.StatusUpdated += DetailBoxControlOnStatusUpdated;
            DetailBoxControl5.StatusUpdated += DetailBoxControlOnStatusUpdated;
            DetailBoxControl6.StatusUpdated += DetailBoxControlOnStatusUpdated;
        }

        private void DetailBoxControlOnStatusUpdated(object sender, EventArgs eventArgs)
        {
            LoadRiepilogo();
        }

        /// <summary>
        /// Restores box assignments from the database: a ticket with Posizione N is shown in the
        /// control named DetailBoxControlN.
        /// </summary>
        private void LoadComande()
        {
            var db = new DataClassesRistoPizzaDataContext();
            var Comande = db.PIZ_KM_Testates.Where(ci =>
                                                   ci.idMonitor == Convert.ToInt32(Context.User.Identity.Name) &&
                                                   ci.Posizione != null);

            foreach (var comanda in Comande)
            {
                var C = (DetailBoxControl)FindControl("DetailBoxControl" + comanda.Posizione);
                C.IDTestata = comanda.ID;
            }
        }

        /// <summary>
        /// Places idTestata in the lowest-numbered free box (IDTestata -1) among the first MaxSize
        /// boxes and saves it, but only if no box already shows it. E.g. MaxSize 4 with boxes 10,
        /// -1, 12, -1 and idTestata 15 puts 15 in box 2; idTestata 12 changes nothing; four full
        /// boxes leave the ticket unopened. Passing -1 never fills a box, because any free box
        /// already equals it.
        /// </summary>
        private void ApriComanda(int idTestata)
        {
            // The three cases repeat one pattern and differ only in how many boxes they check; any
            // other MaxSize opens nothing.
            switch (MaxSize)
            {
                case 4:
                    if (DetailBoxControl1.IDTestata != idTestata &&
                        DetailBoxControl2.IDTestata != idTestata &&
                        DetailBoxControl3.IDTestata != idTestata &&
                        DetailBoxControl4.IDTestata != idTestata)
                    {
                        if (DetailBoxControl1.IDTestata == -1)
                        {
                            DetailBoxControl1.IDTestata = idTestata;
                            SavePosition(idTestata, 1);
                        }
                        else if (DetailBoxControl2.IDTestata == -1)
                        {
                            DetailBoxControl2.IDTestata = idTestata;
                            SavePosition(idTestata, 2);
                        }
                        else if (DetailBoxControl3.IDTestata == -1)
                        {
                            DetailBoxControl3.IDTestata = idTestata;
                            SavePosition(idTestata, 3);
                        }
                        else if (DetailBoxControl4.IDTestata == -1)
                        {
                            DetailBoxControl4.IDTestata = idTestata;
                            SavePosition(idTestata, 4);
                        }
                    }
                    break;
                case 5:
                    if (DetailBoxControl1.IDTestata != idTestata &&
                        DetailBoxControl2.IDTestata != idTestata &&
                        DetailBoxControl3.IDTestata != idTestata &&
                        DetailBoxControl4.IDTestata != idTestata &&
                        DetailBoxControl5.IDTestata != idTestata)
                    {
                        if (DetailBoxControl1.IDTestata == -1)
                        {
                            DetailBoxControl1.IDTestata = idTestata;
                            SavePosition(idTestata, 1);
                        }
                        else if (DetailBoxControl2.IDTestata == -1)
                        {
                            DetailBoxControl2.IDTestata = idTestata;
                            SavePosition(idTestata, 2);
                        }
                        else if (DetailBoxControl3.IDTestata == -1)
                        {
                            DetailBoxControl3.IDTestata = idTestata;
                            SavePosition(idTestata, 3);
                        }
                        else if (DetailBoxControl4.IDTestata == -1)
                        {
                            DetailBoxControl4.IDTestata = idTestata;
                            SavePosition(idTestata, 4);
                        }
                        else if (DetailBoxControl5.IDTestata == -1)
                        {
                            DetailBoxControl5.IDTestata = idTestata;
                            SavePosition(idTestata, 5);
                        }
                    }
                    break;
                case 6:
                    if (DetailBoxControl1.IDTestata != idTestata &&
                        DetailBoxControl2.IDTestata != idTestata &&
                        DetailBoxControl3.IDTestata != idTestata &&
                        DetailBoxControl4.IDTestata != idTestata &&
                        DetailBoxControl5.IDTestata != idTestata &&
                        DetailBoxControl6.IDTestata != idTestata)
                    {
                        if (DetailBoxControl1.IDTestata == -1)
                        {
                            DetailBoxControl1.IDTestata = idTestata;
                            SavePosition(idTestata, 1);
                        }
                        else if (DetailBoxControl2.IDTestata == -1)
                        {
                            DetailBoxControl2.IDTestata = idTestata;
                            SavePosition(idTestata, 2);
                        }
                        else if (DetailBoxControl3.IDTestata == -1)
                        {
                            DetailBoxControl3.IDTestata = idTestata;
                            SavePosition(idTestata, 3);
                        }
                        else if (DetailBoxControl4.IDTestata == -1)
                        {
                            DetailBoxControl4.IDTestata = idTestata;
                            SavePosition(idTestata, 4);
                        }
                        else if (DetailBoxControl5.IDTestata == -1)
                        {
                            DetailBoxControl5.IDTestata = idTestata;
                            SavePosition(idTestata, 5);
                        }
                        else if (DetailBoxControl6.IDTestata == -1)
                        {
                            DetailBoxControl6.IDTestata = idTestata;
                            SavePosition(idTestata, 6);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Marks the ticket as opened on this monitor. It stores the box number, stamps
        /// DataOraAggiornamento (the time GetNewRows and GetCurrentTime compare new rows against)
        /// and moves the ticket to state 2, which takes it out of the inserted list.
        /// </summary>
        private void SavePosition(int idTestata, int Posizione)
        {
            // On any failure the box just given the ticket is reset to -1, so it shows empty
            // rather than holding a ticket whose position was not saved.
            try
            {
                var db = new DataClassesRistoPizzaDataContext();
                // Because the query is scoped to this monitor, a ticket of another monitor or an
                // unknown ID makes Single throw and lands in the catch.
                var Up = db.PIZ_KM_Testates.Single(ci => ci.ID == idTestata &&
                                                         ci.idMonitor == Convert.ToInt32(Context.User.Identity.Name));
                Up.Posizione = Posizione;
                Up.DataOraAggiornamento = DateTime.Now;
                Up.idStatoRiga = 2;
                db.SubmitChanges();

                // The ticket changed state, so the left list and its counters are rebuilt and
                // pushed to the client.
                LoadComandeSX();
                UpdatePanelSX.Update();
            }
            catch
            {
                ((DetailBoxControl)FindControl("DetailBoxControl" + Posizione)).IDTestata = -1;
            }
        }

        /// <summary>
        /// Lists this monitor's tickets with positive IDs in the state chosen by SX and sets the
        /// list title to match.
        /// </summary>
        private void LoadComandeSX()
        {
            var db = new DataClassesRistoPizzaDataContext();
            if (!string.IsNullOrEmpty(Request.QueryString["SX"]))
                int.TryParse(Request.QueryString["SX"], out IDPanelSX);

            var Comande = db.PIZ_KM_Testates.Where(ci => ci.ID > 0 &&
                                                         ci.idMonitor == Convert.ToInt32(Context.User.Identity.Name));

            // The counts are taken before the state filter below, so the inserted and parked
            // badges show totals whichever list is selected; each Count runs its own query.
            ltInseriteNumero.Text = Comande.Count(ci => ci.idStatoRiga == 1).ToString();
            ltParcheggiateNumero.Text = Comande.Count(ci => ci.idStatoRiga == 3).ToString();

            switch (IDPanelSX)
            {
                case 1:
                    Comande = Comande.Where(ci => ci.idStatoRiga == 4);
                    ltMenuName.Text = "Completate";
                    break;
                case 2:
                    Comande = Comande.Where(ci => ci.idStatoRiga == 3);
                    ltMenuName.Text = "Parcheggiate";
                    break;
                default:
                    Comande = Comande.Where(ci => ci.idStatoRiga == 1);
                    ltMenuName.Text = "Inserite";
                    break;
            }

            // Oldest ticket first.
            Comande = Comande.OrderBy(ci => ci.DataOraCreazione);

            RepeaterList.DataSource = Comande;
            RepeaterList.DataBind();

            UpdatePanelSX.Update();
        }

        /// <summary>
        /// Both branches run the same query except for the ticket state: R=1 uses state 1,
        /// otherwise state 2. Incomplete, modifiable rows of this monitor are grouped by
        /// description, their quantities summed and the smallest row ID kept; groups whose total is
        /// not positive are dropped. E.g. "Margherita" rows of 2 and -1 give one entry of 1, while
        /// 1 and -1 cancel to 0 and disappear.
        /// </summary>
        public void LoadRiepilogo()
        {
            if (!string.IsNullOrEmpty(Request.QueryString["R"]))
                int.TryParse(Request.QueryString["R"], out IDRiepilogo);

            switch (IDRiepilogo)
            {
                case 1:
                    var db1 = new DataClassesRistoPizzaDataContext();
                    var RighePendenti1 = db1.PIZ_KM_Righes.Join(db1.PIZ_KM_Testates,
                        PIZ_KM_Righes => PIZ_KM_Righes.idTestata,
                        PIZ_KM_Testates => PIZ_KM_Testates.ID,
                        (PIZ_KM_Righes, PIZ_KM_Testates) => new { PIZ_KM_Righes, PIZ_KM_Testates }).Where(
                            ci =>
                            ci.PIZ_KM_Righes.RigaCompletata == false &&
                            ci.PIZ_KM_Testates.idStatoRiga == 1 &&
                            ci.PIZ_KM_Testates.idMonitor == Convert.ToInt32(Context.User.Identity.Name) &&
                            ci.PIZ_KM_Righes.isModificabile)
                        .GroupBy(ci => new { ci.PIZ_KM_Righes.DescrizioneRiga }, ci => ci.PIZ_KM_Righes)
                        .Select(ci => new
                        {
                            ci.Key.DescrizioneRiga,
                            Quantita = (double?)ci.Sum(p => p.Quantita),
                            ID = ci.Min(p => p.ID)
                        }).Where(ci => ci.Quantita > 0);

                    // The query is deferred, so each DataBind runs it against the database; the
                    // compact and expanded repeaters show the same rows.
                    RepeaterRiepilogo.DataSource = RighePendenti1;
                    RepeaterRiepilogo.DataBind();
                    RepeaterRiepilogoExpand.DataSource = RighePendenti1;
                    RepeaterRiepilogoExpand.DataBind();

                    UpdatePanelRiepilogoExpand.Update();
                    UpdatePanelRiepilogo.Update();
                    break;
                default:
                    var db = new DataClassesRistoPizzaDataContext();
                    var RighePendenti = db.PIZ_KM_Righes.Join(db.PIZ_KM_Testates,
                        PIZ_KM_Righes => PIZ_KM_Righes.idTestata,
                        PIZ_KM_Testates => PIZ_KM_Testates.ID,
                        (PIZ_KM_Righes, PIZ_KM_Testates) => new { PIZ_KM_Righes, PIZ_KM_Testates }).Where(
                            ci =>
                            ci.PIZ_KM_Righes.RigaCompletata == false &&
                            ci.PIZ_KM_Testates.idStatoRiga == 2 &&
                            ci.PIZ_KM_Testates.idMonitor == Convert.ToInt32(Context.User.Identity.Name) &&
                            ci.PIZ_KM_Righes.isModificabile)
                        .GroupBy(ci => new { ci.PIZ_KM_Righes.DescrizioneRiga }, ci => ci.PIZ_KM_Righes)
                        .Select(ci => new
                        {
                            ci.Key.DescrizioneRiga,
                            Quantita = (double?)ci.Sum(p => p.Quantita),
                            ID = ci.Min(p => p.ID)
                        }).Where(ci => ci.Quantita > 0);

                    RepeaterRiepilogo.DataSource = RighePendenti;
                    RepeaterRiepilogo.DataBind();
                    RepeaterRiepilogoExpand.DataSource = RighePendenti;
                    RepeaterRiepilogoExpand.DataBind();

                    UpdatePanelRiepilogoExpand.Update();
                    UpdatePanelRiepilogo.Update();
                    break;
            }
        }

        /// <summary>
        /// Returns JSON like [{"idTestata":7}] listing each ticket, on any monitor, that has a row
        /// inserted after the ticket's DataOraAggiornamento.
        /// </summary>
        [WebMethod]
        public static string GetCurrentTime(string name)
        {
            using (var db = new DataClassesRistoPizzaDataContext())
            {
                var RigheOrdinate = db.PIZ_KM_Righes.Join(
                    db.PIZ_KM_Testates,
                    PIZ_KM_Righes => PIZ_KM_Righes.idTestata,
                    PIZ_KM_Testates => PIZ_KM_Testates.ID,
                    (PIZ_KM_Righes, PIZ_KM_Testates) => new { PIZ_KM_Righes, PIZ_KM_Testates }).Where(
                        ci =>
                        ci.PIZ_KM_Righes.DataOraInserimento > ci.PIZ_KM_Testates.DataOraAggiornamento)
                    .Select(ci => new { idTestata = (int?)ci.PIZ_KM_Testates.ID }).Distinct();

                return Newtonsoft.Json.JsonConvert.SerializeObject(RigheOrdinate);
            }
        }

        /// <summary>
        /// name is the monitor ID. Its rows are grouped by ticket, row index, dish, description,
        /// turn, modifiable flag and completion, then summed; each group is reported by its highest
        /// row ID with an icon name for its state, and non-positive totals are dropped. E.g. two
        /// pending rows with IDs 40 and 41 and quantities 2 and 1 give
        /// {"ID":41,"Status":"icona-cuoco.png"}. Because completion is in the key, completed and
        /// pending rows of one dish stay separate.
        /// </summary>
        [WebMethod]
        public static string FixAll(string name)
        {
            int IDMonitor = Convert.ToInt32(name);
            using (var db = new DataClassesRistoPizzaDataContext())
            {
                var righe = db.PIZ_KM_Righes.Where(PIZ_KM_Righes => PIZ_KM_Righes.PIZ_KM_Testate.idMonitor == IDMonitor)
                    .GroupBy(PIZ_KM_Righes => new
                    {
                        PIZ_KM_Righes.idTestata,
                        PIZ_KM_Righes.IndiceRiga,
                        PIZ_KM_Righes.idPietanza,
                        PIZ_KM_Righes.DescrizioneRiga,
                        PIZ_KM_Righes.IndiceTurno,
                        PIZ_KM_Righes.isModificabile,
                        PIZ_KM_Righes.RigaCompletata
                    }).Select(g => new
                    {
                        ID = (int?)g.Max(p => p.ID),
                        Quantita = (double?)g.Sum(p => p.Quantita),
                        Status = (g.Key.RigaCompletata == true) ? "icona-piatto.png" : "icona-cuoco.png"
                    })
                    .Where(ci => ci.Quantita > 0);

                var ListaIdSave = righe.Select(ci => new
                {
                    ci.ID,
                    ci.Status
                });

                return Newtonsoft.Json.JsonConvert.SerializeObject(ListaIdSave);
            }
        }

        /// <summary>
        /// For each state-2 ticket of the monitor named by name, looks for tickets on other
        /// monitors with the same idComanda. When any exist, it emits a Triplet of tooltip HTML,
        /// icon HTML and this ticket's box position. Tickets with no counterpart are skipped, so
        /// the result can be an empty array.
        /// </summary>
        [WebMethod]
        public static string FixConcorrenza(string name)
        {
            var result = new List<Triplet>();
            var IDMonitor = Convert.ToInt32(name);
            using (var db = new DataClassesRistoPizzaDataContext())
            {
                var Ris = db.PIZ_KM_Testates.Where(ci => ci.idMonitor == IDMonitor && ci.idStatoRiga == 2);

                foreach (var testata in Ris)
                {
                    var idcomanda =
                        db.PIZ_KM_Testates.Single(ci => ci.ID == testata.ID).idComanda;

                    var TestataChiusa =
                        db.PIZ_KM_Testates.Where(
                            ci => ci.idMonitor != IDMonitor && ci.idComanda == idcomanda);

                    if (!TestataChiusa.Any()) continue;

                    var tip = new StringBuilder();
                    var img = new StringBuilder();

                    tip.Append("<p>In concorrenza con: ");
                    img.Append("<img src=\"./img/azzurra.png\" />");

                    foreach (var TestataChiusaMonitor in
                        TestataChiusa.Select(ci => new { Descrizione = ci.PIZ_KM_Monitor.Descrizione })
                            .Distinct())
                    {
                        tip.Append(TestataChiusaMonitor.Descrizione);
                        tip.Append(", ");
                    }
                    // Drops the trailing ", ". Every name appended is followed by ", ", and Any
                    // above ensured at least one.
                    tip.Remove(tip.Length - 2, 2);
                    tip.Append("</p>");


                    // E.g. another monitor "Forno" in state 2 and "Griglia" in state 3 add the
                    // sections "In lavorazione su: Forno" and "Parcheggiata su: Griglia", plus the
                    // alert and park icons after the base icon; names appear in the order the
                    // database returns them.
                    var DaLavorare = TestataChiusa.Where(ci => ci.idStatoRiga == 2);
                    var Parcheggiate = TestataChiusa.Where(ci => ci.idStatoRiga == 3);
                    var Completate = TestataChiusa.Where(ci => ci.idStatoRiga == 4);

                    if (DaLavorare.Any())
                    {
                        var DaLavorareMonitori = DaLavorare.Select(ci => new { Descrizione = ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                        tip.Append("<p>In lavorazione su: ");
                        img.Append("<img src=\"./img/alert.png\" />");
                        foreach (var monitor in DaLavorareMonitori)
                        {
                            tip.Append(monitor.Descrizione);
                            tip.Append(", ");
                        }
                        tip.Remove(tip.Length - 2, 2);
                        tip.Append("</p>");
                    }

                    if (Parcheggiate.Any())
                    {
                        var ParcheggiateMonitori = Parcheggiate.Select(ci => new { Descrizione = ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                        tip.Append("<p>Parcheggiata su: ");
                        img.Append("<img src=\"./img/park.png\" />");
                        foreach (var monitor in ParcheggiateMonitori)
                        {
                            tip.Append(monitor.Descrizione);
                            tip.Append(", ");
                        }
                        tip.Remove(tip.Length - 2, 2);
                        tip.Append("</p>");
                    }

                    // Completed counterparts add tooltip text but no icon.
                    if (Completate.Any())
                    {
                        var CompletateMonitori = Completate.Select(ci => new { Descrizione = ci.PIZ_KM_Monitor.Descrizione }).Distinct();
                        tip.Append("<p>Completata su: ");
                        foreach (var monitor in CompletateMonitori)
                        {
                            tip.Append(monitor.Descrizione);
                            tip.Append(", ");
                        }
                        tip.Remove(tip.Length - 2, 2);
                        tip.Append("</p>");
                    }

                    var triplet = new Triplet();
                    triplet.First = tip.ToString();
                    triplet.Second = img.ToString();
                    // Third carries the box number, so the client can attach the tooltip and icons
                    // to the right box.
                    triplet.Third = testata.Posizione;
                    result.Add(triplet);
                }
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// name is "CLICK_" plus a row ID, e.g. "CLICK_57". The row must belong to a ticket of the
        /// caller's monitor, otherwise UnauthorizedAccessException is thrown. Then
        /// Interop.SetComplete's result is returned with the selector "#CLICK_IMG_57".
        /// </summary>
        [WebMethod]
        public static string SetRead(string name)
        {
            var IDRiga = Convert.ToInt32(name.Replace("CLICK_", ""));
            var user = HttpContext.Current.User.Identity;
            using (var db = new DataClassesRistoPizzaDataContext())
            {
                // The DataContext used for this check is disposed before Interop.SetComplete runs.
                if (!user.IsAuthenticated || !db.PIZ_KM_Righes.Any(ci => ci.ID == IDRiga && ci.PIZ_KM_Testate.idMonitor == Convert.ToInt32(user.Name)))
                    throw new UnauthorizedAccessException();
            }
            var result = Interop.SetComplete(IDRiga);
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Pair { First = result, Second = "#" + name.Replace("CLICK_", "CLICK_IMG_") });
        }

        /// <summary>
        /// name has two parts split on "_", e.g. "120_3". The second must equal the caller's
        /// identity name as text, so "03" is refused for user "3"; both parts go to
        /// Interop.SetAllComplete as integers. A name without "_" throws IndexOutOfRangeException.
        /// Returns {"First":true,"Second":"#ALL_CLICK_120"}.
        /// </summary>
        [WebMethod]
        public static string SetReadAll(string name)
        {
            var split = name.Split(new[] { "_" }, StringSplitOptions.None);
            var user = HttpContext.Current.User.Identity;
            if (!user.IsAuthenticated || split[1] != user.Name)
                throw new UnauthorizedAccessException();
            Interop.SetAllComplete(Convert.ToInt32(split[0]), Convert.ToInt32(split[1]));
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Pair { First = true, Second = "#ALL_CLICK_" + split[0] });
        }

        /// <summary>
        /// name is a ticket ID. Returns an empty string when the ticket is missing or has no
        /// DataOraAggiornamento. Otherwise it builds one HTML paragraph per row inserted after that
        /// time: quantities 2 and -1 of "Margherita" give "&lt;p&gt;+ 2
        /// Margherita&lt;/p&gt;&lt;p&gt;- 1 Margherita&lt;/p&gt;", wrapped as
        /// [{"k":name,"v":html}].
        /// </summary>
        [WebMethod]
        public static string GetNewRows(string name)
        {
            using (var db = new DataClassesRistoPizzaDataContext())
            {
                var IDTestata = Convert.ToInt32(name);
                var testata = db.PIZ_KM_Testates.SingleOrDefault(ci => ci.ID == IDTestata);

                if (testata == null || !testata.DataOraAggiornamento.HasValue) return string.Empty;

                var RigheOrdinate = db.PIZ_KM_Righes.Where(
                        ci =>
                        ci.idTestata == testata.ID &&
                        ci.DataOraInserimento > testata.DataOraAggiornamento);

                var sb = new StringBuilder();
                foreach (var riga in RigheOrdinate)
                {
                    sb.Append("<p>");
                    // A zero quantity falls into the minus branch and prints "- 0".
                    if (riga.Quantita > 0) sb.AppendFormat("+ {0} ", riga.Quantita);
                    else sb.AppendFormat("- {0} ", Math.Abs(riga.Quantita));
                    sb.Append(riga.DescrizioneRiga);
                    sb.Append("</p>");
                }

                var result = new Dictionary<string, string>();
                result.Add(name, sb.ToString());

                return Newtonsoft.Json.JsonConvert.SerializeObject(result.Select(ci => new { k = ci.Key, v = ci.Value }));
            }
        }

        /// <summary>
        /// Page_Load runs before this handler on the timer's postback and has already rebuilt the
        /// list; this only makes sure the panel is sent back.
        /// </summary>
        protected void TimerSx_Tick(object sender, EventArgs e)
        {
            UpdatePanelSX.Update();
        }

        /// <summary>
        /// Switches the left list by redirecting with SX=0 and keeping R only if it parses, e.g.
        /// R=1 gives comande.aspx?SX=0&amp;R=1. The ID value is dropped, so no new ticket opens;
        /// open boxes come back from their saved positions.
        /// </summary>
        protected void btnComandeInserite_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Request.QueryString["R"]) && int.TryParse(Request.QueryString["R"], out IDRiepilogo))
                sb.AppendFormat("&R={0}", IDRiepilogo);

            Response.Redirect("comande.aspx?SX=0" + sb.ToString());
        }

        /// <summary>
        /// Same as the inserted button, with SX=1 (completed).
        /// </summary>
        protected void btnComandeComplete_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Request.QueryString["R"]) && int.TryParse(Request.QueryString["R"], out IDRiepilogo))
                sb.AppendFormat("&R={0}", IDRiepilogo);

            Response.Redirect("comande.aspx?SX=1" + sb.ToString());
        }

        /// <summary>
        /// Same again, with SX=2 (parked).
        /// </summary>
        protected void btnComandeParcheggiate_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Request.QueryString["R"]) && int.TryParse(Request.QueryString["R"], out IDRiepilogo))
                sb.AppendFormat("&R={0}", IDRiepilogo);

            Response.Redirect("comande.aspx?SX=2" + sb.ToString());
        }

        /// <summary>
        /// Returns the SX and R values that parse as a fragment such as "&amp;SX=2&amp;R=1", or an
        /// empty string when neither does; parsing also refreshes both fields.
        /// </summary>
        protected string ExtraInfo()
        {
            StringBuilder sb = new StringBuilder("");
            if (!string.IsNullOrEmpty(Request.QueryString["SX"]) &&
                int.TryParse(Request.QueryString["SX"], out IDPanelSX))
            {
                sb.AppendFormat("&SX={0}", IDPanelSX);
            }

            if (!string.IsNullOrEmpty(Request.QueryString["R"]) && int.TryParse(Request.QueryString["R"], out IDRiepilogo))
                sb.AppendFormat("&R={0}", IDRiepilogo);

            return sb.ToString();
        }

        /// <summary>
        /// Switches the summary to R=0 and keeps SX, e.g. SX=2 gives comande.aspx?R=0&amp;SX=2.
        /// </summary>
        protected void tiketRecapShowAll_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Request.QueryString["SX"]) &&
                int.TryParse(Request.QueryString["SX"], out IDPanelSX))
            {
                sb.AppendFormat("&SX={0}", IDPanelSX);
            }

            Response.Redirect("comande.aspx?R=0" + sb.ToString());
        }

        /// <summary>
        /// Same as show-all, but with R=1.
        /// </summary>
        protected void tiketRecapShowWorking_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Request.QueryString["SX"]) &&
                int.TryParse(Request.QueryString["SX"], out IDPanelSX))
            {
                sb.AppendFormat("&SX={0}", IDPanelSX);
            }

            Response.Redirect("comande.aspx?R=1" + sb.ToString());
        }

        /// <summary>
        /// Clears the forms-authentication ticket, so the next request to this page fails the check
        /// in Page_Load.
        /// </summary>
        protected void ImageButtonExit_OnClick(object sender, ImageClickEventArgs e)
        {
            System.Web.Security.FormsAuthentication.SignOut();
            Response.Redirect("index.aspx");
        }

        /// <summary>
        /// Icon-only form of FixConcorrenza for one ticket. It returns an empty string when no
        /// other monitor holds a ticket with the same idComanda. Otherwise it returns the base
        /// icon, plus the alert and park icons for counterparts in states 2 and 3. IDTestata must
        /// be a boxed int for the cast; any exception, including a missing ticket, also yields an
        /// empty string.
        /// </summary>
        protected string Concorrenza(object IDTestata)
        {

            try
            {
                using (var db = new DataClassesRistoPizzaDataContext())
                {
                    var idcomanda =
                        db.PIZ_KM_Testates.Single(ci => ci.ID == (int)IDTestata).idComanda;

                    var testata =
                        db.PIZ_KM_Testates.Where(
                            ci => ci.idMonitor != Convert.ToInt32(Context.User.Identity.Name) && ci.idComanda == idcomanda);

                    if (!testata.Any()) return string.Empty;

                    var img = new StringBuilder();

                    img.Append("<img src=\"./img/azzurra.png\" />");

                    var DaLavorare = testata.Where(ci => ci.idStatoRiga == 2);
                    var Parcheggiate = testata.Where(ci => ci.idStatoRiga == 3);
                    var Completate = testata.Where(ci => ci.idStatoRiga == 4);

                    if (DaLavorare.Any())
                        img.Append("<img src=\"./img/alert.png\" />");

                    if (Parcheggiate.Any())
                        img.Append("<img src=\"./img/park.png\" />");

                    if (Completate.Any())
                        return img.ToString();

                    return img.ToString();
                }

            }
            catch
            {
                return string.Empty;
            }
        }

        protected void RepeaterRiepilogo_ItemCommand(object source, RepeaterCommandEventArgs e)
        {

        }
    }
}
