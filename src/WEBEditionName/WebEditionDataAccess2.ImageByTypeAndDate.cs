/*
 * Three overrides read image records from the database named by DbName, and each first picks one
 * of two source tables by comparing a type argument with a fixed string-table entry. The two list
 * methods share one pipeline. They query the source table with an escaped filter, run a
 * twelve-part statement, send one batched statement built from the source rows, run a follow-up
 * statement and read grouped rows. They then query detail rows for each group and build nested
 * models. Both run the same statement conditionally near the start and unconditionally before
 * returning. GetImageByCusDETAIL stops after the first query and returns its table unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
  public partial class WebEditionDataAccess2 : BaseWEBEditionName
  {
    /// <summary>
    /// 获取图片
    /// </summary>
    public override List<Model.Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
    {
      string Tablename = "";
      // Only an exact match with the entry selects the first table; any other value, including
      // null, selects the second.
      if (dateType == StringTable.GetString2(346124))
      {
        Tablename = StringTable.GetString2(346135);
      }
      else
      {
        Tablename = StringTable.GetString2(346210);
      }

      // The filter value goes through EscapeSql before being spliced between the fixed fragments,
      // so the whole query is concatenated text with no parameters.
      string stStrsql = string.Concat(new string[]{

    StringTable.GetString2(348661),

    Tablename,

    StringTable.GetString2(349852),

    EscapeSql(imgType),

    StringTable.GetString2(350442)

      });
   
      // Each database call resolves its helper again through getDbHelper(DbName), so every step in
      // the method targets the same named database.
      DataTable dt = SQLDBManger.getDbHelper(DbName).Query(stStrsql).Tables[0];

      StringBuilder str = new StringBuilder();

      string dbTypeStr = StringTable.GetString2(3441);

      string strSqq = StringTable.GetString2(347251);

      // The value sqltoname returns for index 0 is compared below with the same entry that later
      // decides which grouped rows are skipped.
      dbTypeStr = SQLDBManger.getDbHelper(DbName).sqltoname(strSqq, 0);

      if (dbTypeStr == StringTable.GetString2(13187))
      {

        str = new StringBuilder();

        // This is the same statement text the method runs just before returning; here it runs only
        // when the lookup above matches, and before the build statement.
        str.Append(StringTable.GetString2(347356));

        bool bl = SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString()) > 0;

      }




      // Twelve fixed fragments are joined into one statement, which is run once before the row
      // batch below.
      str = new StringBuilder();

      str.Append(StringTable.GetString2(347397));

      str.Append(StringTable.GetString2(179277));

      str.Append(StringTable.GetString2(347444));

      str.Append(StringTable.GetString2(347495));

      str.Append(StringTable.GetString2(129193));

      str.Append(StringTable.GetString2(347544));

      str.Append(StringTable.GetString2(347599));

      str.Append(StringTable.GetString2(224524));

      str.Append(StringTable.GetString2(347656));

      str.Append(StringTable.GetString2(129529));

      str.Append(StringTable.GetString2(347707));

      str.Append(StringTable.GetString2(347762));

      int n = SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString());

      // The builder is reset so that the batch holds only row statements.
      str = new StringBuilder();

      // With no source rows the batch is skipped entirely, so an empty statement is never
      // executed.
      if(dt.Rows.Count>0)
      {
        for (int j = 0; j < dt.Rows.Count; j++)
        {
          // Each source row adds a prefix plus ten escaped values separated by one delimiter
          // entry: nine columns (column 348054 appears twice), then imgType. Three source rows
          // give three such groups, all sent in one call.
          str.Append(StringTable.GetString2(347815));

          str.Append(string.Concat(new string[]{

        StringTable.GetString2(348011),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348034)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348045)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(149126)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(283694)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348054)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348071)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(179055)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348090)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348054)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(imgType),

        StringTable.GetString2(97386)

          }));
        }

        // All row statements go to the database in a single ExecuteSql call.
        bool b = SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString()) > 0;
      }

      str = new StringBuilder();

      // This statement runs after the batch and before the grouped read; the date variant uses a
      // different entry at this step.
      str.Append(StringTable.GetString2(350766));

      bool sb = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str.ToString()) > 0;

      str = new StringBuilder();

      str.Append(StringTable.GetString2(348450));

      // The rows read here drive the result list, with one model per row that is not skipped.
      DataTable newdt = SQLDBManger.getDbHelper(DbName).Query(str.ToString()).Tables[0];

      //需要返回结果中的object集合

      List<Model.Belrator_UpimageModel> listImage = new List<Model.Belrator_UpimageModel>();

      if (newdt != null && newdt.Rows.Count != 0)

      {

        Model.Belrator_UpimageModel wouModel = new Model.Belrator_UpimageModel();

        for (int i = 0; i < newdt.Rows.Count; i++)

        {
          // A row whose column equals the entry that was compared with the lookup result is
          // skipped and produces no model.
          if(newdt.Rows[i][StringTable.GetString2(283694)].ToString()!=StringTable.GetString2(13187))
          {
            wouModel = new Model.Belrator_UpimageModel();

            wouModel.viewId = newdt.Rows[i][StringTable.GetString2(348523)].ToString();

            // viewName joins two columns with a fixed separator entry; values A and B give A, then
            // the separator, then B.
            wouModel.viewName = newdt.Rows[i][StringTable.GetString2(348105)].ToString() + StringTable.GetString2(348534) + newdt.Rows[i][StringTable.GetString2(149126)].ToString();

            // Detail rows are fetched with one query per kept group, keyed by that group's escaped
            // column value, so N groups cost N extra queries.
            string stStrsqld = string.Concat(new string[]{

          StringTable.GetString2(348553),

          EscapeSql(newdt.Rows[i][StringTable.GetString2(149126)].ToString()),

          StringTable.GetString2(348630)
            });

            DataTable dt_Picture = SQLDBManger.getDbHelper(DbName).Query(stStrsqld).Tables[0];

            List<Model.Belrator_UpimageDetaModel> listImageDeta = new List<Model.Belrator_UpimageDetaModel>();

            Model.Belrator_UpimageDetaModel wouDetaM = new Model.Belrator_UpimageDetaModel();

            if (dt_Picture != null && dt_Picture.Rows.Count != 0)
            {

              for (int s = 0; s < dt_Picture.Rows.Count; s++)
              {

                wouDetaM = new Model.Belrator_UpimageDetaModel();

                wouDetaM.ImgIn = dt_Picture.Rows[s][StringTable.GetString2(348034)].ToString();

                wouDetaM.typename = dt_Picture.Rows[s][StringTable.GetString2(348054)].ToString();

                wouDetaM.loginname = dt_Picture.Rows[s][StringTable.GetString2(348071)].ToString();

                wouDetaM.times = dt_Picture.Rows[s][StringTable.GetString2(179055)].ToString();

                wouDetaM.address = dt_Picture.Rows[s][StringTable.GetString2(348090)].ToString();

                // billdate is set on the parent inside the detail loop. A group with no detail
                // rows keeps the model's default billdate, and with several rows it is rewritten
                // with the same value on each pass.
                wouModel.billdate = newdt.Rows[i][StringTable.GetString2(149126)].ToString();

                // publicId carries the imgType argument unchanged, and pageType carries pagetype.
                wouDetaM.publicId = imgType;

                wouDetaM.pageType = pagetype;

                listImageDeta.Add(wouDetaM);

              }
            }

            // The group is added even when its detail list is empty.
            wouModel.Lupimage = listImageDeta;

            listImage.Add(wouModel);
          }

        }

      }

      str = new StringBuilder();

      // The statement from the conditional step near the start runs unconditionally here, and is
      // reached only when no earlier call has thrown.
      str.Append(StringTable.GetString2(347356));

      bool bl1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str.ToString()) > 0;

      return listImage;

    }

    /// <summary>
    /// 按日期获取Upimage上传中的图片
    /// </summary>
    public override List<Model.Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
    {

      string Tablename = "";

      // Table selection matches GetDataByTypeDetail: an exact match with the entry picks the first
      // table.
      if (dateType == StringTable.GetString2(346124))
      {

        Tablename = StringTable.GetString2(346135);

      }

      else
      {

        Tablename = StringTable.GetString2(346210);

      }
      // Date is escaped and placed between fixed fragments, filtering the source rows by that
      // argument rather than by image type.
      string stStrsql = string.Concat(new string[]{

    StringTable.GetString2(351098),

    Tablename,

    StringTable.GetString2(351252),

    EscapeSql(Date),

    StringTable.GetString2(351936)

      });
      DataTable dt = SQLDBManger.getDbHelper(DbName).Query(stStrsql).Tables[0];

      StringBuilder str = new StringBuilder();

      string dbTypeStr = StringTable.GetString2(3441);

      string strSqq = StringTable.GetString2(347251);

      // As in GetDataByTypeDetail, this lookup gates the early run of the statement that also runs
      // at the end.
      dbTypeStr = SQLDBManger.getDbHelper(DbName).sqltoname(strSqq, 0);

      if (dbTypeStr == StringTable.GetString2(13187))
      {

        str = new StringBuilder();

        str.Append(StringTable.GetString2(347356));

        bool bl = SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString()) > 0;

      }




      str = new StringBuilder();

      // The same twelve fragments as in the type variant form the statement run before the row
      // batch.
      str.Append(StringTable.GetString2(347397));

      str.Append(StringTable.GetString2(179277));

      str.Append(StringTable.GetString2(347444));

      str.Append(StringTable.GetString2(347495));

      str.Append(StringTable.GetString2(129193));

      str.Append(StringTable.GetString2(347544));

      str.Append(StringTable.GetString2(347599));

      str.Append(StringTable.GetString2(224524));

      str.Append(StringTable.GetString2(347656));

      str.Append(StringTable.GetString2(129529));

      str.Append(StringTable.GetString2(347707));

      str.Append(StringTable.GetString2(347762));

      int n = SQLDBManger.getDbHelper(DbName).ExecuteSql(str.ToString());

      str = new StringBuilder();

      if(dt.Rows.Count>0)
      {

        for (int j = 0; j < dt.Rows.Count; j++)
        {
          str.Append(StringTable.GetString2(347815));

          // Per row, ten escaped values are written in this order: two columns, the Date argument,
          // column 149126, four more columns, then column 149126 twice more. With Date "x", every
          // group carries x as its third value.
          str.Append(string.Concat(new string[]{

        StringTable.GetString2(348011),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348034)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348045)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(Date),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(149126)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(283694)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348054)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(348071)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(179055)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(149126)].ToString()),

        StringTable.GetString2(13943),

        EscapeSql(dt.Rows[j][StringTable.GetString2(149126)].ToString()),

        StringTable.GetString2(97386)

          }));
        }

        // Unlike the type variant, the batch goes through ExcueNoQuery rather than ExecuteSql.
        bool b = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str.ToString()) > 0;
      }

      str = new StringBuilder();

      // This step uses its own entry, not the one used at the same point in GetDataByTypeDetail.
      str.Append(StringTable.GetString2(352174));

      bool sb = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str.ToString()) > 0;

      str = new StringBuilder();

      str.Append(StringTable.GetString2(348450));

      DataTable newdt = SQLDBManger.getDbHelper(DbName).Query(str.ToString()).Tables[0];

      //需要返回结果中的object集合

      List<Model.Belrator_UpimageModel> listImage = new List<Model.Belrator_UpimageModel>();

      if (newdt != null && newdt.Rows.Count != 0)

      {

        Model.Belrator_UpimageModel wouModel = new Model.Belrator_UpimageModel();

        for (int i = 0; i < newdt.Rows.Count; i++)

        {
          // The skip rule matches the type variant: rows whose column equals the entry produce no
          // model.
          if(newdt.Rows[i][StringTable.GetString2(283694)].ToString()!=StringTable.GetString2(13187))
          {
            wouModel = new Model.Belrator_UpimageModel();

            wouModel.viewId = newdt.Rows[i][StringTable.GetString2(348523)].ToString();

            wouModel.viewName = newdt.Rows[i][StringTable.GetString2(348105)].ToString() + StringTable.GetString2(348534) + newdt.Rows[i][StringTable.GetString2(149126)].ToString();

            string stStrsqld = string.Concat(new string[]{

          StringTable.GetString2(348553),

          EscapeSql(newdt.Rows[i][StringTable.GetString2(149126)].ToString()),

          StringTable.GetString2(348630)
            });

            DataTable dt_Picture = SQLDBManger.getDbHelper(DbName).Query(stStrsqld).Tables[0];

            List<Model.Belrator_UpimageDetaModel> listImageDeta = new List<Model.Belrator_UpimageDetaModel>();

            Model.Belrator_UpimageDetaModel wouDetaM = new Model.Belrator_UpimageDetaModel();

            if (dt_Picture != null && dt_Picture.Rows.Count != 0)
            {

              for (int s = 0; s < dt_Picture.Rows.Count; s++)
              {

                wouDetaM = new Model.Belrator_UpimageDetaModel();

                wouDetaM.ImgIn = dt_Picture.Rows[s][StringTable.GetString2(348034)].ToString();

                wouDetaM.typename = dt_Picture.Rows[s][StringTable.GetString2(348054)].ToString();

                wouDetaM.loginname = dt_Picture.Rows[s][StringTable.GetString2(348071)].ToString();

                wouDetaM.times = dt_Picture.Rows[s][StringTable.GetString2(179055)].ToString();

                wouDetaM.address = dt_Picture.Rows[s][StringTable.GetString2(348090)].ToString();

                // As in the type variant, billdate is assigned only when the group has detail
                // rows.
                wouModel.billdate = newdt.Rows[i][StringTable.GetString2(149126)].ToString();

                // publicId holds the Date argument here instead of an image type.
                wouDetaM.publicId = Date;

                wouDetaM.pageType = pagetype;

                listImageDeta.Add(wouDetaM);

              }

            }

            wouModel.Lupimage = listImageDeta;

            listImage.Add(wouModel);
          }

        }

      }
      str = new StringBuilder();

      str.Append(StringTable.GetString2(347356));

      // Reached only when no earlier call threw, and always after the grouped read and detail
      // queries.
      bool bl1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str.ToString()) > 0;

      return listImage;
    }

    /// <summary>
    /// Returns the first table of one query on the table picked by choosetype, filtered by the
    /// escaped BTYPEID. Unlike the list methods, it runs no batch or follow-up statements and
    /// builds no models.
    /// </summary>
    public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
    {
      string Tablename = "";
      if (choosetype == StringTable.GetString2(346124))
      {
        Tablename = StringTable.GetString2(346135);
      }
      else
      {
        Tablename = StringTable.GetString2(346210);
      }
      string stStrsql = string.Concat(new string[]{

    StringTable.GetString2(352508),

    Tablename,

    StringTable.GetString2(352660),

    EscapeSql(BTYPEID),

    StringTable.GetString2(354005)

      });
      return SQLDBManger.getDbHelper(DbName).Query(stStrsql).Tables[0];
    }
  }
}
