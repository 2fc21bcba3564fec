namespace DBUtility
{
    /// <summary>
    /// The sysType / reporttype keys that the logo and seal settings of ERPV3DravoZo90 compare
    /// against, each its own name.
    /// </summary>
    public static class SYSType
    {
        public const string 千里眼系统 = "千里眼系统";
        public const string 分店名称 = "分店名称";
        public const string 共享名称 = "共享名称";
    }
}
