/*
 * Covers the helpers on baseObject. ReplaceDBNulls overwrites each DBNull with a fixed value of
 * its column's type, such as an empty string, MinValue or an empty byte array for a blob, and
 * leaves other cells as they are. GetIdListStringOfInt64 joins ids as quoted, comma-separated
 * text.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class HelperTests
	{
		[Fact]
		public void ReplaceDBNullsPutsInTheSentinelOfEachType()
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("S", typeof(string));
			dt.Columns.Add("D", typeof(DateTime));
			dt.Columns.Add("I", typeof(int));
			dt.Columns.Add("L", typeof(long));
			dt.Columns.Add("M", typeof(decimal));
			dt.Columns.Add("C", typeof(char));
			dt.Columns.Add("B", typeof(byte));
			dt.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
			dt.Rows.Add("x", DBNull.Value, 1, 2L, 3m, 'c', (byte)4);
			DataSet ds = new DataSet();
			ds.Tables.Add(dt);

			TestDb.NewObject().ReplaceDBNulls(ds);
			// Numeric cells get their type's MinValue and not 0, so a replaced int reads
			// -2147483648; for byte, MinValue is 0.
			Assert.Equal(new object[] { "", DateTime.MinValue, int.MinValue, long.MinValue, decimal.MinValue, char.MinValue, (byte)0 }, dt.Rows[0].ItemArray);
			Assert.Equal(new object[] { "x", DateTime.MinValue, 1, 2L, 3m, 'c', (byte)4 }, dt.Rows[1].ItemArray);
		}

		[Fact]
		public void ReplaceDBNullsGivesAnEmptyBlobToAStringValue()
		{
			string code = TestDb.NewProperty("S").Code;
			baseList obj = TestDb.NewObject();
			obj.SetValue(code, "modrá", 0);

			DataTable values = new baseList(TestDb.DB, "CZ", obj.ID).GetPropertyValues();
			obj.ReplaceDBNulls(values);
			Assert.Equal(new byte[0], values.Rows[0]["BlobValue"]);
		}

		[Fact]
		public void IdListStringQuotesEachId()
		{
			// 3000000000 is past the int range, so the long is written in full; an empty array
			// gives an empty string and not a pair of quotes.
			Assert.Equal("'5', '3000000000'", baseObject.GetIdListStringOfInt64(new long[] { 5, 3000000000 }));
			Assert.Equal("", baseObject.GetIdListStringOfInt64(new long[0]));
		}
	}
}
