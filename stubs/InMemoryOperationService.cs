// A stand-in for the host's API: the host's operations, done on a state held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Exceptions;

namespace Brarovo.Front.Api
{
    public class HostState
    {
        public List<CashRegisterInfo> CashRegisters { get; set; } = new List<CashRegisterInfo>();
        public List<User> Users { get; set; } = new List<User>();
        public List<DiscountType> DiscountTypes { get; set; } = new List<DiscountType>();
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<string> Messages { get; set; } = new List<string>();
    }

    public class InMemoryOperationService : IOperationService
    {
        private readonly HostState state;

        public InMemoryOperationService(HostState state)
        {
            this.state = state;
        }

        private static void Refuse(bool refused, string why)
        {
            if (refused) throw new ConstraintViolationException(why);
        }

        public Credentials AuthenticateByPin(string pin)
        {
            var user = state.Users.FirstOrDefault(a => a.Pin == pin);
            Refuse(user == null, "Unknown pin");
            return new Credentials(user);
        }

        public User GetUser(Credentials credentials) => credentials.User;

        public IEnumerable<User> GetUsers() => state.Users;

        public IEnumerable<CashRegisterInfo> GetCashRegisterInfos() => state.CashRegisters;

        public CafeSession TryGetCafeSessionByCashRegister(CashRegisterInfo cashRegister) => cashRegister.Session;

        /// <summary>Every order: the stand-in is only called with false, false.</summary>
        public IReadOnlyList<Order> GetOrders(bool onlyOpen, bool onlyCurrentSession) => state.Orders.ToArray();

        public Order GetOrderById(Guid id)
        {
            var order = state.Orders.FirstOrDefault(a => a.Id == id);
            Refuse(order == null, "No order " + id);
            return order;
        }

        public void CancelBill(Credentials credentials, Order order)
        {
            Refuse(order.Status != OrderStatus.Bill, "Order " + order.Number + " has no printed bill");
            order.Status = OrderStatus.New;
        }

        public IEnumerable<DiscountType> GetDiscountTypes() => state.DiscountTypes;

        public void AddFlexibleSumDiscount(decimal sum, DiscountType discountType, Order order, Credentials credentials)
        {
            Refuse(discountType == null, "No discount type");
            Refuse(order.Status == OrderStatus.Bill, "Order " + order.Number + " has a printed bill");
            order.ResultSum -= sum;
            order.Discounts.Add(discountType.Name + ": " + sum);
        }

        /// <summary>Pays with the order's own payments; the plug-in hands no further item.</summary>
        public void PayOrder(Credentials credentials, Order order, PaymentItem paymentItem)
        {
            Refuse(order.Payments.Sum(a => a.Sum) < order.ResultSum, "Order " + order.Number + " is not paid in full");
            order.Status = OrderStatus.Closed;
        }

        public void DeleteOrder(Credentials credentials, Order order) => order.Status = OrderStatus.Deleted;

        public void ClosePersonalSession(Credentials credentials, User user) => user.IsSessionOpen = false;

        public void CloseCafeSession(Credentials credentials)
        {
            Refuse(state.CashRegisters.All(a => a.Session == null), "The cafe session is already closed");
            Refuse(state.Orders.Any(a => a.Status == OrderStatus.New || a.Status == OrderStatus.Bill), "Open orders remain");
            foreach (var cashRegister in state.CashRegisters)
                cashRegister.Session = null;
        }

        public void AddNotificationMessage(string message, string source) => AddMessage("Notification", message, source);

        public void AddWarningMessage(string message, string source) => AddMessage("Warning", message, source);

        private void AddMessage(string kind, string message, string source)
        {
            var line = kind + " from " + source + ": " + message;
            Console.WriteLine(line);
            state.Messages.Add(line);
        }

        public EditSession CreateEditSession() => new EditSession();

        public void SubmitChanges(Credentials credentials, EditSession session)
        {
            foreach (var change in session.Changes)
                change();
            session.Changes.Clear();
        }
    }
}
