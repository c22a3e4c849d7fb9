/*
 * Automatically closes the cafe session once a day at a configured time of day. The plugin
 * constructor starts one shared SessionChecker and keeps it on a stack, which it disposes when the
 * plugin is disposed. SessionChecker works out the next closing moment from persisted settings. It
 * then runs a timer that, once that moment has passed, settles or deletes open orders, closes open
 * personal sessions and closes the cafe session. After a close, or on finding the session already
 * closed, it moves the closing moment forward one day and saves it.
 */
using System;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api;
using Brarovo.Front.Api.CloseSessionPlugin.Properties;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Organization.Sections;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Editors;
using Brarovo.Front.Api.Editors.Stubs;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;

namespace Brarovo.Front.Api.CloseSessionPlugin
{
    [PluginLicenseModuleId(21016318)]
    public class CloseSessionPlugin : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Holds everything the plugin must release; Dispose pops them, so they are released in
        /// reverse order of registration.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        /// <summary>
        /// Pops until empty, so a second call finds nothing left to dispose.
        /// </summary>
        public void Dispose()
        {
            while (subscriptions.Count > 0)
            {
                var subscription = subscriptions.Pop();
                subscription.Dispose();
            }
        }

        /// <summary>
        /// Any failure while starting is logged rather than thrown, so the plugin still loads even
        /// if the checker did not start.
        /// </summary>
        public CloseSessionPlugin()
        {
            try
            {
                subscriptions = new Stack<IDisposable>();

                SessionChecker.Instance.Start();
                subscriptions.Push(SessionChecker.Instance);
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.ToString());
            }
        }
    }
    public class SessionChecker : IDisposable, IHostedService
    {
        private static SessionChecker _instance;
        private Timer timer;
        private bool started;
        /// <summary>
        /// Next moment at which a close is attempted; it advances by whole days and is written back
        /// to settings after every attempt.
        /// </summary>
        private DateTime close_time;

        public void Dispose()
        {
            timer?.Dispose();
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            Start();
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            Dispose();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Taken by every timer callback so that two ticks never run the close sequence at the same
        /// time, even if a tick outlasts the interval.
        /// </summary>
        public object lock_object = new object();

        /// <summary>
        /// Private so that the only instance is the one created by Instance.
        /// </summary>
        private SessionChecker()
        {
        }

        /// <summary>
        /// Both the plugin constructor and StartAsync call this, and the started flag makes every
        /// call after the first do nothing.
        /// </summary>
        public void Start()
        {
            if (started) return;
            started = true;

            timer?.Dispose();

            var saved_time = Settings.Default.close_time;
            // Recomputes when the configured time differs from the one recorded at the last start,
            // or when the saved moment is over 24 hours in the past. Example with time 23:30: a
            // saved moment of 23:30 two days ago gives today 23:30. A saved moment of yesterday
            // 23:30, checked at 10:00, is only 10.5 hours old, so it is kept and the first tick
            // tries to close.
            if (Settings.Default.current_time != Settings.Default.time || (saved_time <= DateTime.Now && (DateTime.Now.Subtract(saved_time).TotalHours) > 24))
            {
                close_time = DateTime.Now.Date.Add(Settings.Default.time);

                Settings.Default.close_time = close_time;
                Settings.Default.Save();
            }
            else close_time = saved_time;

            // Records the time used now, so that the next start can detect a change to the
            // configured time.
            Settings.Default.current_time = Settings.Default.time;
            Settings.Default.Save();

            // The first tick comes one interval after start, and ticks then repeat every interval.
            timer = new System.Threading.Timer(timer_callback, null, Settings.Default.interval, Settings.Default.interval);
        }
        private void timer_callback(Object state)
        {
            lock (lock_object)
            {
                // Before the closing moment a tick only takes the lock and returns. This return is
                // outside the try, so nothing is saved here.
                if (DateTime.Now < close_time) return;
                try
                {
                    PluginContext.Log.Info("Trying to close session");

                    var cashRegistrators = PluginContext.Operations.GetCashRegisterInfos();
                    bool sessionOpened = false;
                    // The session counts as open if any cash register has a cafe session.
                    if (cashRegistrators != null)
                        foreach (var cashRegisterInfo in cashRegistrators)
                        {
                            var cafeSession = PluginContext.Operations.TryGetCafeSessionByCashRegister(cashRegisterInfo);
                            if (cafeSession != null)
                            {
                                sessionOpened = true;
                                PluginContext.Log.InfoFormat("Session number: {0}, open_time: {1}", cafeSession.Number, cafeSession.OpenTime);
                            }
                        }
                    if (sessionOpened == false)
                    {
                        PluginContext.Log.Info("Session already closed");

                        close_time = close_time.AddDays(1);//если закрыта - на следующий день

                        return;
                    }

                    var orders = PluginContext.Operations.GetOrders(false, false);
                    // Only orders in the New or Bill state are handled; orders in any other state
                    // are left alone.
                    orders = orders.Where(a => a.Status == OrderStatus.New || a.Status == OrderStatus.Bill).ToArray();
                    foreach (var order in orders)
                    {
                        // An order with a positive sum has its printed bill cancelled and gets a
                        // flexible discount for its whole sum, then it is paid. A failure is
                        // logged for that order alone and the loop continues. An order whose sum
                        // is zero or less is deleted instead.
                        if (order.ResultSum > 0)
                        {
                            try
                            {
                                PluginContext.Log.InfoFormat("Cannot close session. Order {0}, Table: {1}, OpenTime: {2}, Sum: {3}", order.Number, string.Join(", ", order.Tables.Select(a => a.Number.ToString())), order.OpenTime.ToString(), order.ResultSum);
                                var discount_type = PluginContext.Operations.GetDiscountTypes().FirstOrDefault(a => a.Name == Settings.Default.close_discount_type);

                                PluginContext.Log.Info("Add discount for sum: " + order.ResultSum);
                                if (order.Status == OrderStatus.Bill)//if print - cancel
                                    PluginContext.Operations.CancelBill(PluginContext.Operations.AuthenticateByPin(Settings.Default.pin), PluginContext.Operations.GetOrderById(order.Id));
                                PluginContext.Operations.AddFlexibleSumDiscount(order.ResultSum, discount_type, PluginContext.Operations.GetOrderById(order.Id), PluginContext.Operations.AuthenticateByPin(Settings.Default.pin));
                                PluginContext.Operations.PayOrder(PluginContext.Operations.AuthenticateByPin(Settings.Default.pin), PluginContext.Operations.GetOrderById(order.Id), null);
                            }
                            catch (Exception ex)
                            {
                                PluginContext.Log.Error(ex.ToString());
                            }
                        }
                        else PluginContext.Operations.DeleteOrder(PluginContext.Operations.AuthenticateByPin(Settings.Default.pin), order);
                    }

                    // One set of credentials, from the configured PIN, is used to close the
                    // personal sessions and then the cafe session.
                    var credentials = PluginContext.Operations.AuthenticateByPin(Settings.Default.pin);
                    var cashier = PluginContext.Operations.GetUser(credentials);

                    //закрытие смен пользователей
                    var users = PluginContext.Operations.GetUsers().Where(a => a.IsSessionOpen);

                    // Personal sessions are closed before the cafe session is closed.
                    foreach (var user in users)
                        PluginContext.Operations.ClosePersonalSession(credentials, user);

                    PluginContext.Operations.CloseCafeSession(credentials);

                    PluginContext.Log.Info("Session closed");
                    PluginContext.Operations.AddNotificationMessage("Cafe session closed", "CloseSessionPlugin");
                    close_time = close_time.AddDays(1);//после закрытия - на следующий день
                }
                catch (ConstraintViolationException cvex)
                {
                    PluginContext.Operations.AddWarningMessage("Cannot close session.", "CloseSession");
                    // A constraint violation reporting an already closed session counts as done
                    // and moves to the next day. Any other violation leaves close_time as it is,
                    // so the next tick tries again.
                    if (cvex.Message.ToLower().Contains("already close"))//it's just already closed, but before closing - force to close
                    {
                        close_time = close_time.AddDays(1);//после закрытия - на следующий день
                        PluginContext.Log.Info(cvex.Message);
                    }
                    else
                        PluginContext.Log.Error(cvex.ToString());
                }
                catch (Exception ex)
                {
                    // Any other failure also leaves close_time unchanged, so the close is retried
                    // on each tick.
                    PluginContext.Operations.AddWarningMessage("Cannot close session.", "CloseSession");
                    PluginContext.Log.Error(ex.ToString());
                }
                finally
                {
                    // Runs after every attempt that got past the time check, including the early
                    // return for an already closed session, so the saved moment always matches the
                    // in-memory one.
                    Settings.Default.close_time = close_time;
                    Settings.Default.Save();
                }
            }
        }
        /// <summary>
        /// Makes the order's payment of the given type equal sum. An existing payment is deleted
        /// when sum is zero and resized otherwise. A missing one is added only when sum is
        /// non-zero. When sum is zero and no such payment exists, nothing happens. Every change
        /// goes into one edit session, submitted with credentials from the configured PIN.
        /// </summary>
        public static void SetType(IPaymentType type, Guid orderId, decimal sum, decimal min, decimal max, IOperationService operations)
        {
            var order = PluginContext.Operations.GetOrderById(orderId);

            var session = operations.CreateEditSession();
            var payment = order.Payments.FirstOrDefault(a => a.Type.Id == type.Id);
            if (payment != null)
            {
                if (sum == 0)
                {
                    PluginContext.Log.InfoFormat("Delete type {0}", payment.Type.Name);
                    session.DeletePaymentItem(payment, order);
                }
                else
                {
                    PluginContext.Log.InfoFormat("Change type {0}", payment.Type.Name);
                    session.ChangePaymentItemSum(sum, min, max, payment, order);
                }
                operations.SubmitChanges(operations.AuthenticateByPin(Settings.Default.pin), session);
                return;
            }
            if (sum != 0)
            {
                PluginContext.Log.InfoFormat("add type {0}", JsonConvert.SerializeObject(type, new JsonSerializerSettings()
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                }));

                // The new item is added as a write-off with ratio 1, then resized so that the min
                // and max bounds are applied to it as well.
                var id = session.AddPaymentItem(sum, new WriteoffPaymentItemAdditionalData()
                {
                    Ratio = 1,
                    Reason = "Jane Doe"
                }, type, order);
                session.ChangePaymentItemSum(sum, min, max, id, order);
                operations.SubmitChanges(operations.AuthenticateByPin(Settings.Default.pin), session);
            }
        }
        /// <summary>
        /// Creates the single instance on first access and returns that same instance afterwards.
        /// </summary>
        public static SessionChecker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionChecker();
                }
                return _instance;
            }
        }
    }
}
