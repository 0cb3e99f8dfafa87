/*
 * Runs as a hosted background service that logs when it starts, then idles in five-second delays
 * until the host cancels the stopping token.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using static galdevel.ClassEnums;

namespace galdevel
{
    public class galdevelService : BackgroundService
    {
        public ILogger Logger { get; set; }
        public galdevelService(ILoggerFactory loggerFactory)
        {
            this.Logger = loggerFactory.CreateLogger<galdevelService>();
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {

            Logger.LogInformation("galdevelservice is Starting");

            // This callback logs as soon as the host requests shutdown, even while the loop is
            // still waiting inside Task.Delay.
            stoppingToken.Register(() =>
                {
                    Logger.LogInformation("galdevelservice is stopping");
                });

            while (!stoppingToken.IsCancellationRequested)
            {
                await Task.Delay(TimeSpan.FromSeconds(5), stoppingToken);
            }

            Logger.LogInformation("ServiceA has stopped.");
        }
    }

}
