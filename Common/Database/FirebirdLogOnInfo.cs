namespace Pelridex.Common.Database
{
    /// <summary>
    /// The parts of a Firebird connection string that ComposeConnectionStringInfo and
    /// ExtractConnectionStringInfo carry.
    /// </summary>
    public class FirebirdLogOnInfo
    {
        public string User { get; set; }

        public string Password { get; set; }

        public string Database { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public bool IsEmbedded { get; set; }
    }
}
