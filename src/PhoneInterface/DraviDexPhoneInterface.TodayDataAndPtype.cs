/*
 * Reads and updates records through the database helper picked by the DbName key. TodayDataa
 * builds one query from fixed text fragments, inserts the same escaped start and end times into
 * six places, runs it, and returns its first result table. UpdatePtype takes JSON, writes its
 * descriptive fields through sql_table_cm, then runs a separate formatted statement with the price
 * values and the PtypeID. The two private helpers double single quotes in strings that are spliced
 * into SQL text.
 */
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
	public partial class DraviDexPhoneInterface : BasePhoneInterface
	{
		public override DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
		{
			// Both bounds are escaped once here and reused in every time window below, so each
			// window sees the same text. A null bound stays null, and string.Concat then inserts
			// it as empty text.
			string startTime = EscapeSqlLiteral(StartTime);
			string endTime = EscapeSqlLiteral(EndTime);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(StringTable.GetString2(1296291));
			stringBuilder.Append(StringTable.GetString2(3038485));
			stringBuilder.Append(StringTable.GetString2(1296737));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(1296774),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(1296844)
			}));
			stringBuilder.Append(StringTable.GetString2(2000033));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(1297270),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(1297335)
			}));
			stringBuilder.Append(StringTable.GetString2(2000451));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(1297769),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(1297834)
			}));
			stringBuilder.Append(StringTable.GetString2(1297845));
			stringBuilder.Append(StringTable.GetString2(2000881));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(1296774),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(1298267)
			}));
			stringBuilder.Append(StringTable.GetString2(1298278));
			stringBuilder.Append(StringTable.GetString2(2000996));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(2001392),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(1298771)
			}));
			stringBuilder.Append(StringTable.GetString2(2001489));
			stringBuilder.Append(string.Concat(new string[]
			{
				StringTable.GetString2(2001875),
				startTime,
				StringTable.GetString2(1296809),
				endTime,
				StringTable.GetString2(3038843)
			}));
			// Only Tables[0] is returned, so any later result sets from the batch are dropped.
			return SQLDBManger.getDbHelper(DbName).Query(stringBuilder.ToString()).Tables[0];
		}

		public override string UpdatePtype(string DbName, string BelratorValue)
		{
			// A JSON body of "null" yields a null updateP, and the first field assignment below
			// then throws NullReferenceException.
			UpdateP updateP = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
			Dictionary<string, object> fields = new Dictionary<string, object>();
			DataTable table = new DataTable();
			fields[StringTable.GetString2(229287)] = updateP.PtypeID;
			fields[StringTable.GetString2(249565)] = updateP.UserCode;
			fields[StringTable.GetString2(29313)] = updateP.FullName;
			// FullName fills two separate keys, so both columns get the same value.
			fields[StringTable.GetString2(1290847)] = updateP.FullName;
			fields[StringTable.GetString2(1290856)] = updateP.Standard;
			fields[StringTable.GetString2(1290873)] = updateP.Type;
			fields[StringTable.GetString2(1290882)] = updateP.Area;
			fields[StringTable.GetString2(1617680)] = updateP.Unit1;
			fields[StringTable.GetString2(1617691)] = updateP.Unit2;
			fields[StringTable.GetString2(1290910)] = updateP.UnitRate2;
			fields[StringTable.GetString2(1290929)] = updateP.UnitRate3;
			fields[StringTable.GetString2(3038854)] = updateP.BuyPrice1;
			fields[StringTable.GetString2(3038873)] = updateP.BuyPrice2;
			fields[StringTable.GetString2(3038892)] = updateP.BuyPrice3;
			fields[StringTable.GetString2(3038911)] = updateP.BuyPrice4;
			fields[StringTable.GetString2(3038930)] = updateP.BuyPrice5;
			// Keys that get no value from the request all receive the same constant string.
			fields[StringTable.GetString2(1290948)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(3038949)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(29576)] = updateP.Comment;
			fields[StringTable.GetString2(1291006)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(1291031)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(1291054)] = updateP.Barcode;
			fields[StringTable.GetString2(1291073)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(1291090)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(1291113)] = StringTable.GetString2(2997);
			fields[StringTable.GetString2(1290834)] = updateP.NamePy;
			// The field write finishes before the price statement below runs, and each call
			// fetches the helper again by DbName.
			table = SQLDBManger.getDbHelper(DbName).sql_table_cm(StringTable.GetString2(3038976), table, fields).Copy();
			StringBuilder stringBuilder = new StringBuilder();
			// The format string takes twelve arguments in this order: SalePrice1 to SalePrice10 at
			// indexes 0 to 9, PtypeID at 10 and RetailPrice at 11. Reordering this array changes
			// which column gets which value. A null argument is formatted as empty text.
			stringBuilder.Append(string.Format(StringTable.GetString2(3038997), new object[]
			{
				EscapeSqlValue(updateP.SalePrice1),
				EscapeSqlValue(updateP.SalePrice2),
				EscapeSqlValue(updateP.SalePrice3),
				EscapeSqlValue(updateP.SalePrice4),
				EscapeSqlValue(updateP.SalePrice5),
				EscapeSqlValue(updateP.SalePrice6),
				EscapeSqlValue(updateP.SalePrice7),
				EscapeSqlValue(updateP.SalePrice8),
				EscapeSqlValue(updateP.SalePrice9),
				EscapeSqlValue(updateP.SalePrice10),
				EscapeSqlValue(updateP.PtypeID),
				EscapeSqlValue(updateP.RetailPrice)
			}));
			SQLDBManger.getDbHelper(DbName).ExcueNoQuery(stringBuilder.ToString());
			// The method returns this fixed string on success. Failures show up only as exceptions
			// from the calls above.
			return StringTable.GetString2(1238423);
		}

		private static string EscapeSqlLiteral(string value)
		{
			// This doubles each single quote so the value stays inside a quoted SQL literal, for
			// example "it's" becomes "it''s". Null is returned as null.
			return value == null ? null : value.Replace("'", "''");
		}

		private static object EscapeSqlValue(object value)
		{
			string text = value as string;
			// Only strings are escaped. Numbers and other non-string objects pass through
			// unchanged and are formatted by string.Format.
			return text != null ? EscapeSqlLiteral(text) : value;
		}
	}
}
