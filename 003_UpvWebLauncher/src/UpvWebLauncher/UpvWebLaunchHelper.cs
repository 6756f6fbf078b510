using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using UniversalPlantViewerShared.Utils;
using static UniversalPlantViewerShared.Utils.UriFactory;
using Serilog;

namespace UpvWebLauncher
{
    public class UpvWebLaunchHelper
    {
        public Serilog.ILogger _logger;
        const string KeyUpvWebServicesUrl = @"UpvWebServicesUrl";
        const string KeyUseWeb = @"UseWeb";

        public UpvWebLaunchHelper(Serilog.ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Walks Software, Classes, UPVApi one level at a time and returns null as soon as a level
        /// is missing. Opening a machine-wide key as writable without the needed rights can throw,
        /// so callers wrap this in try/catch.
        /// </summary>
        private RegistryKey GetProtocolRegistryKey(RegistryKey registry, bool writable = false)
        {
            var softwareKey = registry.OpenSubKey(@"Software", writable);
            if (softwareKey == null)
            {
                return null;
            }
            var classesKey = softwareKey.OpenSubKey(@"Classes", writable);
            if (classesKey == null)
            {
                return null;
            }

            return classesKey.OpenSubKey(@"UPVApi", writable);
        }

        public bool ProtocolRegisteredGlobally()
        {
            try
            {
                return GetProtocolRegistryKey(Registry.LocalMachine) != null;
            }
            catch (Exception e)
            {
                _logger.Error($"ProtocolRegisteredGlobally: {e}");
                return false;
            }
        }

        private bool ProtocolRegisteredForUser()
        {
            try
            {
                return GetProtocolRegistryKey(Registry.CurrentUser) != null;
            }
            catch (Exception e)
            {
                _logger.Error($"ProtocolRegisteredGlobally: {e}");
                return false;
            }
        }

        /// <summary>
        /// DeleteSubKeyTree removes the stored URL and UseWeb settings of this user together with
        /// the protocol key. Any exception is only logged.
        /// </summary>
        private void ClearUserRegistration()
        {
            _logger.Information($"Clearing user protocol registration...");
            try
            {
                var softwareKey = Registry.CurrentUser.OpenSubKey(@"Software", true);
                var classesKey = softwareKey?.OpenSubKey(@"Classes", true);
                if (classesKey == null)
                {
                    return;
                }
                classesKey.DeleteSubKeyTree(@"UPVApi");
                _logger.Debug($"User protocol registration was cleared");
            } catch (Exception e)
            {
                _logger.Error($"Clearing user protocol registration failed: {e}");
            }
        }

        //RegistryKey from name
        public RegistryKey GetOrCreateRegistrySubKey(string name)
        {
            // This overload always works in the current user's Classes hive. It throws when
            // Software or Classes cannot be opened for writing, and RegisterProtocolHandler
            // catches that.
            var softwareKey = Registry.CurrentUser.OpenSubKey(@"Software", true);
            if (softwareKey == null)
            {
                throw new ArgumentException(@"Could not open HKEY_CURRENT_USER\Software");
            }

            var classesKey = softwareKey.OpenSubKey(@"Classes", true);
            if (classesKey == null)
            {
                throw new ArgumentException(@"Could not open HKEY_CURRENT_USER\Software\Classes");
            }
            var key = classesKey.OpenSubKey(name, true);
            if (key == null)
                key = classesKey.CreateSubKey(name);
            return key;
        }
        // RegistryKey from parent
        public RegistryKey GetOrCreateRegistrySubKey(string name, RegistryKey parent)
        {
            // The existing key is opened writable because callers set values on it right away.
            var key = parent.OpenSubKey(name, true);
            if (key == null)
                key = parent.CreateSubKey(name);
            return key;
        }

        public bool RegisterProtocolHandler()
        {
            // A per-user UPVApi key would take precedence over the machine-wide one in the merged
            // classes view. Removing it lets the machine-wide handler take effect.
            if(ProtocolRegisteredGlobally())
            {
                if (ProtocolRegisteredForUser())
                {
                    _logger.Information($"Duplicate registration found, clearing user keys");
                    ClearUserRegistration();
                }
                _logger.Information($"Protocol registered globally. Don't register ...");
                // We're all set already for all users
                return true;
            }
            try
            {
                var protocolKey = GetOrCreateRegistrySubKey(@"UPVApi");
                // An empty default value plus the "URL Protocol" value is what marks UPVApi as a
                // URL scheme for the Windows shell.
                protocolKey.SetValue("", "URL:UPVApi Protocol");
                protocolKey.SetValue("URL Protocol", "");
                var shellKey = GetOrCreateRegistrySubKey(@"shell", protocolKey);
                var openKey = GetOrCreateRegistrySubKey(@"open", shellKey);
                var commandKey = GetOrCreateRegistrySubKey(@"command", openKey);
                string existingValue = commandKey.GetValue(null) as string;
                string upvApiExe = null;
                if (!string.IsNullOrEmpty(existingValue))
                {
                    // For a command such as "\"C:\\x\\UPVApi.exe\" -model \"%1\"", the text before
                    // " -model" is taken as the executable path. An index of 0 or -1 means no
                    // usable path, so the value is rewritten.
                    var index1 = existingValue.IndexOf(" -model", StringComparison.OrdinalIgnoreCase);
                    // check UPVApi.exe
                    if (index1 > 0)
                    {
                        var existingPath = existingValue.Substring(0, index1).Trim();
                        // The path is checked both as stored and with its quotes removed, so
                        // quoted and unquoted paths are both accepted.
                        if (File.Exists(existingPath) || File.Exists(existingPath.Trim(new char[] { '"' })))
                        {
                            upvApiExe = existingPath;
                            _logger.Debug($"Found working path from previous call: {upvApiExe}");
                        }
                        else
                        {
                            _logger.Warning($"Current path will be updated as it does not exist any longer: {existingPath}");
                        }
                    }
                }
                // The command and icon are written only when no existing executable was found, so
                // a working target already in the command is kept. The new command launches this
                // program with the clicked link as -model.
                if (string.IsNullOrEmpty(upvApiExe))
                {
                    commandKey.SetValue("",
                        $"\"{System.Windows.Forms.Application.ExecutablePath}\" -model \"%1\"");
                    var iconKey = GetOrCreateRegistrySubKey(@"DefaultIcon", protocolKey);
                    iconKey.SetValue("", $"\"{Assembly.GetEntryAssembly().Location}\"");
                }
                     
                return true;
            }
            catch (Exception e)
            {
                _logger.Error($"RegisterProtocolHandler: {e}");
            }

            return false;
        }

        public string GetUpvWebServicesUrl()
        {
            try
            {
                // The current user's value wins. The machine-wide hive is consulted only when the
                // user's hive has no non-null value.
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    var urlKey = GetProtocolRegistryKey(registry, false)?.OpenSubKey(KeyUpvWebServicesUrl, false);

                    if (urlKey != null)
                    {
                        var result = urlKey.GetValue(null, null) as string;
                        if (result != null)
                            return result;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error($"GetUpvWebServicesUrl: {e}");
            }

            // An empty string means "not configured", and LaunchBrowserBasedViewing treats it as a
            // reason not to launch.
            return String.Empty;
        }

        public bool GetUseWeb()
        {
            try
            {
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    // The first hive that has a UseWeb subkey decides, even if its value is
                    // missing.
                    var useWebKey = GetProtocolRegistryKey(registry, false)?.OpenSubKey(KeyUseWeb, false);

                    if (useWebKey != null)
                        return Convert.ToBoolean(useWebKey.GetValue(null) ?? "false");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{e}");
            }
        
            return false;
        }

        /// <summary>
        /// Returns null on success or an error message for the form. Both settings are written only
        /// into the first hive that already has the protocol key, and then the method returns.
        /// </summary>
        public string UpdateRegistry(string url, bool useWeb)
        {
            RegistryKey failedOnKey = null;
            try
            {
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    // Remembers the hive being tried so the message names it. When neither hive
                    // has the key it names the machine-wide one, the last tried.
                    failedOnKey = registry;
                    var protocolKey = GetProtocolRegistryKey(registry, true);
                    if (protocolKey != null)
                    {
                        var urlKey = GetOrCreateRegistrySubKey(KeyUpvWebServicesUrl, protocolKey);
                        urlKey.SetValue(null, url);
                        var useWebKey = GetOrCreateRegistrySubKey(KeyUseWeb, protocolKey);
                        useWebKey.SetValue(null, useWeb);

                        return null;
                    } 
                }

                // Reached only when neither hive has a UPVApi key. Writing machine-wide without
                // rights lands in the catch instead.
                return $"Cannot write to registry {failedOnKey}";
            }
            catch (Exception e)
            {
                _logger.Error($"Error while writing to registry {failedOnKey}: {e}");
                return $"Error while writing to registry {failedOnKey}: {e.Message}";
            }
        }

        public bool LaunchBrowserBasedViewing(string model, string command)
        {
            string upvWebUrl = GetUpvWebServicesUrl();
            // Browser viewing needs both a stored URL and the UseWeb flag. Otherwise false tells
            // the caller to show its error.
            if (string.IsNullOrEmpty(upvWebUrl) || !GetUseWeb())
                return false;
            Process p = new Process();
            try
            {
                // Shell execution passes the URL to the default browser instead of running it as a
                // program.
                p.StartInfo.UseShellExecute = true;
                // Url machen
                var modelUri = BuildWebServicesModelUri(model);
                var url = $"{upvWebUrl}/upvapi/open?modelPath={modelUri}";


                // Base64 can contain '+', '/' and '=', so it is escaped as a query value. A
                // null command throws inside the try block.
                url = $"{url}&commands={Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(command)))}";

                p.StartInfo.FileName = url;
                _logger.Debug($"Launching model {modelUri} on {upvWebUrl}");
                p.Start();
            }
            catch (Exception e)
            {
                _logger.Error($"cannot launch model {model} {e}");
            }

            // Once the settings check passes, true is returned whether or not starting the browser
            // succeeded. Failures appear only in the log.
            return true;
        }
    }
}
