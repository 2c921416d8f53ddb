/*
 * Drives the kitchen monitor pages end to end: each test seeds rows through Db, opens pages
 * through Browser, then checks the rendered HTML and the rows the pages changed. Orders are
 * created with a state number, and the assertions tie it to the pages: 1 inserted, 2 in progress
 * in a box, 3 parked, 4 completed. Click and Get update the page object in place, so later
 * assertions read the result of the last action. Lists is the shared check for whether an order's
 * link appears in a block of HTML.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace KitchenMonitor.Tests
{
    /// <summary>The jobs of index.aspx, comande.aspx and the detail boxes, through the started program.</summary>
    public class PageTests
    {
        /// <summary>
        /// True when the HTML holds a link query "?ID=" followed by the order id as a whole number;
        /// a null block, such as a missing element, counts as empty and gives false.
        /// </summary>
        static bool Lists(string html, int order)
        {
            // The trailing \b keeps ids apart: order 12 matches "?ID=12" but not "?ID=123".
            return Regex.IsMatch(html ?? "", "\\?ID=" + order + "\\b");
        }

        [Fact]
        public void J01_ChoosingAMonitorLogsInAsThatMonitor()
        {
            // The returned monitor id is what the login dropdown uses as the option value.
            var monitor = Db.Monitor("Friggitoria");
            var page = new Browser().Get("index.aspx");
            Assert.Contains("<option value=\"" + monitor + "\">Friggitoria</option>", page.Html);

            // Posts the chosen monitor id in cbMonitor together with the confirm button, as a
            // browser submitting the form would.
            page.Click("btnConferma", "cbMonitor", monitor.ToString(), "btnConferma", "Conferma");

            Assert.Equal("/comande.aspx", page.Url);
            Assert.Contains("<h1>Friggitoria</h1>", page.Html);
        }

        [Fact]
        public void J02_ALinkWithAnExistingMonitorLogsInAndAnUnknownOneStays()
        {
            var monitor = Db.Monitor("Pasticceria");
            var page = new Browser().Get("index.aspx?ID=" + monitor);
            Assert.Equal("/comande.aspx", page.Url);
            Assert.Contains("<h1>Pasticceria</h1>", page.Html);

            // 999999 is taken as an id with no monitor row, so the page stays on the login form
            // with the query string kept.
            page = new Browser().Get("index.aspx?ID=999999");
            Assert.Equal("/index.aspx?ID=999999", page.Url);
            Assert.Contains("id=\"cbMonitor\"", page.Html);
        }

        [Fact]
        public void J03_TheMonitorSeesItsInsertedOrdersAndCountsAndOthersGoToTheLogin()
        {
            var monitor = Db.Monitor("Griglia");
            // Two inserted orders and one parked order for this monitor, plus an inserted order on
            // another monitor, so the list and the counters can be checked against each other.
            var inserted = Db.Order(monitor, Db.NewComanda(), 1);
            var inserted2 = Db.Order(monitor, Db.NewComanda(), 1);
            var parked = Db.Order(monitor, Db.NewComanda(), 3);
            var elsewhere = Db.Order(Db.Monitor("Altro"), Db.NewComanda(), 1);

            var page = Browser.LoggedIn(monitor);

            Assert.Contains("<h1>Griglia</h1>", page.Html);
            var list = page.Element("UpdatePanelSX");
            Assert.Contains("<h2>Inserite</h2>", list);
            Assert.True(Lists(list, inserted) && Lists(list, inserted2));
            // The default list holds only this monitor's inserted orders: the parked order and the
            // other monitor's order must both be absent.
            Assert.False(Lists(list, parked) || Lists(list, elsewhere));
            Assert.Contains("Inserite (2)", page.Html);
            Assert.Contains("Parcheggiate (1)", page.Html);

            // Asking for comande.aspx from a new Browser that has not chosen a monitor ends on the
            // login page.
            Assert.StartsWith("/index.aspx", new Browser().Get("comande.aspx").Url);
        }

        [Fact]
        public void J04_TheListSwitchesBetweenInsertedCompletedAndParked()
        {
            var monitor = Db.Monitor("Cucina fredda");
            var inserted = Db.Order(monitor, Db.NewComanda(), 1);
            var parked = Db.Order(monitor, Db.NewComanda(), 3);
            var completed = Db.Order(monitor, Db.NewComanda(), 4);
            var page = Browser.LoggedIn(monitor);

            // Each list button reloads the page with its own query, and the left panel then shows
            // only orders in that state.
            page.Click("btnComandeComplete");
            Assert.Equal("/comande.aspx?SX=1", page.Url);
            Assert.Contains("<h2>Completate</h2>", page.Element("UpdatePanelSX"));
            Assert.True(Lists(page.Element("UpdatePanelSX"), completed));
            Assert.False(Lists(page.Element("UpdatePanelSX"), inserted) || Lists(page.Element("UpdatePanelSX"), parked));

            page.Click("btnComandeParcheggiate");
            Assert.Contains("<h2>Parcheggiate</h2>", page.Element("UpdatePanelSX"));
            Assert.True(Lists(page.Element("UpdatePanelSX"), parked));
            Assert.False(Lists(page.Element("UpdatePanelSX"), completed));

            page.Click("btnComandeInserite");
            Assert.Contains("<h2>Inserite</h2>", page.Element("UpdatePanelSX"));
            Assert.True(Lists(page.Element("UpdatePanelSX"), inserted));
        }

        [Fact]
        public void J05_AnOrderOpensInTheFirstFreeBoxUpToMaxSize()
        {
            // The second argument caps this monitor at 4 boxes; positions 1, 3 and 4 are filled
            // with in-progress orders, which leaves only position 2 free.
            var monitor = Db.Monitor("Primi", 4);
            foreach (var position in new[] { 1, 3, 4 })
                Db.Order(monitor, Db.NewComanda(), 2, position, DateTime.Now);
            var opened = Db.Order(monitor, Db.NewComanda(), 1);
            var noRoom = Db.Order(monitor, Db.NewComanda(), 1);

            // Opening an order by id places it in the first free position, so it lands in box 2.
            var page = Browser.LoggedIn(monitor, "comande.aspx?ID=" + opened);

            Assert.Contains("name=\"DetailBoxControl2$HFIDComanda\" value=\"" + opened + "\"", page.Html);
            // Opening moves the order to position 2, sets state 2 and stamps DataOraAggiornamento.
            Assert.Equal(2, Db.Order(opened, "Posizione"));
            Assert.Equal(2, Db.Order(opened, "idStatoRiga"));
            Assert.IsType<DateTime>(Db.Order(opened, "DataOraAggiornamento"));

            // With all 4 positions now taken, this order gets no position and stays inserted.
            page.Get("comande.aspx?ID=" + noRoom);
            Assert.Equal(DBNull.Value, Db.Order(noRoom, "Posizione"));
            Assert.Equal(1, Db.Order(noRoom, "idStatoRiga"));
        }

        [Fact]
        public void J06_ABoxShowsTheOrderAndItsAcknowledgedLinesPerCourse()
        {
            var monitor = Db.Monitor("Secondi");
            // The next free user id is MAX + 1, and COALESCE turns an empty table into id 1.
            var waiter = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(IDUtente), 0) + 1 FROM dbo.tabUtenti"));
            Db.Scalar("INSERT INTO dbo.tabUtenti (IDUtente, Nome) VALUES (@p0, @p1)", waiter, "Giovanni");
            var comanda = Db.NewComanda();
            // The order was last updated ten minutes ago, so lines inserted five minutes ago count
            // as newer than the last acknowledgement.
            var order = Db.Order(monitor, comanda, 2, 1, DateTime.Now.AddMinutes(-10), waiter);
            Db.Line(order, "Bruschetta", 1, 1, course: 0, quantity: 2);
            Db.Line(order, "Bistecca", 2, 2, course: 2);
            // Birra is newer than the order's update time and is left out of the course 2 grid,
            // while Bistecca, with no insertion time, is shown.
            Db.Line(order, "Birra", 3, 3, course: 2, inserted: DateTime.Now.AddMinutes(-5));
            // Acqua is just as new but not editable; it still shows, as a disabled row in the
            // course 1 grid.
            Db.Line(order, "Acqua", 4, 4, course: 1, inserted: DateTime.Now.AddMinutes(-5), editable: false);

            var page = Browser.LoggedIn(monitor);

            // Takes the 300 characters after the first box's content marker, where the header is
            // expected.
            var header = page.Html.Substring(page.Html.IndexOf("DetailBoxControl1_detailContent"), 300);
            Assert.Matches("Sala " + comanda + " - Tavolo " + comanda + "\\s+n. " + comanda + " \\d\\d:\\d\\d\\s+Giovanni", header);
            // The course number picks the grid, so course 0 renders into GridView0 with its
            // quantity first.
            Assert.Matches("<td>2</td><td>Bruschetta</td><td><span class=\"click\" id='CLICK_\\d+'><img id='CLICK_IMG_\\d+' src='img/icona-cuoco.png'", page.Element("DetailBoxControl1_GridView0"));
            Assert.Contains("Bistecca", page.Element("DetailBoxControl1_GridView2"));
            Assert.DoesNotContain("Birra", page.Element("DetailBoxControl1_GridView2"));
            Assert.Matches("<tr class=\"entry disabled\">\\s*<td>1</td><td>Acqua</td>", page.Element("DetailBoxControl1_GridView1"));
        }

        [Fact]
        public void J07_AcknowledgingShowsTheNewLines()
        {
            var monitor = Db.Monitor("Contorni");
            var order = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now.AddMinutes(-10));
            Db.Line(order, "Patate", 5, inserted: DateTime.Now.AddMinutes(-5));
            var page = Browser.LoggedIn(monitor);
            Assert.Null(page.Element("DetailBoxControl1_GridView0"));

            // Acknowledging posts the button with its caption as the form value.
            page.Click("DetailBoxControl1$btnConfermaLetturaModifiche", "DetailBoxControl1$btnConfermaLetturaModifiche", "Letto");

            Assert.Contains("Patate", page.Element("DetailBoxControl1_GridView0"));
            // Acknowledging moves the order's update time to now, which is why the hidden Patate
            // line now appears.
            Assert.True((DateTime)Db.Order(order, "DataOraAggiornamento") > DateTime.Now.AddMinutes(-1));

            // The order is parked from a second screen of the monitor; acknowledging on this stale
            // screen finds no order in the box and just shows it freed.
            Browser.LoggedIn(monitor).Click("DetailBoxControl1$btnConfermaParcheggiata");
            page.Click("DetailBoxControl1$btnConfermaLetturaModifiche", "DetailBoxControl1$btnConfermaLetturaModifiche", "Letto");
            // A box holding no order carries -1 in its hidden order field.
            Assert.Contains("name=\"DetailBoxControl1$HFIDComanda\" value=\"-1\"", page.Html);
        }

        [Fact]
        public void J08_CompletingAnOrderFreesTheBoxAndCompletesItsEditableLines()
        {
            var monitor = Db.Monitor("Dolci");
            var order = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now);
            // One editable line and one locked line, so completion can be checked for each.
            var line = Db.Line(order, "Cannolo", 6, 1, quantity: 3);
            var locked = Db.Line(order, "Sorbetto", 7, 2, editable: false);
            var page = Browser.LoggedIn(monitor);
            Assert.Contains("3 Cannolo", page.Element("UpdatePanelRiepilogo"));

            page.Click("DetailBoxControl1$btnConfermaComplete");

            // Completing sets state 4 and clears the position; only the editable line is marked
            // completed.
            Assert.Equal(4, Db.Order(order, "idStatoRiga"));
            Assert.Equal(DBNull.Value, Db.Order(order, "Posizione"));
            Assert.True((bool)Db.Line(line, "RigaCompletata"));
            Assert.False((bool)Db.Line(locked, "RigaCompletata"));
            Assert.Contains("name=\"DetailBoxControl1$HFIDComanda\" value=\"-1\"", page.Html);
            // The summary drops Cannolo once its order leaves the in-progress state.
            Assert.DoesNotContain("Cannolo", page.Element("UpdatePanelRiepilogo"));
        }

        [Fact]
        public void J09_ParkingAnOrderFreesTheBox()
        {
            var monitor = Db.Monitor("Pizze");
            var order = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now);
            var page = Browser.LoggedIn(monitor);

            page.Click("DetailBoxControl1$btnConfermaParcheggiata");

            Assert.Equal(3, Db.Order(order, "idStatoRiga"));
            Assert.Equal(DBNull.Value, Db.Order(order, "Posizione"));
            // Parking sets state 3 and clears the position; the parked counter then reads 1.
            Assert.Contains("Parcheggiate (1)", page.Html);
        }

        [Fact]
        public void J10_TheSameOrderOnOtherMonitorsIsShownWithTheirState()
        {
            var monitor = Db.Monitor("Antipasti");
            var comanda = Db.NewComanda();
            // One order number on four monitors: in progress here and on Banco, parked on Bar,
            // completed on Forno.
            Db.Order(monitor, comanda, 2, 1, DateTime.Now);
            Db.Order(Db.Monitor("Banco"), comanda, 2);
            Db.Order(Db.Monitor("Bar"), comanda, 3);
            Db.Order(Db.Monitor("Forno"), comanda, 4);
            var waiting = Db.NewComanda();
            // A second order number, inserted here but in progress on Piastra, to check the icons
            // shown in the list.
            Db.Order(monitor, waiting, 1);
            Db.Order(Db.Monitor("Piastra"), waiting, 2);

            var page = Browser.LoggedIn(monitor);

            var state = page.Element("DetailBoxControl1_ltOtherState");
            // The alternation accepts the three other monitors in any order, since the test does
            // not fix the listing order.
            Assert.Matches("<p>In concorrenza con: (Banco|Bar|Forno), (Banco|Bar|Forno), (Banco|Bar|Forno)</p>", state);
            Assert.Contains("<p>In lavorazione su: Banco</p><p>Parcheggiata su: Bar</p><p>Completata su: Forno</p>", state);
            Assert.Equal("<img src=\"./img/azzurra.png\" /><img src=\"./img/alert.png\" /><img src=\"./img/park.png\" />", page.Element("DetailBoxControl1_lbStatoConcorrenza"));
            Assert.Contains("<img src=\"./img/azzurra.png\" /><img src=\"./img/alert.png\" /></p>", page.Element("UpdatePanelSX"));
        }

        [Fact]
        public void J11_TheSummaryTotalsDishesOfOrdersInProgressOrInserted()
        {
            var monitor = Db.Monitor("Riepilogo");
            var working = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now);
            var working2 = Db.Order(monitor, Db.NewComanda(), 2, 2, DateTime.Now);
            var inserted = Db.Order(monitor, Db.NewComanda(), 1);
            // Gnocchi adds 2 + 1 = 3 across both in-progress orders; Risotto adds 1 + (-1) = 0 and
            // drops out; Insalata belongs to an inserted order.
            Db.Line(working, "Gnocchi", 8, quantity: 2);
            Db.Line(working2, "Gnocchi", 8, quantity: 1);
            Db.Line(working, "Risotto", 9, 2, quantity: 1);
            Db.Line(working, "Risotto", 9, 2, quantity: -1);
            Db.Line(inserted, "Insalata", 10);
            var page = Browser.LoggedIn(monitor);

            var summary = page.Element("UpdatePanelRiepilogo");
            Assert.Matches("<p id='ALL_CLICK_\\d+' class=\"all-click\">3 Gnocchi</p>", summary);
            Assert.DoesNotContain("Risotto", summary);
            Assert.DoesNotContain("Insalata", summary);

            // R=1 switches the summary to inserted orders, so it shows only Insalata.
            page.Click("tiketRecapShowWorking");
            Assert.Equal("/comande.aspx?R=1", page.Url);
            Assert.Contains("1 Insalata", page.Element("UpdatePanelRiepilogo"));
            Assert.DoesNotContain("Gnocchi", page.Element("UpdatePanelRiepilogo"));
        }

        [Fact]
        public void J15_LoggingOutGoesBackToTheLoginPage()
        {
            var page = Browser.LoggedIn(Db.Monitor("Uscita"));

            // An image button posts its click coordinates as .x and .y fields, so both are sent
            // with it.
            page.Click("ImageButtonExit", "ImageButtonExit.x", "1", "ImageButtonExit.y", "1");

            Assert.Equal("/index.aspx", page.Url);
            // After logging out, comande.aspx sends the same page back to the login page.
            Assert.StartsWith("/index.aspx", page.Get("comande.aspx").Url);
        }
    }
}
