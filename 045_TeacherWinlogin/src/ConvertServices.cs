using System;
using System.ServiceModel;
using OfficeUtility;
using ProcessService.Interfaces;
using WpsUtility;

namespace TeacherWinlogin
{
    /// <summary>
    /// Slides to images through PowerPoint; one job at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PptConvertService : IPptConvertService
    {
        private readonly IPptConvertCallback callback;
        private readonly PowerConvertToImage converter = new PowerConvertToImage();

        public PptConvertService(IPptConvertCallback callback)
        {
            this.callback = callback;
        }

        public void Start(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft)
        {
            ConvertJob.Run(id, () => { lock (converter) return converter.Start(srcFileName, dstDirectory, nameFormat, padLeft); }, callback.OnConverting);
        }

        public void Stop()
        {
            converter.Stop();
        }
    }

    /// <summary>
    /// Slides to images through WPS; one job at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WpsPptConvertService : IWpsPptConvertService
    {
        private readonly IWpsPptConvertCallback callback;
        private readonly PowerConvertToImageByWps converter = new PowerConvertToImageByWps();

        public WpsPptConvertService(IWpsPptConvertCallback callback)
        {
            this.callback = callback;
        }

        public void Start(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft)
        {
            ConvertJob.Run(id, () => { lock (converter) return converter.Start(srcFileName, dstDirectory, nameFormat, padLeft); }, callback.OnConverting);
        }

        public void Stop()
        {
            converter.Stop();
        }
    }

    /// <summary>
    /// A document to PDF through WPS; one job at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WpsWordConvertService : IWpsWordConvertService
    {
        private readonly IWpsWordConvertCallback callback;
        private readonly WordConvertToPdfByWps converter = new WordConvertToPdfByWps();

        public WpsWordConvertService(IWpsWordConvertCallback callback)
        {
            this.callback = callback;
        }

        public void Start(Guid id, string srcFileName, string dstFileName)
        {
            ConvertJob.Run(id, () => { lock (converter) return converter.Start(srcFileName, dstFileName); }, callback.OnConverting);
        }

        public void Stop()
        {
            converter.Stop();
        }
    }
}
