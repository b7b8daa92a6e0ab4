/*
 * Tests setting and reading a record's state, where states come from a list group: STATES by
 * default, or a named group. Setting a state adds a state row, and the record's state code and
 * name then report it. An unknown code throws and leaves the current state as it was.
 */
using System;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class StateTests
	{
		[Fact]
		public void StateIsSetAndChanged()
		{
			baseList obj = TestDb.NewObject();
			long first = obj.SetState("NEW");
			Assert.Equal("NEW", obj.GetObjectStateCode());
			// The code matches regardless of case, and setting the current state again returns the
			// same state ID rather than a new one.
			Assert.Equal(first, obj.SetState("new"));

			long second = obj.SetState("DONE");
			Assert.NotEqual(first, second);
			Assert.Equal("DONE", obj.GetObjectStateCode());
			Assert.Equal("Položka DONE", obj.GetObjectStateName());

			baseObjectState state = new baseObjectState(TestDb.DB, "CZ");
			Assert.True(state.LoadByIdObject(obj.ID));
			Assert.Equal(second, state.ID);
			long idDone = baseObjectState.GetIdStateByCode(TestDb.DB, "DONE");
			Assert.Equal(idDone, state.IdStateType);
			// SetIdStateType returns the ID of the list item with that code in STATES.
			Assert.Equal(baseList.GetIdByCode(TestDb.DB, "NEW", TestDb.IdStates), state.SetIdStateType("NEW"));
			Assert.Equal(-1, baseObjectState.GetIdStateByCode(TestDb.DB, "NO-SUCH"));
		}

		[Fact]
		public void StateFromANamedGroup()
		{
			baseListGroup group = TestDb.NewListGroup(TestDb.Code("PHASES"), null);
			TestDb.NewList(group.ID, "OPEN");
			TestDb.NewList(group.ID, "CLOSED");
			baseList obj = TestDb.NewObject();

			obj.SetState("OPEN", group.Code);
			obj.SetState("CLOSED", group.Code);
			Assert.Equal("CLOSED", obj.GetObjectStateCode());
			Exception e = Assert.Throws<Exception>(() => obj.SetState("NEW", group.Code));
			Assert.Equal("Kód stavu NEW není v číselníku " + group.Code, e.Message);
			Assert.Equal("CLOSED", obj.GetObjectStateCode());
		}

		[Fact]
		public void UnknownStateThrows()
		{
			baseList obj = TestDb.NewObject();
			Exception e = Assert.Throws<Exception>(() => obj.SetState("NO-SUCH"));
			Assert.Equal("Kód stavu NO-SUCH není v číselníku", e.Message);
			// While no state has been set, the state code is an empty string.
			Assert.Equal("", obj.GetObjectStateCode());

			obj.SetState("NEW");
			Assert.Throws<Exception>(() => obj.SetState("NO-SUCH"));
			Assert.Equal("NEW", obj.GetObjectStateCode());
		}
	}
}
