namespace DBUtility
{
    /// <summary>
    /// Values shared by the editions. AdminBNum is the rights number that marks the system
    /// administrator account (CMBNETV135.GetBTypeAPTotalReport); its text is hidden (not in the
    /// repository), so it is an empty string.
    /// </summary>
    public static class CommonData
    {
        public static readonly string AdminBNum = "";
    }
}
