using System;
using cz.belletix.db;
using Xunit;

// All tests share one database and one connection.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cz.belletix.isor.BaseObjects.Tests
{
	/// <summary>
	/// The database of db/start.sh, the language CZ and the STATES list group with NEW and DONE, and
	/// new rows under codes of their own.
	/// </summary>
	internal static class TestDb
	{
		public static readonly DateTime ValidTo = new DateTime(2999, 1, 1);
		public static readonly DBLib DB = new DBLib(Environment.GetEnvironmentVariable("BASEOBJECTS_DB")
			?? "Server=127.0.0.1;Port=3307;Database=baseobjects;User ID=baseobjects;Password=baseobjects");
		public static readonly long IdStates;
		public static readonly long IdObjects;
		private static int mCounter;

		static TestDb()
		{
			if (baseLanguage.GetIdLanguageByCode(DB, "CZ") < 0)
			{
				baseLanguage language = new baseLanguage(DB, "CZ");
				language.Code = "CZ";
				language.Name = "Čeština";
				language.ValidFrom = DateTime.Now;
				language.ValidTo = ValidTo;
				language.MinusCheck(language.Save());
			}
			IdStates = baseListGroup.GetListGroupByCode(DB, "STATES");
			if (IdStates < 0)
			{
				IdStates = NewListGroup("STATES", null).ID;
				NewList(IdStates, "NEW");
				NewList(IdStates, "DONE");
			}
			IdObjects = NewListGroup(Code("OBJECTS"), null).ID;
		}

		/// <summary>
		/// The number of rows in a table.
		/// </summary>
		public static long Count(string table)
		{
			return DB.GetLongResult("SELECT COUNT(*) FROM " + table, new ParameterCollection(DB));
		}

		/// <summary>
		/// A code used once in this run.
		/// </summary>
		public static string Code(string prefix)
		{
			return prefix + DateTime.Now.ToString("HHmmss") + (++mCounter);
		}

		public static baseListGroup NewListGroup(string code, long? idOver)
		{
			baseListGroup group = new baseListGroup(DB, "CZ");
			group.Code = code;
			group.Name = "Skupina " + code;
			group.IdListGroupOver = idOver;
			group.ValidFrom = DateTime.Now;
			group.ValidTo = ValidTo;
			group.MinusCheck(group.Save());
			return group;
		}

		public static baseList NewList(long idListGroup, string code)
		{
			baseList item = new baseList(DB, "CZ");
			item.IdListGroup = idListGroup;
			item.Code = code;
			item.Name = "Položka " + code;
			item.ValidFrom = DateTime.Now;
			item.ValidTo = ValidTo;
			item.MinusCheck(item.Save());
			return item;
		}

		public static baseProperty NewProperty(string dataType)
		{
			baseProperty property = new baseProperty(DB, "CZ");
			property.Code = Code("PROP");
			property.Name = "Vlastnost " + property.Code;
			property.DataType = dataType;
			property.ValidFrom = DateTime.Now;
			property.ValidTo = ValidTo;
			property.MinusCheck(property.Save());
			return property;
		}

		/// <summary>
		/// A new code-list item, loaded, to hold names, states, values and relationships.
		/// </summary>
		public static baseList NewObject()
		{
			return new baseList(DB, "CZ", NewList(IdObjects, Code("OBJ")).ID);
		}
	}
}
