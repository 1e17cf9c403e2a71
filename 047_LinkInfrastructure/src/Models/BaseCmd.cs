namespace Link.Infrastructure.Models
{
    /// <summary>
    /// 命令,JSON {"Action":..,"Data":..}
    /// </summary>
    public class BaseCmd
    {
        public string Action { get; set; }

        public object Data { get; set; }
    }
}
