/*
 * Checks property values on objects. SetValue stores each data type in its own column and returns
 * the same key when the value changes. Values load with the object, are read one by one and are
 * listed across objects, and EndValue removes them from all of these reads. An unknown property
 * code gives -1, and a type letter with no column throws.
 */
using System;
using System.Data;
using cz.belletix.db;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class PropertyValueTests
	{
		/// <summary>
		/// A code-list item that lets the tests call the protected EndValue.
		/// </summary>
		private class ValueHolder : baseList
		{
			public ValueHolder(DBLib DB, string codeLanguage, long iD0) : base(DB, codeLanguage, iD0) { }

			public long End(string propertyCode)
			{
				return EndValue(propertyCode);
			}
		}

		/// <summary>
		/// Both sides are converted before comparing because the database hands values back in its
		/// own types: 7 given as an int compares as 7m, and the date text becomes a DateTime.
		/// Strings and byte arrays compare as they are.
		/// </summary>
		private static object Normalized(string dataType, object value)
		{
			switch (dataType)
			{
				case "N": return Convert.ToDecimal(value);
				case "D": return Convert.ToDateTime(value);
				case "L": return Convert.ToInt64(value);
				default: return value;
			}
		}

		/// <summary>
		/// Each row gives the type letter, the column where GetPropertyValues returns that type,
		/// and two values, the second replacing the first.
		/// </summary>
		[Theory]
		[InlineData("S", "StringValue", "modrá", "zelená")]
		[InlineData("T", "TextValue", "dlouhý text", "jiný text")]
		[InlineData("N", "NumberValue", 12.5, 7)]
		[InlineData("D", "DateValue", "2026-01-02 03:04:05", "2027-05-06 07:08:09")]
		[InlineData("B", "BlobValue", new byte[] { 1, 2 }, new byte[] { 3 })]
		[InlineData("L", "IdList", 5L, 9L)]
		public void ValueOfEachTypeIsSetAndChanged(string dataType, string column, object first, object second)
		{
			string code = TestDb.NewProperty(dataType).Code;
			baseList obj = TestDb.NewObject();

			long id = obj.SetValue(code, first, 0);
			Assert.True(id > 0);
			// Changing the value updates the existing row, so the same key comes back.
			Assert.Equal(id, obj.SetValue(code, second, 0));

			DataTable values = new baseList(TestDb.DB, "CZ", obj.ID).GetPropertyValues();
			Assert.Single(values.Rows);
			Assert.Equal(code, values.Rows[0]["Code"]);
			// Only the second value is expected, and together with Assert.Single this shows the
			// update replaced the first value and did not add a row.
			Assert.Equal(Normalized(dataType, second), Normalized(dataType, values.Rows[0][column]));
		}

		[Fact]
		public void ValueIsReadOnLoadAndEnded()
		{
			string code = TestDb.NewProperty("S").Code;
			ValueHolder obj = new ValueHolder(TestDb.DB, "CZ", TestDb.NewObject().ID);
			Assert.False(obj.ExistValue(code));
			Assert.False(basePropertyValue.ExistPropertyValueForObject(TestDb.DB, obj.ID, code));
			// Ending a value that was never set returns -1 and leaves the PROPERTYVALUE row count
			// unchanged.
			long rows = TestDb.Count("PROPERTYVALUE");
			Assert.Equal(-1, obj.End(code));
			Assert.Equal(rows, TestDb.Count("PROPERTYVALUE"));
			long id = obj.SetValue(code, "modrá", 0);

			// A fresh holder is loaded by key, so ExistValue, GetPropertyList and GetValue read
			// what loading brought in and not what SetValue left on obj.
			ValueHolder loaded = new ValueHolder(TestDb.DB, "CZ", obj.ID);
			Assert.True(loaded.ExistValue(code));
			Assert.Equal(new string[] { code }, loaded.GetPropertyList());
			Assert.Equal("modrá", loaded.GetValue(code).StringValue);
			basePropertyValue value = new basePropertyValue(TestDb.DB, "CZ");
			Assert.True(value.Load(obj.ID, code));
			Assert.Equal(id, value.ID);
			Assert.True(basePropertyValue.ExistPropertyValueForObject(TestDb.DB, obj.ID, code));
			Assert.Single(baseObject.GetObjectsPropertyValues(TestDb.DB, new long[] { obj.ID }).Rows);
			// An empty array of ids gives an empty table, not an error.
			Assert.Empty(baseObject.GetObjectsPropertyValues(TestDb.DB, new long[0]).Rows);

			Assert.Equal(id, loaded.End(code));
			Assert.Null(new baseList(TestDb.DB, "CZ", obj.ID).GetValue(code));
			Assert.Empty(baseObject.GetObjectsPropertyValues(TestDb.DB, new long[] { obj.ID }).Rows);
		}

		[Fact]
		public void ValueIsSetOnAnObjectThatWasNeverLoaded()
		{
			string code = TestDb.NewProperty("S").Code;
			// This object is used as NewList returned it, without loading it again, and the value
			// is still visible both on it and on a fresh load.
			baseList obj = TestDb.NewList(TestDb.IdObjects, TestDb.Code("NEW"));

			long id = obj.SetValue(code, "modrá", 0);
			Assert.Equal(id, obj.GetValue(code).ID);
			Assert.Equal("modrá", new baseList(TestDb.DB, "CZ", obj.ID).GetValue(code).StringValue);
		}

		[Fact]
		public void UnknownPropertyOrTypeIsRefused()
		{
			baseList obj = TestDb.NewObject();
			// An unknown property code is refused with -1 and no exception, while a known property
			// with type X throws a plain Exception.
			Assert.Equal(-1, obj.SetValue("NO-SUCH", "x", 0));

			string code = TestDb.NewProperty("X").Code;
			Exception e = Assert.Throws<Exception>(() => obj.SetValue(code, "x", 0));
			Assert.Equal("Nenalezen type (X)", e.Message);
		}
	}
}
