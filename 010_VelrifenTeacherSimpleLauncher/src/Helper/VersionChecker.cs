/*
 * Asks the school server for the latest release of the teacher client and decides whether it is
 * newer than this program's version.
 */
using System;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class VersionChecker
    {
        /// <summary>
        /// This program's version, as the feedback page and the device binding report it.
        /// </summary>
        public const string CurrentVersion = "1.1.62.50417";

        private readonly AppAdaptor appAdaptor;

        public VersionChecker(string adaptHttpUrl)
        {
            appAdaptor = new AppAdaptor(adaptHttpUrl);
        }

        /// <summary>
        /// The latest release when it is newer than this program, else null.
        /// </summary>
        public VersionModel GetNewVersion()
        {
            VersionModel latest = appAdaptor.GetLatestVersion();
            return IsNewer(latest, CurrentVersion) ? latest : null;
        }

        /// <summary>
        /// Versions compare part by part as numbers; a release without a readable version is not newer.
        /// </summary>
        public static bool IsNewer(VersionModel latest, string currentVersion)
        {
            Version version;
            return latest != null && Version.TryParse(latest.appVersion, out version) && version > new Version(currentVersion);
        }
    }
}
