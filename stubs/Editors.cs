// A stand-in for the host's API: edit sessions, which queue changes to orders until they are submitted.
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors
{
    /// <summary>Nothing changes before IOperationService.SubmitChanges applies the queued changes in order.</summary>
    public class EditSession
    {
        internal List<Action> Changes { get; } = new List<Action>();

        public void DeletePaymentItem(IPaymentItemStub item, Order order)
        {
            Changes.Add(() => order.Payments.RemoveAll(a => a.Id == item.Id));
        }

        public void ChangePaymentItemSum(decimal sum, decimal minSum, decimal maxSum, IPaymentItemStub item, Order order)
        {
            Changes.Add(() =>
            {
                var payment = order.Payments.Single(a => a.Id == item.Id);
                payment.Sum = sum;
                payment.MinSum = minSum;
                payment.MaxSum = maxSum;
            });
        }

        public IPaymentItemStub AddPaymentItem(decimal sum, WriteoffPaymentItemAdditionalData additionalData, IPaymentType type, Order order)
        {
            var payment = new PaymentItem
            {
                Id = Guid.NewGuid(),
                Type = new PaymentType { Id = type.Id, Name = type.Name },
                Sum = sum,
                AdditionalData = additionalData
            };
            Changes.Add(() => order.Payments.Add(payment));
            return payment;
        }
    }
}

namespace Brarovo.Front.Api.Editors.Stubs
{
    /// <summary>A payment item as an edit session names it, before or after it is submitted.</summary>
    public interface IPaymentItemStub
    {
        Guid Id { get; }
    }
}
