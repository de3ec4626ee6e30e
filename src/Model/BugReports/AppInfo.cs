/*
 * Holds the application details sent with a bug report. The full constructor copies the name, id,
 * version, year, promo tag, build data and four feature flags from an AppInformation object. It
 * takes the log, UI language and installation id as separate arguments. The empty constructor
 * leaves every property at its default.
 */
using System.Text;
using AlbeLix.Models;

namespace DradeRia.Model.BugReports
{
    public class AppInfo
    {
        public AppInfo()
        {
        }

        /// <summary>
        /// AppId and Year are converted with ToString; LicenseType is not set here and stays null
        /// unless assigned later.
        /// </summary>
        public AppInfo(AppInformation info, string log, string language, string? installationId)
        {
            Name = info.AppName;
            AppId = info.AppId.ToString();
            VersionNumber = info.VersionString;
            Year = info.Year.ToString();
            PromoTag = info.PromoTag;
            Language = language;
            BuildId = info.BuildId;
            BuildNumber = info.BuildNumber;
            Log = log;
            LiteRegistration = info.Features.LiteRegistration;
            TipScreen = info.Features.TipScreen;
            Advertisements = info.Features.Advertisements;
            Expires = info.Features.Expires;
            InstallationId = installationId;
        }

        public string Name { get; set; }
        public string? AppId { get; set; }
        public string Year { get; set; }
        public string VersionNumber { get; set; }
        public string Language { get; set; }
        public string? LicenseType { get; set; }
        public string PromoTag { get; set; }
        public string? BuildId { get; set; }
        public string? BuildNumber { get; set; }
        public string? Log { get; set; }

        public bool LiteRegistration { get; set; }
        public bool TipScreen { get; set; }
        public bool Advertisements { get; set; }
        public bool Expires { get; set; }
        public string? InstallationId { get; set; }

        /// <summary>
        /// Builds one "Label:value" line per field for a plain-text report. Year, Log and the
        /// feature flags are left out, and InstallationId is appended on its own line with no
        /// label. A null value yields just the label, because string concatenation treats null as
        /// empty.
        /// </summary>
        public override string ToString()
        {
            var report = new StringBuilder();

            report.AppendLine("Application:" + Name);
            report.AppendLine("AppId:" + AppId);
            report.AppendLine("VersionNumber:" + VersionNumber);
            report.AppendLine("Language:" + Language);
            report.AppendLine("LicenseType:" + LicenseType);
            report.AppendLine("PromoTag:" + PromoTag);
            report.AppendLine("BuildId:" + BuildId);
            report.AppendLine("BuildNumber:" + BuildNumber);
            report.AppendLine(InstallationId);

            return report.ToString();
        }
    }
}
