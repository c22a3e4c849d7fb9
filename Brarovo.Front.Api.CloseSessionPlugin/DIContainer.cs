/*
 * Builds and starts a generic host the first time Instance is read, with the SessionChecker
 * singleton registered as its hosted service, and creates objects whose constructor arguments come
 * from that host's services.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Runtime.CompilerServices;

namespace Brarovo.Front.Api.CloseSessionPlugin
{
    internal class DIContainer : IDisposable
    {
        private bool disposedValue;

        private DIContainer()
        {
            var builder = Host.CreateDefaultBuilder();
            builder.ConfigureServices(RegisterServices);
            ServiceHost = builder.Build();
            // Starting the host here means its hosted services are started as soon as Instance is
            // first read.
            ServiceHost.Start();
        }

        private static DIContainer _instance;
        internal static DIContainer Instance => _instance ?? (_instance = new DIContainer());

        internal IHost ServiceHost { get; private set; }

        private static void RegisterServices(HostBuilderContext context, IServiceCollection services)
        {
            services.AddHostedService(_ => SessionChecker.Instance);
        }

        public T GetService<T>()
        {
            // Each call builds a new T and fills its constructor parameters from the shared host's
            // services, even when T itself is not registered.
            return ActivatorUtilities.CreateInstance<T>(Instance.ServiceHost.Services);
        }
        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            // This flag makes repeated Dispose calls dispose the host only once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    ServiceHost.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
