namespace Common
{
    /// <summary>
    /// Process-wide state shared by every part of the program.
    /// </summary>
    public static class GALVAZOGlobal
    {
        /// <summary>
        /// True when the program was started with arguments and runs without its settings window.
        /// </summary>
        public static bool IsBatchMode { get; set; }
    }
}
