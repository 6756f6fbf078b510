/*
 * Base class for console batch tools. The constructor gets the switch model from
 * CreateCommandLineModel and adds an optional log switch when the model has none. Initialize then
 * parses the arguments into _parameters and picks up LogFile. Any parse or validation failure is
 * rethrown as CommandLineException, whose message ends with the usage text. A help request
 * surfaces as CommandLineHelpRequestException carrying only the usage text, so callers catch both
 * around construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace AlveLia.Libraries.CommandLine
{
    public class CommandLineException : Exception
    {
        public CommandLineException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class CommandLineHelpRequestException : Exception
    {
        public CommandLineHelpRequestException(string message) : base(message)
        {
        }
    }

    public abstract class BatchExecutionBase
    {
        /// <summary>
        /// Called from the base constructor, so it runs before any derived constructor body and may
        /// rely only on state set by field initializers.
        /// </summary>
        public abstract CommandLineParameterModel CreateCommandLineModel();
        public string LogFile { get; protected set; }

        protected CommandLineParameterModel _model;
        protected CommandLineParameters _parameters;

        public BatchExecutionBase(string[] args)
        {
            _model = CreateCommandLineModel();
            // The lookup is by exact key, which matches because the constant is already lowercase
            // like every stored key.
            if (_model.GetParameterInfo(CommandLineParamenterConstants.Log) == null)
            {
                // The help text reads the TEMP variable once, when the object is built.
                _model.AddParameter(CommandLineParamenterConstants.Log, ParameterOccurrence.Arbitrary,
                    string.Empty, "Log file path. If not defined, log file is placed in "+Environment.GetEnvironmentVariable("TEMP"));
            }
            Initialize(args);
        }

        protected virtual void Initialize(string[] args)
        {
            try
            {
                if (args != null && args.Length != 0)
                {
                    _parameters = new CommandLineParameters(args, new CommandLineParameterParser(), _model);
                    if (_parameters.ContainsKey(CommandLineParamenterConstants.Log))
                        LogFile = _parameters[CommandLineParamenterConstants.Log];
                }
                else
                {
                    // With no arguments _parameters stays null, but a model that requires switches
                    // is still validated.
                    var validationErrors = new List<string>();
                    if (!_model.Validate(new List<KeyValuePair<string, string>>(), validationErrors))
                        throw new Exception(string.Join(Environment.NewLine, validationErrors));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the validation error thrown just above, becomes the
                // original message, then a blank line, then "<exe name> <usage>".
                StringBuilder sbuilder = new StringBuilder();
                sbuilder.AppendLine(ex.Message);
                sbuilder.AppendLine(string.Empty);
                sbuilder.AppendLine(GetProcessFileName() + " " + _model.GetDescription());

                throw new CommandLineException(sbuilder.ToString(), ex);
            }
            // Checked outside the try block so the help exception reaches the caller unwrapped.
            if (_parameters != null && _parameters.HelpRequest)
                throw new CommandLineHelpRequestException(GetProcessFileName() + " " + _model.GetDescription());
        }

        protected virtual string GetProcessFileName()
        {
            // Yields only the executable's file name, e.g. "tool.exe", which prefixes the usage
            // text.
            return Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
        }
    }
}
