/*
 * Checks a property of type N. It loads by key with its type and name and is found by code. It
 * lists as valid until EndProperty, after which only the full list has it, and an unknown code
 * gives -1.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class PropertyTests
	{
		/// <summary>
		/// Exactly one matching row is required, so a duplicated code would also count as not
		/// contained.
		/// </summary>
		private static bool Contains(DataTable dt, string code)
		{
			return dt.Select("CODE = '" + code + "'").Length == 1;
		}

		[Fact]
		public void PropertyIsValidUntilEnded()
		{
			baseProperty property = TestDb.NewProperty("N");
			baseProperty loaded = new baseProperty(TestDb.DB, "CZ", property.ID);
			Assert.Equal("N", loaded.DataType);
			Assert.Equal("Vlastnost " + property.Code, loaded.Name);
			Assert.Equal(property.ID, baseProperty.GetIdPropertyByCode(TestDb.DB, property.Code));
			Assert.True(Contains(baseProperty.GetValidProperties(TestDb.DB, "CZ"), property.Code));

			Assert.Equal(property.ID, loaded.EndProperty(0));
			Assert.False(Contains(baseProperty.GetValidProperties(TestDb.DB, "CZ"), property.Code));
			Assert.True(Contains(baseProperty.GetAllProperties(TestDb.DB, "CZ"), property.Code));
			Assert.Equal(-1, baseProperty.GetIdPropertyByCode(TestDb.DB, "NO-SUCH"));
		}
	}
}
