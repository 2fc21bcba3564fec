/*
 * Defines five named options, numbered 0 to 4, with None as zero.
 */
using System.Data.SqlClient;
using DBUtility.PhoneInterface;
namespace DBUtility
{
    public enum EffentNextType
    {
        None = 0,
        WhenHaveContine = 1,
        WhenNoHaveContine = 2,
        ExcuteEffectRows = 3,
        SolicitationEvent = 4
    }
}
