using CommandLine;

namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
    /// <summary>
    /// An entity that represents all supported options specified in commandline.
    /// </summary>
    public class CommandLineOptions
    {
        /// <summary>
        /// Gets or sets port on which server should listen to client requests
        /// </summary>
        [Option('p', "Port", HelpText = "Port on which server will listen to incoming requests", Default = 30151)]
        public int Port { get; set; }
    }
}
