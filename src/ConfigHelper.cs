namespace DBUtility
{
    /// <summary>
    /// SQL fragments and templates that ERPV3DravoZo90 and its subclasses read by name. Their text
    /// is hidden (not in the repository), so each is declared empty.
    /// </summary>
    public static class ConfigHelper
    {
        public static string GetQueryString_BData()
        {
            return "";
        }

        public static string GetQueryString_BData2()
        {
            return "";
        }

        public const string GetQueryString_Str = "";
        public const string GetQueryString_Str2 = "";
        public const string WEBEditionName_DravoZo90_CheckCusPtypeAlarmSet_sql = "";
        public const string WEBEditionName_DravoZo90_DelCusPtypeAlarmSet_sql1 = "";
        public const string WEBEditionName_DravoZo90_DelCusPtypeAlarmSet_sql2 = "";
        public const string WEBEditionName_DravoZo90_DelPersonData_sql = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql1 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql2 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql3 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql4 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql5 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql6 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql7 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql8 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql9 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql10 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql11 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql12 = "";
        public const string WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql13 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql1 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql2 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql3 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql4 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql5 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql6 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql7 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql8 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql9 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql10 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql11 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql12 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql13 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql14 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql15 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql16 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql17 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql18 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql19 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql20 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql21 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql22 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql23 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql24 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql25 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql26 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql27 = "";
        public const string WEBEditionName_DravoZo90_GetExcelPtypeStock_sql28 = "";
        public const string WEBEditionName_DravoZo90_GetPersonList_sql = "";
        public const string WEBEditionName_DravoZo90_IsHavePerson_sql = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql1 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql2 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql3 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql4 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql5 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql6 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql7 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql8 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql9 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql10 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql11 = "";
        public const string WEBEditionName_DravoZo90_SaveAttendanceData_sql12 = "";
        public const string WEBEditionName_DravoZo90_SavePersonData_sql1 = "";
        public const string WEBEditionName_DravoZo90_SavePersonData_sql2 = "";
        public const string WEBEditionName_DravoZo90_SavePersonData_sql3 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql13 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql14 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql15 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql16 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql17 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql18 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql19 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql20 = "";
        public const string WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql21 = "";
        public const string WEBEditionName_DravoZo92_SavePersonData_sql4 = "";
        public const string WEBEditionName_DravoZo92_SavePersonData_sql5 = "";
        public const string WEBEditionName_DravoZo92_SavePersonData_sql6 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql13 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql14 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql15 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql16 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql17 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql18 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql19 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql20 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql21 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql22 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql23 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql24 = "";
        public const string WEBEditionName_DravoZo97_SaveAttendanceData_sql26 = "";
        public const string WEBEditionName_DravoZo97_UpdateLatitudeLongitude_sql15 = "";
        public const string WEBEditionName_DravoZo97_UpdateLatitudeLongitude_sql27 = "";
    }
}
