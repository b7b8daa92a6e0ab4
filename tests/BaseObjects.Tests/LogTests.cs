/*
 * Checks baseLog entries for one object. Saving it writes an entry found by its operation text,
 * SetLog and CreateLog each add one more, and GetObjectLogs then returns exactly those three.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class LogTests
	{
		[Fact]
		public void EverySaveAndSetLogWritesAnEntry()
		{
			baseList obj = TestDb.NewObject();
			baseLog saved = new baseLog(TestDb.DB, "CZ");
			Assert.True(saved.Load(obj.ID, "Uložení List"));
			Assert.Equal(obj.ID, saved.Id0);

			long id = obj.SetLog("Kontrola objektu s dlouhým popisem", 7, "poznámka", 42);
			baseLog entry = new baseLog(TestDb.DB, "CZ", id);
			// The stored Operation is cut to its first 18 characters, "Kontrola objektu s", out of
			// the longer text that was passed in.
			Assert.Equal("Kontrola objektu s", entry.Operation);
			Assert.Equal(7, entry.IdUser);
			Assert.Equal(42, entry.Result);
			Assert.Equal("poznámka", entry.Note);

			long created = baseLog.CreateLog(TestDb.DB, obj.ID, "Ruční záznam", 3, 11, "", 5);
			baseLog manual = new baseLog(TestDb.DB, "CZ");
			Assert.True(manual.Load(obj.ID, "Ruční záznam"));
			Assert.Equal(created, manual.ID);
			Assert.Equal(11, manual.IdLogPlace);
			Assert.False(manual.Load(obj.ID, "Nic"));

			DataTable logs = baseLog.GetObjectLogs(TestDb.DB, obj.ID);
			Assert.Equal(3, logs.Rows.Count);
		}
	}
}
