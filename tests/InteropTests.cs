/*
 * Checks the completion rules of Interop.SetComplete and Interop.SetAllComplete. Each test builds
 * rows with Db, calls Interop once or twice, then reads RigaCompletata and DataOraCompletamento
 * back row by row. Every test makes its own monitors and fresh comanda numbers, so rows from other
 * tests share neither monitor nor order.
 */
using System;
using Xunit;

namespace KitchenMonitor.Tests
{
    /// <summary>The rules behind marking dishes done (Interop), run on the database through LINQ to SQL.</summary>
    public class InteropTests
    {
        [Fact]
        public void SetCompleteTogglesTheLineAndItsEditableTwinsOfTheSameOrder()
        {
            var monitor = Db.Monitor("Interop 1");
            var order = Db.Order(monitor, Db.NewComanda(), 2, 1);
            var other = Db.Order(monitor, Db.NewComanda(), 2, 2);
            // line and twin share order, dish and index. locked shares them too but is not
            // editable, otherIndex differs only by index and otherOrder only by order, so only
            // twin may follow line.
            var line = Db.Line(order, "Lasagne", 10, index: 1);
            var twin = Db.Line(order, "Lasagne", 10, index: 1);
            var locked = Db.Line(order, "Lasagne", 10, index: 1, editable: false);
            var otherIndex = Db.Line(order, "Pizza", 11, index: 2);
            var otherOrder = Db.Line(other, "Lasagne", 10, index: 1);

            Assert.True(Interop.SetComplete(line));
            Assert.True((bool)Db.Line(line, "RigaCompletata"));
            Assert.IsType<DateTime>(Db.Line(line, "DataOraCompletamento"));
            Assert.True((bool)Db.Line(twin, "RigaCompletata"));
            Assert.False((bool)Db.Line(locked, "RigaCompletata"));
            Assert.False((bool)Db.Line(otherIndex, "RigaCompletata"));
            Assert.False((bool)Db.Line(otherOrder, "RigaCompletata"));

            // A second call on the same line undoes the first: it returns false and clears the
            // flag and the completion time on both line and twin.
            Assert.False(Interop.SetComplete(line));
            Assert.False((bool)Db.Line(line, "RigaCompletata"));
            Assert.Equal(DBNull.Value, Db.Line(line, "DataOraCompletamento"));
            Assert.False((bool)Db.Line(twin, "RigaCompletata"));
            Assert.Equal(DBNull.Value, Db.Line(twin, "DataOraCompletamento"));
        }

        [Fact]
        public void SetAllCompleteCompletesTheDishOnlyInOrdersInProgressOnThatMonitor()
        {
            var monitor = Db.Monitor("Interop 2");
            var elsewhere = Db.Monitor("Interop 3");
            var working = Db.Order(monitor, Db.NewComanda(), 2, 1);
            var working2 = Db.Order(monitor, Db.NewComanda(), 2, 2);
            // The state 1 order and the order on the other monitor hold the same dish as the
            // working orders, so they show which orders SetAllComplete leaves out.
            var inserted = Db.Order(monitor, Db.NewComanda(), 1);
            var otherMonitor = Db.Order(elsewhere, Db.NewComanda(), 2, 1);
            var first = Db.Line(working, "Tiramisu", 20);
            var second = Db.Line(working2, "Tiramisu", 20);
            var alreadyDone = Db.Line(working2, "Tiramisu", 20, index: 2, done: true);
            var otherDish = Db.Line(working, "Caffe", 21, index: 2);
            var notStarted = Db.Line(inserted, "Tiramisu", 20);
            var notHere = Db.Line(otherMonitor, "Tiramisu", 20);
            // Read before the call, so the check afterwards proves that a line already done keeps
            // its old completion time instead of getting a new one.
            var doneAt = Db.Line(alreadyDone, "DataOraCompletamento");

            Interop.SetAllComplete(first, monitor);

            Assert.True((bool)Db.Line(first, "RigaCompletata"));
            Assert.True((bool)Db.Line(second, "RigaCompletata"));
            Assert.IsType<DateTime>(Db.Line(second, "DataOraCompletamento"));
            Assert.Equal(doneAt, Db.Line(alreadyDone, "DataOraCompletamento"));
            Assert.False((bool)Db.Line(otherDish, "RigaCompletata"));
            Assert.False((bool)Db.Line(notStarted, "RigaCompletata"));
            Assert.False((bool)Db.Line(notHere, "RigaCompletata"));
        }
    }
}
