// A stand-in for the host's API: the plug-in-facing types of the point-of-sale front application.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;

namespace Brarovo.Front.Api
{
    public interface IFrontPlugin
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Error(string message);
    }

    public class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
    }

    /// <summary>Set by the host before it creates a plug-in.</summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
    }

    public interface IOperationService
    {
        Credentials AuthenticateByPin(string pin);
        User GetUser(Credentials credentials);
        IEnumerable<User> GetUsers();
        IEnumerable<CashRegisterInfo> GetCashRegisterInfos();
        CafeSession TryGetCafeSessionByCashRegister(CashRegisterInfo cashRegister);
        IReadOnlyList<Order> GetOrders(bool onlyOpen, bool onlyCurrentSession);
        Order GetOrderById(Guid id);
        void CancelBill(Credentials credentials, Order order);
        IEnumerable<DiscountType> GetDiscountTypes();
        void AddFlexibleSumDiscount(decimal sum, DiscountType discountType, Order order, Credentials credentials);
        void PayOrder(Credentials credentials, Order order, Data.Payments.PaymentItem paymentItem);
        void DeleteOrder(Credentials credentials, Order order);
        void ClosePersonalSession(Credentials credentials, User user);
        void CloseCafeSession(Credentials credentials);
        void AddNotificationMessage(string message, string source);
        void AddWarningMessage(string message, string source);
        EditSession CreateEditSession();
        void SubmitChanges(Credentials credentials, EditSession session);
    }
}

namespace Brarovo.Front.Api.Attributes
{
    /// <summary>Carries the plug-in's licence module number; this stand-in checks no licence.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}

namespace Brarovo.Front.Api.Exceptions
{
    /// <summary>The host's refusal of an operation; the message says why.</summary>
    public class ConstraintViolationException : Exception
    {
        public ConstraintViolationException(string message) : base(message)
        {
        }
    }
}

namespace Brarovo.Front.Api.Extensions
{
    public static class LogExtensions
    {
        public static void InfoFormat(this ILog log, string format, params object[] args) => log.Info(string.Format(format, args));
    }
}
