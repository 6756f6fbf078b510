/*
 * Reads the launcher's command line into typed properties. A static constructor builds one shared
 * parameter model with eight optional keys, which also supplies the help text. The instance
 * constructor first decides batch mode and whether help was asked for. It parses only when there
 * are arguments and no help switch, so in the other cases every parsed property keeps its default
 * (null or false). Batch mode is kept in a global flag that other code can read, not in this
 * object.
 */
using AlveLia.Libraries.CommandLine;
using Common;
using System;
using System.Linq;

namespace Universal_Plant_Viewer_Launcher
{
    public class CommandLineHelper
    {
        #region Static properties and initialization
        public const string ModelPathKey = "model";
        public const string ForceNewInstanceKey = "forcenewinstance";
        public const string ForceApiCallKey = "forceapicall";
        public const string ApiTcpPortKey = "apitcpport";
        public const string SilentKey = "silent";
        public const string NoCrashMessageKey = "nocrashmessage";
        public const string SoftwareRendererKey = "softwarerenderer";
        public const string HwndKey = "hwnd";

        /// <summary>
        /// The help switches are compared case-insensitively against every argument, so "/?" or
        /// "-?" anywhere in the list turns on help mode.
        /// </summary>
        public static string[] HelpParameters = new[] { "/?", "-?" };
        public readonly string[] Arguments;

        static CommandLineHelper()
        {
            _commandLineModel = new CommandLineParameterModel();
            // Every parameter is optional. The third argument is an example or default value, and
            // the fourth is the text that GetHelpText returns.
            _commandLineModel.AddParameter(ModelPathKey, ParameterOccurrence.Optional, @"C:\Model\Example", @"Path or URL of a model to load at start.");
            _commandLineModel.AddParameter(ForceNewInstanceKey, ParameterOccurrence.Optional, "", @"Force the creation of a new instance even when the same model is already loaded.");
            _commandLineModel.AddParameter(ForceApiCallKey, ParameterOccurrence.Optional, "", @"Prevents the creation of a new process and only tries to send the API command.");
            _commandLineModel.AddParameter(ApiTcpPortKey, ParameterOccurrence.Optional, "8000", @"The TCP port of the API.");
            _commandLineModel.AddParameter(SilentKey, ParameterOccurrence.Optional, "", @"Hide the splash screen on startup.");
            _commandLineModel.AddParameter(NoCrashMessageKey, ParameterOccurrence.Optional, "", @"Hide message in case of unexcepted crashes.");
            _commandLineModel.AddParameter(SoftwareRendererKey, ParameterOccurrence.Optional, "", @"Use the software renderer.");
            _commandLineModel.AddParameter(HwndKey, ParameterOccurrence.Optional, "", @"Render into a window identified by a HWND.");
        }
        #endregion

        #region Properties
        public string ModelPath { get; private set; }
        public bool ForceNewProcess { get; private set; }
        public bool ForceApiCall { get; private set; }
        public int? ApiTcpPort { get; private set; }
        public bool Silent { get; private set; }
        public bool NoCrashMessage { get; private set; }
        public bool SoftwareRenderer { get; private set; }
        public IntPtr? Hwnd { get; private set; }

        public bool IsBatchMode
        {
            // This reads and writes a shared global, so creating any instance overwrites the batch
            // flag for the whole process.
            get { return Common.GALVAZOGlobal.IsBatchMode; }
            private set { Common.GALVAZOGlobal.IsBatchMode = value; }
        }

        public bool IsHelpRequested { get; private set; }
        #endregion

        private static readonly CommandLineParameterModel _commandLineModel;

        internal static string GetHelpText()
        {
            return _commandLineModel.GetDescription();
        }

        public CommandLineHelper(string[] args)
        {
            Arguments = args;
            // A null or empty argument array means interactive mode, and then help can never be
            // requested.
            IsBatchMode = args != null && args.Length > 0;
            IsHelpRequested = IsBatchMode &&
                              args.Any(arg =>
                                  HelpParameters.Contains(arg, StringComparer.InvariantCultureIgnoreCase));

            if (IsBatchMode && !IsHelpRequested)
            {
                Parse(args);
            }
        }

        private void Parse(string[] args)
        {
            var parser = new CommandLineParameterParser();
            var parsedParams = new CommandLineParameters(args, parser, _commandLineModel);

            ModelPath = parsedParams[ModelPathKey];
            // Switch-style options are true when the key is present at all, whatever value follows
            // it.
            ForceNewProcess = parsedParams.ContainsKey(ForceNewInstanceKey);
            ForceApiCall = parsedParams.ContainsKey(ForceApiCallKey);
            // Parsing as ushort limits the port to 0–65535. A value such as "70000" or "abc"
            // throws out of the constructor rather than falling back to null.
            ApiTcpPort = !string.IsNullOrWhiteSpace(parsedParams[ApiTcpPortKey])
                ? (int?)ushort.Parse(parsedParams[ApiTcpPortKey])
                : null;
            Silent = parsedParams.ContainsKey(SilentKey);
            NoCrashMessage = parsedParams.ContainsKey(NoCrashMessageKey);
            SoftwareRenderer = parsedParams.ContainsKey(SoftwareRendererKey);
            // The window handle is parsed as a decimal long, so "123456" gives IntPtr(123456). A
            // non-numeric value throws.
            Hwnd = !string.IsNullOrWhiteSpace(parsedParams[HwndKey])
                ? new IntPtr(long.Parse(parsedParams[HwndKey]))
                : null;
        }
    }
}
