// A stand-in for the host's API: the data types that the plug-in reads, plain enough to be kept as JSON.
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Data.Common
{
    public class CafeSession
    {
        public int Number { get; set; }
        public DateTime OpenTime { get; set; }
    }
}

namespace Brarovo.Front.Api.Data.Device
{
    public class CashRegisterInfo
    {
        public string Name { get; set; }
        /// <summary>The register's open cafe session, or null.</summary>
        public CafeSession Session { get; set; }
    }
}

namespace Brarovo.Front.Api.Data.Organization.Sections
{
    public class Table
    {
        public int Number { get; set; }
    }
}

namespace Brarovo.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public class DiscountType
    {
        public string Name { get; set; }
    }

    public class Order
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public decimal ResultSum { get; set; }
        public DateTime OpenTime { get; set; }
        public List<Table> Tables { get; set; } = new List<Table>();
        public List<PaymentItem> Payments { get; set; } = new List<PaymentItem>();
        public List<string> Discounts { get; set; } = new List<string>();
    }
}

namespace Brarovo.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
    }

    public class PaymentType : IPaymentType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class PaymentItem : IPaymentItemStub
    {
        public Guid Id { get; set; }
        public PaymentType Type { get; set; }
        public decimal Sum { get; set; }
        public decimal MinSum { get; set; }
        public decimal MaxSum { get; set; }
        public WriteoffPaymentItemAdditionalData AdditionalData { get; set; }
    }

    public class WriteoffPaymentItemAdditionalData
    {
        public decimal Ratio { get; set; }
        public string Reason { get; set; }
    }
}

namespace Brarovo.Front.Api.Data.Security
{
    public class User
    {
        public string Name { get; set; }
        public string Pin { get; set; }
        public bool IsSessionOpen { get; set; }
    }

    public class Credentials
    {
        public Credentials(User user) => User = user;

        public User User { get; }
    }
}
