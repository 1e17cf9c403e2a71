/*
 * A file list: its entries plus the remote folder that prefixes their download URLs.
 */
using System.Collections.Generic;

namespace UpgradeDownloadCommon.Models
{
    public class FileModel
    {
        public string Catalog { get; set; }

        public List<FileConfig> Files { get; set; }
    }
}
