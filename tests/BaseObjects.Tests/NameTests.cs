/*
 * Checks SetName on one object. The first call creates a name link and later calls reuse its key.
 * The full name reads back through GetObjectName while Shortname keeps a cut form. A null name
 * removes the name and its link, leaving an empty name and no name rows.
 */
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class NameTests
	{
		[Fact]
		public void NameIsSetChangedAndCleared()
		{
			baseList obj = TestDb.NewObject();

			long idLink = obj.SetName("Židle", 0);
			Assert.Equal("Židle", obj.GetObjectName("CZ"));
			Assert.Equal(idLink, obj.SetName("Křeslo s dlouhým jménem, které se nevejde", 0));
			Assert.Equal("Křeslo s dlouhým jménem, které se nevejde", obj.GetObjectName());

			baseObjectName link = new baseObjectName(TestDb.DB, "CZ");
			Assert.True(link.LoadByIdObject(obj.ID));
			baseName name = new baseName(TestDb.DB, "CZ", link.IdName);
			// Shortname is cut to 30 characters, "Křeslo s dlouhým jménem, které", while the full
			// name above is kept whole.
			Assert.Equal("Křeslo s dlouhým jménem, které", name.Shortname);
			Assert.Equal(link.IdName, System.Convert.ToInt64(obj.GetAllNames().Rows[0]["IDNAME"]));

			Assert.Equal(idLink, obj.SetName(null, 0));
			Assert.Equal("", obj.GetObjectName());
			Assert.Empty(obj.GetAllNames().Rows);
			Assert.False(new baseObjectName(TestDb.DB, "CZ").LoadByIdObject(obj.ID));
		}
	}
}
