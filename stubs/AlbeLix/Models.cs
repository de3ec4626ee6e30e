// Stand-in for the maker's AlbeLix library, which no registry serves: the application and
// operating system details that a bug report carries.
using System;
using System.Text;

namespace AlbeLix.Models
{
    public class AppInformation
    {
        public string AppName { get; set; }
        public int AppId { get; set; }
        public string VersionString { get; set; }
        public int Year { get; set; }
        public string PromoTag { get; set; }
        public string BuildId { get; set; }
        public string BuildNumber { get; set; }
        public Features Features { get; set; } = new Features();
    }

    public class Features
    {
        public bool LiteRegistration { get; set; }
        public bool TipScreen { get; set; }
        public bool Advertisements { get; set; }
        public bool Expires { get; set; }
    }

    /// <summary>
    /// What the running system says of itself.
    /// </summary>
    public class ClientOS
    {
        public string Platform { get; set; }
        public string Version { get; set; }
        public bool Is64Bit { get; set; }
        public string ClrVersion { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("OS:" + Platform + " " + Version);
            sb.AppendLine("64Bit:" + Is64Bit);
            sb.AppendLine("CLR:" + ClrVersion);
            return sb.ToString();
        }
    }
}
