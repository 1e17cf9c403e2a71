// Plain stand-in for NetOffice OfficeApi (not served): the shared Office enums used.
namespace NetOffice.OfficeApi.Enums
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}
