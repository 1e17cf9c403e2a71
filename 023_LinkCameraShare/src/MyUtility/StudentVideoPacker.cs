/*
 * Joins the packets of one frame, numbered PackageIndex 0 to PackageNumber minus one, into a
 * single byte array. Add keeps the packets of the frame it expects in a queue, with their total
 * size in lastLength. It returns the joined frame only when the last packet arrives and every
 * earlier packet is already queued; otherwise it returns null. A lock serializes Add and Clear.
 */
using System.Collections.Generic;
using Link.Infrastructure.Protocol;

namespace Link.CameraShare.MyUtility
{
    public class StudentVideoPacker
    {
        Queue<AssistantVideoPackage> packages = new Queue<AssistantVideoPackage>();
        readonly object locker = new object();
        private int lastLength; 
        int currentFrameIndex = 0;


        public byte[] Add(AssistantVideoPackage package)
        {
            byte[] result = null;
            lock (locker)
            {
                // Packets from older frames are dropped. A packet from a newer frame discards
                // any partial frame and moves the expected index to that frame.
                if (package.FrameIndex > currentFrameIndex)
                {
                    packages.Clear();
                    lastLength = 0;
                    currentFrameIndex = package.FrameIndex;
                }
                if (package.FrameIndex == currentFrameIndex)
                {
                    // Example: frame 5 sent in 3 packets while 5 is expected. Packets 0 and 1 are
                    // queued, and packet 2 moves the expected index to 6 and returns all three
                    // joined. If packet 1 was lost, packet 2 finds one queued packet, so nothing
                    // is returned, but the index still moves to 6 and any late packet of frame 5
                    // is dropped.
                    if (package.PackageIndex + 1 == package.PackageNumber)
                    {
                        if (package.FrameIndex == currentFrameIndex)
                            currentFrameIndex++;
                    }
                    // A packet is kept only when its index equals the number already queued, so
                    // packets must arrive in order; one that comes early is ignored.
                    if (package.PackageIndex == packages.Count)
                    {
                        if (package.PackageIndex + 1 < package.PackageNumber)
                        {
                            packages.Enqueue(package);
                            lastLength += package.Data.Length;
                        }
                        else if (package.PackageIndex + 1 == package.PackageNumber)
                        {
                            result = new byte[lastLength + package.Data.Length];
                            int index = 0;

                            while (packages.Count > 0)
                            {
                                var p = packages.Dequeue();
                                System.Buffer.BlockCopy(p.Data, 0, result, index, p.Data.Length);
                                index += p.Data.Length;
                            }
                            System.Buffer.BlockCopy(package.Data, 0, result, index, package.Data.Length);
                            lastLength = 0;
                        }
                    }
                    // The frame ends with its final packet: a frame left incomplete by a lost
                    // packet is dropped, so its packets never mix into the next frame.
                    if (package.PackageIndex + 1 == package.PackageNumber)
                    {
                        packages.Clear();
                        lastLength = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the expected index back to zero, so after Clear the first frame of any non-negative
        /// index is accepted.
        /// </summary>
        public void Clear()
        {
            lock (locker)
            {
                currentFrameIndex = 0;
                lastLength = 0;
                packages.Clear();
            }
        }

    }
}
