/*
 * Remote version descriptor naming the file list and update list that FileUpdater.Go fetches.
 */
using System;


namespace UpgradeDownloadCommon.Models
{
    public class VersionModel
    {
        public string Version { get; set; }

        public string ServerFileListName { get; set; }

        public string ServerUpdateListName { get; set; }

        public int PackageVersion { get; set; }
    }
}
