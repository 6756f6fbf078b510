/*
 * Drives the command-line library with raw argument arrays. Model declares one parameter for each
 * occurrence kind, and Parse runs the arguments through CommandLineParameterParser into
 * CommandLineParameters. CommandLineHelper and a BatchExecutionBase subclass are checked on their
 * own arguments. Together the tests pin down switch syntax, alias and duplicate handling,
 * validation messages, list-file expansion, usage text and help detection. Every Parse call builds
 * a fresh model, so the only shared state is the list file written to the working directory.
 */
using System;
using System.IO;
using System.Linq;
using AlveLia.Libraries.CommandLine;
using Universal_Plant_Viewer_Launcher;
using Xunit;

namespace Launcher.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Only "max" limits its values, only "in" has an alias, and only "req" has an example
        /// value, which the usage line prints.
        /// </summary>
        static CommandLineParameterModel Model()
        {
            var model = new CommandLineParameterModel();
            model.AddParameter("req", ParameterOccurrence.ExactlyOnce, "example", "Required.");
            model.AddParameter("in", ParameterOccurrence.AtLeastOnce, "", "Inputs.", null, new[] { "i" });
            model.AddParameter("max", ParameterOccurrence.AtMostOnce, "", "Mode.", new[] { "a", "b" });
            model.AddParameter("opt", ParameterOccurrence.Optional, "", "Flag.");
            return model;
        }

        static CommandLineParameters Parse(params string[] args) =>
            new CommandLineParameters(args, new CommandLineParameterParser(), Model());

        // C1
        [Fact]
        public void ParsesValidatesResolvesAliasesAndRemovesDuplicates()
        {
            // Names and aliases match regardless of case, and a value that repeats up to case is
            // dropped, so -IN:A.TXT adds nothing after -i:a.txt. B passes the a/b check but comes
            // back as typed.
            var parameters = Parse("-req:r", "-i:a.txt", "/in=b.txt", "-max", "B", "-opt", "-IN:A.TXT", "-I:c.txt");
            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, parameters.GetValues("in"));
            Assert.Equal("B", parameters["max"]);
            Assert.True(parameters.ContainsKey("opt"));
            Assert.Null(parameters["absent"]);
        }

        /// <summary>
        /// The last case passes C:\dir followed by a double quote, and the parser must return the
        /// value ending in a backslash instead.
        /// </summary>
        [Theory]
        [InlineData("x", "-a:x")]
        [InlineData("x", "/a", "x")]
        [InlineData("x", "--a", "'x'")]
        [InlineData(@"c:\x", @"-a=c:\x")]
        [InlineData(@"C:\dir\", "-a", "C:\\dir\"")]
        public void ParserForms(string value, params string[] args)
        {
            // A value may follow a colon or an equals sign, or come as the next argument. Single
            // quotes are stripped, and a colon inside an equals-separated value is kept.
            var pair = new CommandLineParameterParser().Parse(args).Single();
            Assert.Equal("a", pair.Key);
            Assert.Equal(value, pair.Value);
        }

        /// <summary>
        /// In one case a value comes before any switch; in the other it follows a switch that
        /// already got its value after a colon.
        /// </summary>
        [Theory]
        [InlineData("x", "-a")]
        [InlineData("-a:x", "y")]
        public void ParserRejectsBareValues(params string[] args)
        {
            var e = Assert.ThrowsAny<Exception>(() => new CommandLineParameterParser().Parse(args));
            Assert.StartsWith("Unrecognized Argument", e.Message);
        }

        [Theory]
        [InlineData("Parameter 'req' must be defined exactly once!", "-in:x")]
        [InlineData("Parameter 'in' must be defined at least once!", "-req:x")]
        [InlineData("Parameter 'max' must be defined at most once!", "-req:x", "-in:x", "-max:a", "-max:b")]
        [InlineData("Value 'c' is not valid for parameter 'max'! Valid values are: 'a, b'", "-req:x", "-in:x", "-max:c")]
        [InlineData("Parameter 'zzz' is unknown", "-req:x", "-in:x", "-zzz")]
        public void ValidationMessages(string message, params string[] args)
        {
            var e = Assert.ThrowsAny<Exception>(() => Parse(args));
            Assert.Contains(message, e.Message);
        }

        [Fact]
        public void ListFilesExpandOnlyForRepeatableParameters()
        {
            // Relative, because a value starting with '/' would be read as a switch.
            var list = Guid.NewGuid() + ".LST";
            try
            {
                // The blank line is dropped and "  b  " is trimmed, so the repeatable in expands
                // to a and b, while req and opt keep the file name itself.
                File.WriteAllLines(list, new[] { "a", "", "  b  " });
                var parameters = Parse("-req", list, "-in", list, "-opt", list);
                Assert.Equal(new[] { "a", "b" }, parameters.GetValues("in"));
                Assert.Equal(list, parameters["req"]);
                Assert.Equal(list, parameters["opt"]);
                // The extension check ignores case, so this name ending in .LST.lst is read as a
                // list file and its absence is reported.
                var e = Assert.ThrowsAny<Exception>(() => Parse("-req:x", "-in", list + ".lst"));
                Assert.Contains("doesn't exist", e.Message);
            }
            finally { File.Delete(list); }
        }

        // C2
        [Fact]
        public void UsageTextAndHelpDetection()
        {
            var usage = Model().GetDescription();
            var withFlag = Model();
            withFlag.AddParameter("flag", ParameterOccurrence.Optional);
            Assert.Contains(" [-flag]", withFlag.GetDescription());
            // Optional parameters appear in brackets, and req carries its example value after a
            // colon.
            Assert.StartsWith(" -req:example -in [-max] [-opt]", usage);
            Assert.Contains("-opt (Occurence: Optional; Help Text: Flag.)", usage);
            Assert.Contains("-max (Occurence: AtMostOnce; Valid Values: a, b, Help Text: Mode.)", usage);
            // -H counts as a help request, and the missing req raises nothing, so validation is
            // skipped when help is asked for.
            Assert.True(Parse("-in:x", "-H").HelpRequest);
            Assert.True(new CommandLineHelper(new[] { "-model", "m", "/?" }).IsHelpRequested);
            // With -model, -apitcpport read as an int, -hwnd read as a handle, and -silent, the
            // run is batch mode; an empty argument list is not.
            var helper = new CommandLineHelper(new[] { "-model", "upvapi://m", "-apitcpport", "8000", "-hwnd:123456", "-silent" });
            Assert.False(helper.IsHelpRequested);
            Assert.True(helper.IsBatchMode && helper.Silent && !helper.ForceApiCall);
            Assert.Equal(new object[] { "upvapi://m", 8000, new IntPtr(123456) }, new object[] { helper.ModelPath, helper.ApiTcpPort, helper.Hwnd });
            Assert.False(new CommandLineHelper(new string[0]).IsBatchMode);
        }

        /// <summary>
        /// The model has one required input; the usage and help texts asserted below show that the
        /// base class adds -log.
        /// </summary>
        class Tool : BatchExecutionBase
        {
            public Tool(params string[] args) : base(args) { }
            public override CommandLineParameterModel CreateCommandLineModel()
            {
                var model = new CommandLineParameterModel();
                model.AddParameter("in", ParameterOccurrence.ExactlyOnce, "file", "Input.");
                return model;
            }
        }

        // C3
        [Fact]
        public void BatchToolParsesAtConstructionAndReportsErrorsAndHelp()
        {
            // Parsing happens inside the base constructor, so LogFile is set as soon as
            // construction returns, and errors and help requests surface as exceptions from new.
            Assert.Equal("run.log", new Tool("-in:a", "-log:run.log").LogFile);
            var error = Assert.Throws<CommandLineException>(() => new Tool("-in:a", "-zzz"));
            Assert.Contains("Parameter 'zzz' is unknown", error.Message);
            Assert.Contains(" -in:file [-log]", error.Message);
            Assert.Contains("Parameter 'in' must be defined exactly once!", Assert.Throws<CommandLineException>(() => new Tool()).Message);
            var help = Assert.Throws<CommandLineHelpRequestException>(() => new Tool("-?"));
            Assert.Contains("-log (Occurence: Arbitrary; Help Text: Log file path.", help.Message);
        }
    }
}
