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
    /// <summary>
    /// Reads and writes the UPVApi protocol keys under Software\Classes and starts browser viewing
    /// from the stored settings.
    /// </summary>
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
        /// Returns null when any level is missing rather than throwing; opening for writing can
        /// still throw on access denial.
        /// </summary>
        private RegistryKey GetProtocolRegistryKey(RegistryKey registry, bool writable = false)
        {
            var nameKey1 = registry.OpenSubKey(@"Software", writable);
            if (nameKey1 == null)
            {
                return null;
            }
            var nameKey2 = nameKey1.OpenSubKey(@"Classes", writable);
            if (nameKey2 == null)
            {
                return null;
            }

            return nameKey2.OpenSubKey(@"UPVApi", writable);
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
                // The message uses the global method's name, so log lines from both checks look
                // the same.
                _logger.Error($"ProtocolRegisteredGlobally: {e}");
                return false;
            }
        }

        private void ClearUserRegistration()
        {
            _logger.Information($"Clearing user protocol registration...");
            try
            {
                var nameKey1 = Registry.CurrentUser.OpenSubKey(@"Software", true);
                var nameKey2 = nameKey1?.OpenSubKey(@"Classes", true);
                if (nameKey2 == null)
                {
                    return;
                }
                // Removes the whole user tree, including the stored URL and UseWeb values.
                nameKey2.DeleteSubKeyTree(@"UPVApi");
                _logger.Debug($"User protocol registration was cleared");
            } catch (Exception e)
            {
                _logger.Error($"Clearing user protocol registration failed: {e}");
            }
        }

        //RegistryKey from name
        public RegistryKey GetOrCreateRegistrySubKey(string name)
        {
            var nameKey1 = Registry.CurrentUser.OpenSubKey(@"Software", true);
            if (nameKey1 == null)
            {
                throw new ArgumentException(@"Could not open HKEY_CURRENT_USER\Software");
            }

            var nameKey2 = nameKey1.OpenSubKey(@"Classes", true);
            if (nameKey2 == null)
            {
                throw new ArgumentException(@"Could not open HKEY_CURRENT_USER\Software\Classes");
            }
            // Opened for writing so the key that is returned can be set by the caller.
            var nameKey3 = nameKey2.OpenSubKey(name, true);
            if (nameKey3 == null)
                nameKey3 = nameKey2.CreateSubKey(name);
            return nameKey3;
        }
        // RegistryKey from parent
        public RegistryKey GetOrCreateRegistrySubKey(string name, RegistryKey parent)
        {
            var nameKey = parent.OpenSubKey(name, true);
            if (nameKey == null)
                nameKey = parent.CreateSubKey(name);
            return nameKey;
        }

        public bool RegisterProtocolHandler()
        {
            // A machine-wide registration wins; a per-user copy would shadow it, so that copy is
            // deleted and nothing is written.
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
                var nameKey = GetOrCreateRegistrySubKey(@"UPVApi");
                nameKey.SetValue("", "URL:UPVApi Protocol");
                nameKey.SetValue("URL Protocol", "");
                var nameKey2 = GetOrCreateRegistrySubKey(@"shell", nameKey);
                var nameKey3 = GetOrCreateRegistrySubKey(@"open", nameKey2);
                var nameKey4 = GetOrCreateRegistrySubKey(@"command", nameKey3);
                string existingValue = nameKey4.GetValue(null) as string;
                string upvApiExe = null;
                if (!string.IsNullOrEmpty(existingValue))
                {
                    // The command is expected in the form `"exe" -model "%1"`; the text before "
                    // -model" is taken as the executable path, and a match at position 0 is
                    // ignored.
                    var index1 = existingValue.IndexOf(" -model", StringComparison.OrdinalIgnoreCase);
                    // check UPVApi.exe
                    if (index1 > 0)
                    {
                        var existingPath = existingValue.Substring(0, index1).Trim();
                        // Checked both with and without quotes because the stored path is normally
                        // quoted.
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
                // The command and icon are rewritten only when no working executable was found, so
                // a valid path set by another installer is kept.
                if (string.IsNullOrEmpty(upvApiExe))
                {
                    nameKey4.SetValue("",
                        $"\"{System.Windows.Forms.Application.ExecutablePath}\" -model \"%1\"");
                    var nameKey5 = GetOrCreateRegistrySubKey(@"DefaultIcon", nameKey);
                    nameKey5.SetValue("", $"\"{Assembly.GetEntryAssembly().Location}\"");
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
                // User settings come before machine settings; the first key with a string value
                // wins, and an empty string is returned when none has one.
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    var nameKey = GetProtocolRegistryKey(registry, false)?.OpenSubKey(KeyUpvWebServicesUrl, false);

                    if (nameKey != null)
                    {
                        var result = nameKey.GetValue(null, null) as string;
                        if (result != null)
                            return result;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error($"GetUpvWebServicesUrl: {e}");
            }

            return String.Empty;
        }

        public bool GetUseWeb()
        {
            try
            {
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    var nameKey = GetProtocolRegistryKey(registry, false)?.OpenSubKey(KeyUseWeb, false);

                    if (nameKey != null)
                        return Convert.ToBoolean(nameKey.GetValue(null) ?? "false");
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{e}");
            }
        
            return false;
        }

        public string UpdateRegistry(string url, bool useWeb)
        {
            RegistryKey failedOnKey = null;
            try
            {
                // Writes only to the first hive that already has the protocol key: the user hive
                // first, then the machine hive, which normally needs elevated rights.
                foreach (var registry in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
                {
                    failedOnKey = registry;
                    var nameKey = GetProtocolRegistryKey(registry, true);
                    if (nameKey != null)
                    {
                        var nameKey2 = GetOrCreateRegistrySubKey(KeyUpvWebServicesUrl, nameKey);
                        nameKey2.SetValue(null, url);
                        var nameKey3 = GetOrCreateRegistrySubKey(KeyUseWeb, nameKey);
                        // A bool is stored as the string "True" or "False", which GetUseWeb reads
                        // back with Convert.ToBoolean.
                        nameKey3.SetValue(null, useWeb);

                        return null;
                    } 
                }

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
            // Returns false only when no URL is set or the web option is off; a failure to start
            // the browser is logged but still reports true.
            if (string.IsNullOrEmpty(upvWebUrl) || !GetUseWeb())
                return false;
            Process p = new Process();
            try
            {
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

            return true;
        }
    }
}
