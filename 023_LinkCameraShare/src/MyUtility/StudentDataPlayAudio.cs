/*
 * Declares the callback type that hands a block of AAC audio, with its rate, bit and channels
 * values, to playback.
 */
namespace Link.CameraShare.MyUtility
{
    public delegate void PlayAACEventHandler(byte[] data, int rate, int bit, int channels);
}
