/*
 * GenNewObjectCode, called on an object or statically, gives the prefix followed by six digits,
 * and two calls in a row give different codes.
 */
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class ObjectCodeTests
	{
		[Fact]
		public void EachCallGivesANewPaddedCode()
		{
			string first = TestDb.NewObject().GenNewObjectCode("INV", 6);
			string second = baseObject.GenNewObjectCode(TestDb.DB, "INV", 6);

			Assert.Matches("^INV[0-9]{6}$", first);
			Assert.Matches("^INV[0-9]{6}$", second);
			Assert.NotEqual(first, second);
		}
	}
}
