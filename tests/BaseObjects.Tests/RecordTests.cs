/*
 * Tests saving and loading the base record classes against the shared test database, with rows
 * built through TestDb under fresh codes. The cases cover reading a record back, updating it,
 * loading a missing ID, saving under a forced ID, a failing save and saving an unchanged record.
 */
using System;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class RecordTests
	{
		[Fact]
		public void SavedRecordLoadsBackAndUpdates()
		{
			baseList item = TestDb.NewList(TestDb.IdObjects, TestDb.Code("REC"));
			Assert.True(item.ID > 0);

			baseList loaded = new baseList(TestDb.DB, "CZ", item.ID);
			Assert.Equal(item.Code, loaded.Code);
			Assert.Equal(TestDb.IdObjects, loaded.IdListGroup);
			Assert.Equal("Položka " + item.Code, loaded.Name);
			Assert.Equal(TestDb.ValidTo, loaded.ValidTo);

			loaded.Code = TestDb.Code("UPD");
			Assert.Equal(item.ID, loaded.Save());

			// Reload(0) is expected to read the row again, so item picks up the code that was
			// saved through the other instance.
			Assert.True(item.Reload(0));
			Assert.Equal(loaded.Code, item.Code);
		}

		[Fact]
		public void LoadOfAMissingIdReturnsFalseAndKeepsTheRecord()
		{
			baseList item = TestDb.NewObject();
			Assert.False(item.Load(999999999999));
			Assert.True(item.IsLoaded);
			Assert.NotEqual(999999999999, item.ID);
		}

		[Fact]
		public void SetForceIDSavesUnderTheChosenID()
		{
			baseName name = new baseName(TestDb.DB, "CZ");
			// Zero is expected to leave the ID unforced; only the later 777 forces it.
			name.SetForceID(0);
			Assert.False(name.IsIDForced);
			name.SetForceID(777);
			name.Name = "Vynucené ID";
			Assert.Equal(777, name.Save());

			Assert.Equal("Vynucené ID", new baseName(TestDb.DB, "CZ", 777).Name);
		}

		[Fact]
		public void FailedSaveReturnsMinus1001AndKeepsLastError()
		{
			baseListGroup group = new baseListGroup(TestDb.DB, "CZ");
			group.Name = "Bez kódu";

			Assert.Equal(-1001, group.Save());
			Assert.NotNull(group.LastError);
			Assert.Contains("CODE", group.LastErrorMessage);
		}

		[Fact]
		public void UnchangedRecordIsNotSaved()
		{
			Assert.Equal(0, new baseName(TestDb.DB, "CZ").Save());
		}
	}
}
