/*
 * Calls the page methods of comande.aspx as JSON over HTTP through Browser.PageMethod, with rows
 * made by Db, and checks both the JSON strings they return and the database afterwards. SetRead
 * and SetReadAll get the cookies of a screen logged in with Browser.LoggedIn. The same call from a
 * screen of another monitor must fail and leave the line as it was. The polling methods are called
 * without cookies.
 */
using System;
using Xunit;

namespace KitchenMonitor.Tests
{
    /// <summary>The page methods that comande.aspx's script calls, as JSON over HTTP.</summary>
    public class PageMethodTests
    {
        [Fact]
        public void J12_ClickingALineTogglesItAndAnswersTheIconToChange()
        {
            var monitor = Db.Monitor("Click");
            var order = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now);
            var line = Db.Line(order, "Polpette", 30);
            var screen = Browser.LoggedIn(monitor);

            Assert.Equal("{\"First\":true,\"Second\":\"#CLICK_IMG_" + line + "\"}", Browser.PageMethod("SetRead", "CLICK_" + line, screen));
            Assert.True((bool)Db.Line(line, "RigaCompletata"));
            Assert.Equal("{\"First\":false,\"Second\":\"#CLICK_IMG_" + line + "\"}", Browser.PageMethod("SetRead", "CLICK_" + line, screen));
            Assert.False((bool)Db.Line(line, "RigaCompletata"));

            // Another monitor's screen may not mark this monitor's line.
            Assert.ThrowsAny<Exception>(() => Browser.PageMethod("SetRead", "CLICK_" + line, Browser.LoggedIn(Db.Monitor("Click 2"))));
            Assert.False((bool)Db.Line(line, "RigaCompletata"));
        }

        [Fact]
        public void J13_ClickingASummaryRowCompletesThatDishOnTheMonitor()
        {
            var monitor = Db.Monitor("Tutto");
            var first = Db.Line(Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now), "Arrosto", 31);
            var second = Db.Line(Db.Order(monitor, Db.NewComanda(), 2, 2, DateTime.Now), "Arrosto", 31);

            // SetReadAll takes "<line ID>_<monitor ID>". A screen logged into another monitor gets
            // an error, and the line stays open.
            Assert.ThrowsAny<Exception>(() => Browser.PageMethod("SetReadAll", first + "_" + monitor, Browser.LoggedIn(Db.Monitor("Tutto 2"))));
            Assert.False((bool)Db.Line(first, "RigaCompletata"));

            Assert.Equal("{\"First\":true,\"Second\":\"#ALL_CLICK_" + first + "\"}", Browser.PageMethod("SetReadAll", first + "_" + monitor, Browser.LoggedIn(monitor)));
            Assert.True((bool)Db.Line(first, "RigaCompletata"));
            Assert.True((bool)Db.Line(second, "RigaCompletata"));
        }

        [Fact]
        public void J14_PollingFollowsIconsNewLinesAndOtherMonitors()
        {
            var monitor = Db.Monitor("Sorveglia");
            var comanda = Db.NewComanda();
            var order = Db.Order(monitor, comanda, 2, 3, DateTime.Now.AddMinutes(-10));
            var done = Db.Line(order, "Frittura", 32, 1, done: true);
            var waiting = Db.Line(order, "Zuppa", 33, 2);
            // Vino is inserted 5 minutes ago, after the order was acknowledged 10 minutes ago. The
            // other lines keep the default of 50 minutes ago, so GetNewRows lists only "+ 2 Vino",
            // with its quantity before the name.
            Db.Line(order, "Vino", 34, 3, quantity: 2, inserted: DateTime.Now.AddMinutes(-5));
            // An order with no twin on another monitor sits beside it: FixConcorrenza skips it.
            var quiet = Db.Order(monitor, Db.NewComanda(), 2, 1, DateTime.Now);
            // The same comanda number on monitor Vicino, in state 3, is what FixConcorrenza
            // reports as competing and parked for this order.
            Db.Order(Db.Monitor("Vicino"), comanda, 3);

            // FixAll, GetCurrentTime and GetNewRows take the monitor ID, an empty name and the
            // order ID as their name argument.
            var icons = Browser.PageMethod("FixAll", monitor.ToString());
            Assert.Contains("{\"ID\":" + done + ",\"Status\":\"icona-piatto.png\"}", icons);
            Assert.Contains("{\"ID\":" + waiting + ",\"Status\":\"icona-cuoco.png\"}", icons);
            var changed = Browser.PageMethod("GetCurrentTime", "");
            Assert.Contains("{\"idTestata\":" + order + "}", changed);
            Assert.DoesNotContain("{\"idTestata\":" + quiet + "}", changed);
            Assert.Equal("[{\"k\":\"" + order + "\",\"v\":\"<p>+ 2 Vino</p>\"}]", Browser.PageMethod("GetNewRows", order.ToString()));
            Assert.Equal("[{\"First\":\"<p>In concorrenza con: Vicino</p><p>Parcheggiata su: Vicino</p>\",\"Second\":\"<img src=\\\"./img/azzurra.png\\\" /><img src=\\\"./img/park.png\\\" />\",\"Third\":3}]",
                Browser.PageMethod("FixConcorrenza", monitor.ToString()));
        }
    }
}
