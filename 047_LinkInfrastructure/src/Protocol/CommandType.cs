namespace Link.Infrastructure.Protocol
{
    /// <summary>
    /// The one place that fixes the byte values and layouts of the phone link (TCP and UDP).
    /// TCP frame: int32 big-endian payload length N, then N payload bytes; payload byte 0 is a CommandType.
    ///   HeartBeat  (0): [0]                                  either side, no more bytes.
    ///   TcpCmd     (1): [1][UTF-8 JSON BaseCmd]              either side.
    ///   CameraData (2): [2][Direction:1][FrameIndex:4][PackageIndex:4][PackageNumber:4][Data]   phone to PC.
    ///   AudioData  (3): [3][Rate:4][Bit:4][Channels:4][Data]  phone to PC.
    /// All int32 fields are big-endian. UDP datagram (phone to PC): [dataType: int16 big-endian][1][UTF-8 JSON BaseCmd].
    /// Command data chosen here too: ink points (InkDrawStart, InkDrawMouseMove) are TranslateX/TranslateY fractions (0..1)
    /// of the photo's width and height; PhotoRotate is the absolute angle 0/90/180/270; PhotoModeSwitch is a
    /// PictureModeTypes name or number (None, InkDraw, Photo).
    /// </summary>
    public enum CommandType : byte
    {
        HeartBeat = 0,
        TcpCmd = 1,
        CameraData = 2,
        AudioData = 3
    }
}
