/*
 * Concrete data-access type taking all behavior from WebEditionDataAccess unchanged.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace DBUtility.WEBEditionName
{
    public class FZBANV30 : WebEditionDataAccess { }
}
