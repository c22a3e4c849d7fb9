/*
 * Runs the close-session plug-in against the in-memory host and checks the state it leaves behind.
 * The first test wires PluginContext to a HostState, fills Settings, creates the plug-in and waits
 * on the host's message list. It expects a first close to be refused with a warning while the
 * "Close" discount type is missing, and a second close to succeed once that type is added under
 * SessionChecker's lock object. The second test calls SessionChecker.SetType directly to add,
 * change and delete one payment.
 */
using System;
using System.Linq;
using System.Threading;
using Brarovo.Front.Api;
using Brarovo.Front.Api.CloseSessionPlugin;
using Brarovo.Front.Api.CloseSessionPlugin.Properties;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

// PluginContext, Settings and the SessionChecker singleton are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class CloseSessionPluginTests
    {
        private static Order NewOrder(OrderStatus status, decimal sum) =>
            new Order { Id = Guid.NewGuid(), Status = status, ResultSum = sum };

        [Fact]
        public void NightlyCloseRetriesARefusalThenSettlesEveryOrderAndClosesTheSession()
        {
            // The expected result, traced through the in-memory host: 450 and 120 can reach
            // ResultSum 0 only by a discount of the whole sum, and the bill of 120 must first be
            // cancelled, since discounts refuse Bill; PayOrder then closes both, because 0 in
            // payments is not below 0; the order of 0 is deleted and the Closed 300 is left alone.
            var orders = new[] { NewOrder(OrderStatus.New, 450), NewOrder(OrderStatus.Bill, 120), NewOrder(OrderStatus.New, 0), NewOrder(OrderStatus.Closed, 300) };
            var state = new HostState
            {
                CashRegisters = { new CashRegisterInfo { Session = new CafeSession { Number = 7 } } },
                Users = { new User { Pin = "1111", IsSessionOpen = true }, new User { Pin = "2222", IsSessionOpen = true } },
            };
            state.Orders.AddRange(orders);
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new InMemoryOperationService(state);
            // user.config outlives a run: start from a schedule that was never saved.
            Settings.Default.Reset();
            Settings.Default["time"] = TimeSpan.Zero;
            Settings.Default["interval"] = TimeSpan.FromMilliseconds(50);
            // Matches the first user's pin, so AuthenticateByPin finds a user instead of refusing
            // with "Unknown pin".
            Settings.Default["pin"] = "1111";
            // No discount type of this name exists yet, which is what makes the first attempt
            // fail.
            Settings.Default["close_discount_type"] = "Close";

            // Nothing else starts the plug-in; the test only waits for the host's messages.
            var plugin = new CloseSessionPlugin();

            // Without the discount type the orders stay open, so the close is refused and kept for the next tick.
            Assert.True(SpinWait.SpinUntil(() => state.Messages.Count > 0, 10000));
            lock (SessionChecker.Instance.lock_object)
            {
                Assert.Equal("Warning from CloseSession: Cannot close session.", state.Messages.Single());
                Assert.NotNull(state.CashRegisters[0].Session);
                // A refused close leaves close_time at today, so the close is tried again.
                Assert.Equal(DateTime.Today, Settings.Default.close_time);
                state.DiscountTypes.Add(new DiscountType { Name = "Close" });
            }
            Assert.True(SpinWait.SpinUntil(() => state.Messages.Count > 1, 10000));
            // Disposed before the assertions below read the final state.
            plugin.Dispose();

            Assert.Equal("Notification from CloseSessionPlugin: Cafe session closed", state.Messages[1]);
            Assert.Equal(new[] { OrderStatus.Closed, OrderStatus.Closed, OrderStatus.Deleted, OrderStatus.Closed }, orders.Select(a => a.Status));
            Assert.Equal(new[] { 0m, 0m, 0m, 300m }, orders.Select(a => a.ResultSum));
            Assert.All(state.Users, a => Assert.False(a.IsSessionOpen));
            Assert.Null(state.CashRegisters[0].Session);
            Assert.Equal(DateTime.Today.AddDays(1), Settings.Default.close_time);

            // The DI host runs the plug-in's own SessionChecker, not a second one.
            Assert.Contains(SessionChecker.Instance, DIContainer.Instance.ServiceHost.Services.GetServices<IHostedService>());
            DIContainer.Instance.Dispose();
        }

        [Fact]
        public void SetTypeAddsChangesAndDeletesAPaymentOfTheType()
        {
            var order = NewOrder(OrderStatus.New, 100);
            var operations = new InMemoryOperationService(new HostState { Users = { new User { Pin = "1111" } }, Orders = { order } });
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = operations;
            var cash = new PaymentType { Id = Guid.NewGuid(), Name = "Cash" };

            SessionChecker.SetType(cash, order.Id, 0, 0, 0, operations);
            Assert.Empty(order.Payments);

            SessionChecker.SetType(cash, order.Id, 100, 10, 500, operations);
            var payment = Assert.Single(order.Payments);
            Assert.Equal((cash.Id, 100m, 10m, 500m), (payment.Type.Id, payment.Sum, payment.MinSum, payment.MaxSum));

            SessionChecker.SetType(cash, order.Id, 80, 0, 80, operations);
            Assert.Equal(80m, Assert.Single(order.Payments).Sum);

            // A sum of 0 for an existing payment deletes it, where at the first call it added
            // nothing.
            SessionChecker.SetType(cash, order.Id, 0, 0, 0, operations);
            Assert.Empty(order.Payments);
        }
    }
}
