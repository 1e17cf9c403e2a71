using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Link.CameraShare.Models;
using Link.CameraShare.MyUtility;
using Link.Infrastructure.Protocol;
using Xunit;

namespace LinkShare.Tests
{
    public class CameraShareTests
    {
        private static AssistantVideoPackage Package(int frame, int index, int number, params byte[] data)
        {
            return new AssistantVideoPackage() { Direction = 1, FrameIndex = frame, PackageIndex = index, PackageNumber = number, Data = data };
        }

        [Fact]
        public void PackerJoinsAFrameFromItsPackets()
        {
            var packer = new StudentVideoPacker();
            Assert.Null(packer.Add(Package(0, 0, 3, 1, 2)));
            Assert.Null(packer.Add(Package(0, 1, 3, 3)));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, packer.Add(Package(0, 2, 3, 4, 5)));
        }

        [Fact]
        public void PackerDropsAFrameWithALostPacketAndKeepsTheNextWhole()
        {
            var packer = new StudentVideoPacker();
            packer.Add(Package(0, 0, 3, 1));
            // packet 1 of frame 0 is lost
            Assert.Null(packer.Add(Package(0, 2, 3, 3)));

            Assert.Null(packer.Add(Package(1, 0, 3, 10)));
            Assert.Null(packer.Add(Package(1, 1, 3, 11)));
            Assert.Equal(new byte[] { 10, 11, 12 }, packer.Add(Package(1, 2, 3, 12)));
        }

        [Fact]
        public void PackerKeepsTheNextFrameAfterALostFinalPacket()
        {
            var packer = new StudentVideoPacker();
            packer.Add(Package(0, 0, 2, 1));
            // the final packet of frame 0 is lost
            Assert.Null(packer.Add(Package(1, 0, 2, 10)));
            Assert.Equal(new byte[] { 10, 11 }, packer.Add(Package(1, 1, 2, 11)));
        }

        [Fact]
        public void JpegReceiverHandsWholeFramesToTheView()
        {
            var receiver = new StudentReceiverJpg();
            var frames = new List<StudentBackwardDataH264>();
            var done = new ManualResetEventSlim();
            receiver.DisplayDataEvent += d =>
            {
                lock (frames)
                {
                    frames.Add(d);
                    if (frames.Count == 2)
                        done.Set();
                }
            };
            receiver.Start();
            try
            {
                receiver.Receive(Package(0, 0, 2, 0xFF, 0xD8));
                receiver.Receive(Package(0, 1, 2, 0xFF, 0xD9));
                receiver.Receive(Package(1, 0, 1, 0xAA));
                Assert.True(done.Wait(5000));
            }
            finally
            {
                receiver.Stop();
            }

            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, frames[0].Data);
            Assert.Equal(1, frames[0].Direction);
            Assert.Equal(new byte[] { 0xAA }, frames[1].Data);
        }

        [Fact]
        public void JpegReceiverStartsAgainFromFrameZeroAfterStop()
        {
            var receiver = new StudentReceiverJpg();
            var done = new ManualResetEventSlim();
            byte[] shown = null;
            receiver.DisplayDataEvent += d => { shown = d.Data; done.Set(); };
            receiver.Start();
            receiver.Receive(Package(0, 0, 2, 1));
            receiver.Stop();

            receiver.Start();
            try
            {
                receiver.Receive(Package(0, 0, 1, 7));
                Assert.True(done.Wait(5000));
            }
            finally
            {
                receiver.Stop();
            }
            Assert.Equal(new byte[] { 7 }, shown);
        }
    }
}
