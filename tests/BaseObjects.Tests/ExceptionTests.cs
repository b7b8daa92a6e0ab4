/*
 * Pins down baseException's checks. Each check returns its input when it passes. On failure it
 * throws with RetId set to the code, or to -1000 for MinusZeroCheck on zero, -1 for BoolCheck and
 * -1020 for a ReturnCheck mismatch. The int constructor throws by itself, with its text for a
 * known code and a generic text otherwise. A check called on an object also writes a row to
 * ID_EXCEPTION.
 */
using System;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class ExceptionTests
	{
		[Fact]
		public void ChecksThrowWithTheirMessageAndRetId()
		{
			Assert.Equal(5, baseException.MinusCheck(5, null));
			Assert.Equal(5, baseException.MinusZeroCheck(5, "X", null));
			Assert.True(baseException.BoolCheck(true, null));
			Assert.Equal(2, baseException.ReturnCheck(2, 2, null));

			baseException e = Assert.Throws<baseException>(() => baseException.MinusCheck(-5, "Chyba", null));
			// The message is the text, a space, the code in parentheses and a trailing space:
			// "Chyba" with -5 gives "Chyba (-5) ".
			Assert.Equal("Chyba (-5) ", e.Message);
			Assert.Equal(-5, e.RetId);
			e = Assert.Throws<baseException>(() => baseException.MinusZeroCheck(0, "X", null));
			Assert.Equal("X (-1000) ", e.Message);
			Assert.Equal(-1000, e.RetId);
			e = Assert.Throws<baseException>(() => baseException.BoolCheck(false, null));
			Assert.Equal("false", e.Message);
			Assert.Equal(-1, e.RetId);
			e = Assert.Throws<baseException>(() => baseException.BoolCheck(false, "Neplatné", null));
			Assert.Equal("Neplatné", e.Message);
			e = Assert.Throws<baseException>(() => baseException.ReturnCheck(1, 2, null));
			Assert.Equal(-1020, e.RetId);
		}

		[Fact]
		public void IntConstructorThrowsTheTextOfItsCode()
		{
			baseException e = Assert.Throws<baseException>(() => new baseException(-1010, null));
			Assert.Equal("NO UPDATE", e.Message);
			Assert.Equal(-1010, e.RetId);
			e = Assert.Throws<baseException>(() => new baseException(-5, null));
			Assert.Equal("Nedefinovaná chyba (-5)", e.Message);
		}

		[Fact]
		public void ExceptionWithAnObjectIsRecorded()
		{
			baseList obj = TestDb.NewObject();
			string message = TestDb.Code("Zaznamenaná chyba ");
			baseException e = Assert.Throws<baseException>(() => obj.MinusCheck(-7, message));
			Assert.Equal(-7, e.RetId);

			cz.belletix.db.ParameterCollection pars = new cz.belletix.db.ParameterCollection(TestDb.DB);
			pars.AddLong("ID0", obj.ID);
			System.Data.DataTable rows = TestDb.DB.GetDataTable("SELECT * FROM ID_EXCEPTION WHERE ID0 = @ID0", pars);
			Assert.Single(rows.Rows);
			Assert.Equal(-7L, Convert.ToInt64(rows.Rows[0]["RETVALUE"]));
			// The stored MESSAGE is the exception's full message, so it carries the appended code
			// and the trailing space and not just the text that was passed in.
			Assert.Equal(message + " (-7) ", rows.Rows[0]["MESSAGE"]);
		}
	}
}
