/*
 * Exercises baseLanguage. A language is saved under its own code, gets a Czech name through
 * baseObject.SetName, and loads by code or by key, with Name taken in the loading language and
 * SelfName in the language itself. Ending it drops it from the valid list but not from the full
 * one, and per-language name listings can leave out the codes they are given.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class LanguageTests
	{
		/// <summary>
		/// Gives the first row whose CODE matches, or null, which the tests use to assert absence.
		/// </summary>
		private static DataRow Find(DataTable dt, string code)
		{
			foreach (DataRow row in dt.Rows)
			{
				if (row["CODE"].ToString() == code) return row;
			}
			return null;
		}

		/// <summary>
		/// A language whose name is saved in its own language.
		/// </summary>
		private static baseLanguage NewLanguage(string selfName)
		{
			string code = "L" + TestDb.Code("").Substring(4);
			// The language is created in its own code, so the Name saved below is its name in
			// itself, which later reads return as SelfName or SELFNAME.
			baseLanguage language = new baseLanguage(TestDb.DB, code);
			language.Code = code;
			language.Name = selfName;
			language.ValidFrom = DateTime.Now;
			language.ValidTo = TestDb.ValidTo;
			language.MinusCheck(language.Save());
			return language;
		}

		[Fact]
		public void LanguageLoadsByCodeWithNameAndSelfName()
		{
			baseLanguage created = NewLanguage("Deutsch");
			baseObject.SetName(TestDb.DB, "CZ", created.ID, "Němčina", 0, 0);

			baseLanguage byCode = new baseLanguage(TestDb.DB, "CZ");
			Assert.True(byCode.Load(created.Code));
			Assert.Equal(created.ID, byCode.ID);
			Assert.Equal("Němčina", byCode.Name);
			Assert.Equal("Deutsch", byCode.SelfName);

			baseLanguage byId = new baseLanguage(TestDb.DB, "CZ", created.ID);
			Assert.Equal(created.Code, byId.Code);
			Assert.Equal(created.ID, baseLanguage.GetIdLanguageByCode(TestDb.DB, created.Code));
			// -1 marks a code that has no language.
			Assert.Equal(-1, baseLanguage.GetIdLanguageByCode(TestDb.DB, "NO-SUCH"));
		}

		[Fact]
		public void EndedLanguageLeavesTheValidList()
		{
			baseLanguage language = NewLanguage("Slovenčina");
			DataRow row = Find(language.GetValidLanguages("CZ"), language.Code);
			Assert.Equal("Slovenčina", row["SELFNAME"]);

			Assert.Equal(language.ID, language.EndLanguage(0));
			Assert.Null(Find(language.GetValidLanguages("CZ"), language.Code));
			Assert.NotNull(Find(language.GetAllLanguages("CZ"), language.Code));
		}

		[Fact]
		public void ObjectNamesInLanguagesLeaveOutTheExcludedCodes()
		{
			baseLanguage language = NewLanguage("English");
			baseList obj = TestDb.NewObject();
			obj.SetName("Stůl", 0);
			baseObject.SetName(TestDb.DB, language.Code, obj.ID, "Table", 0, 0);

			DataTable all = language.GetObjectNamesInLanguages(obj.ID, null);
			Assert.Equal("Stůl", Find(all, "CZ")["OBJECTNAME"]);
			Assert.Equal("Table", Find(all, language.Code)["OBJECTNAME"]);

			// The array lists the codes to leave out: passing CZ drops the Czech row and keeps the
			// new language's row.
			DataTable some = language.GetObjectNamesInLanguages(obj.ID, new string[] { "CZ" });
			Assert.Null(Find(some, "CZ"));
			Assert.NotNull(Find(some, language.Code));
		}

		[Fact]
		public void LoadOfAMissingLanguageReturnsFalse()
		{
			baseLanguage language = new baseLanguage(TestDb.DB, "CZ");
			Assert.False(language.Load("NO-SUCH"));
			// A failed Load leaves Code null and does not fill it with the code it looked for.
			Assert.Null(language.Code);
		}
	}
}
