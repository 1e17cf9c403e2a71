using System;
using System.IO;
using System.Reflection;
using Link.Kernel;
using Link.Kernel.Proxys.Assistant;
using Link.Kernel.WcfServices;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Link.Tests
{
    public class AssistantWcfServiceTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "linktests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        private AssistantWcfService Service()
        {
            RecordingKernel.Register();
            return new AssistantWcfService(Path.Combine(root, "ppt"), Path.Combine(root, "photo"), new AssistantServer(1));
        }

        // PhotoUpload hands the parsed file part to ImageReceive; the WCF reply itself needs Windows.
        private static string Upload(AssistantWcfService service, string ext, byte[] data)
        {
            MethodInfo receive = typeof(AssistantWcfService).GetMethod("ImageReceive", BindingFlags.NonPublic | BindingFlags.Instance);
            return (string)receive.Invoke(service, new object[] { ext, new MemoryStream(data) });
        }

        [Fact]
        public void PhotoUploadSavesNumberedFilesInTheDatedFolder()
        {
            var service = Service();
            string folder = Path.Combine(root, "photo", DateTime.Now.ToString("yyyyMMdd"));

            string first = Upload(service, ".jpg", new byte[] { 1 });
            string second = Upload(service, ".png", new byte[] { 2 });
            Assert.Equal(Path.Combine(folder, "1.jpg"), first);
            Assert.Equal(Path.Combine(folder, "2.png"), second);
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(second));

            // after a deletion the count points at an existing file: the new photo must not be lost
            File.Delete(first);
            string third = Upload(service, ".png", new byte[] { 3 });
            Assert.NotEqual(second, third);
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(third));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(second));
        }

        [Fact]
        public void PptImageServesSlidesInsideTheFolderOnly()
        {
            var service = Service();
            Directory.CreateDirectory(Path.Combine(root, "ppt", "abc"));
            File.WriteAllBytes(Path.Combine(root, "ppt", "abc", "2.jpg"), new byte[] { 9, 8 });
            File.WriteAllBytes(Path.Combine(root, "secret.jpg"), new byte[] { 7 });

            using (var inside = service.PptImage("1", "abc", "2"))
            {
                Assert.Equal(2, inside.Length);
            }
            using (var outside = service.PptImage("1", "..", "secret"))
            {
                Assert.Equal(0, outside.Length);
            }
        }

        [Fact]
        public void KernelSendCmdAndDisconnectBeforeStartDoNothing()
        {
            var kernel = new AssistantKernelModule(new EventAggregator());
            kernel.SendCmd("{\"Action\":\"Disconnect\"}");
            kernel.Disconnect();
        }
    }
}
