/*
 * Checks that a property code allowed on an object is kept once. Adding it again returns the same
 * key, ending it empties the allowed list and logs the end, and adding it after the end gives a
 * new key.
 */
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class AllowedPropertyTests
	{
		[Fact]
		public void AllowedPropertyIsAddedOnceAndEnded()
		{
			baseProperty property = TestDb.NewProperty("S");
			baseList obj = TestDb.NewObject();

			long id = obj.AddAllowedProperty(property.Code, 0);
			Assert.True(id > 0);
			Assert.Equal(id, obj.AddAllowedProperty(property.Code, 0));
			DataTable allowed = obj.GetAllowedProperties();
			Assert.Single(allowed.Rows);
			Assert.Equal(property.Code, allowed.Rows[0]["CODE"]);
			Assert.Equal(property.Name, allowed.Rows[0]["NAME"]);

			obj.EndAllowedProperty(property.Code, 0);
			Assert.Empty(obj.GetAllowedProperties().Rows);
			Assert.True(new baseLog(TestDb.DB, "CZ").Load(obj.ID, "ukončení vlastnosti"));
			Assert.NotEqual(id, obj.AddAllowedProperty(property.Code, 0));
		}

		[Fact]
		public void UnknownPropertyThrows()
		{
			baseList obj = TestDb.NewObject();
			// Assert.Throws matches the exact type, so these calls must throw a plain Exception
			// and not a subclass such as baseException.
			Assert.Throws<System.Exception>(() => obj.AddAllowedProperty("NO-SUCH", 0));
			Assert.Throws<System.Exception>(() => obj.EndAllowedProperty("NO-SUCH", 0));
		}
	}
}
