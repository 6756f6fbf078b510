using System;
using System.IO;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Forms;
using Serilog;
using Serilog.Events;
using Universal_Plant_Viewer_Launcher;
using static UniversalPlantViewerShared.Utils.ApiCommandHelper;
using static UniversalPlantViewerShared.Utils.UriFactory;
using Serilog.Extensions.Hosting;

namespace UpvWebLauncher
{
    static class Program
    {
        private const int LogFileSizeLimitBytes = 100000;
        private const int LogFileCount = 2;

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string logFilePath = Path.Combine(Path.GetTempPath(), "UpvWebLauncher.log");
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(logFilePath, LogEventLevel.Verbose, "{Timestamp:u} [{Level}] {Message}{NewLine}{Exception}", fileSizeLimitBytes: LogFileSizeLimitBytes, rollOnFileSizeLimit: true, retainedFileCountLimit: LogFileCount)
                .CreateLogger();
                Log.Debug("Started with arguments: " + string.Join(" ", args));

            // The launch helper is a singleton that receives the Serilog logger registered here.
            // UseSerilog also supplies the ILogger<Form1> that the form needs.
            using var serviceScope = new HostBuilder()
                .ConfigureServices((hostContext, services) =>
                {
                    services.AddSingleton<UpvWebLaunchHelper>();
                    services.AddSingleton<Serilog.ILogger>(Log.Logger);
                    services.AddScoped<Form1>();
                })
                .UseSerilog()
                .Build().Services
                .CreateScope();
            var serviceProvider = serviceScope.ServiceProvider;
                
            try
            {
                if (args.Length > 0)
                {
                    var commandLineHelper = new CommandLineHelper(args);
                    var splittedQuery = ParseQuery(StripAPIProtocol(commandLineHelper.ModelPath));
                    // A trailing slash that the browser or shell added to the link is removed
                    // before the path is used.
                    var modelPath = splittedQuery.Model.TrimEnd('/');
                    var webLauncher = serviceProvider.GetRequiredService<UpvWebLaunchHelper>();
                    if (webLauncher.LaunchBrowserBasedViewing(modelPath, splittedQuery.Condition))
                        Log.Debug("Successfully launched URL");
                    else
                    {
                        var msg = @"Cannot launch locally! Either check your configuration or run UniversalPlantViewer";
                        Log.Error(msg);
                        MessageBox.Show(msg, "Launch Error", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    }
                }
                else
                {
                    Application.SetHighDpiMode(HighDpiMode.SystemAware);
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    var webLauncher = serviceProvider.GetRequiredService<UpvWebLaunchHelper>();
                    // Registration runs every time the form is opened interactively. Its result is
                    // not checked before the form is shown.
                    webLauncher.RegisterProtocolHandler();
                    Log.Debug("Success");
                    Application.Run(serviceProvider.GetRequiredService<Form1>());
                }   
            }
            catch (Exception e)
            {
                Log.Error(e, "Error occurred");
            }
        }
    }
}
