// The library's example: a language, the STATES list group with two items, a property of type S and
// one object, a code-list item, whose name, state and property value are set and printed.
// Run it on a fresh database: db/start.sh && dotnet run --project example
using System;
using System.Data;
using cz.belletix.db;

namespace cz.belletix.isor.BaseObjects.Example
{
	class Program
	{
		/// <summary>
		/// One end of validity, shared by the language, groups, items and property saved below, so
		/// all of them carry the same ValidTo.
		/// </summary>
		static readonly DateTime cValidTo = new DateTime(2999, 1, 1);

		/// <summary>
		/// Each code named later is saved before the call that names it: the COLOR property comes
		/// before SetValue("COLOR"), and the NEW item comes before SetState("NEW").
		/// </summary>
		static void Main()
		{
			// The BASEOBJECTS_DB variable wins when it is set. DBLib opens the connection in its
			// constructor, so an unreachable server fails here, before anything is saved.
			DBLib db = new DBLib(Environment.GetEnvironmentVariable("BASEOBJECTS_DB")
				?? "Server=127.0.0.1;Port=3307;Database=baseobjects;User ID=baseobjects;Password=baseobjects");

			baseLanguage language = new baseLanguage(db, "CZ");
			language.Code = "CZ";
			language.Name = "Čeština";
			language.IsSystemBool = true;
			language.ValidFrom = DateTime.Now;
			language.ValidTo = cValidTo;
			// MinusCheck passes a non-negative result of Save through and turns a negative one
			// into a baseException, so a failed save stops the example at that record.
			language.MinusCheck(language.Save());

			long idStates = NewListGroup(db, "STATES", "Stavy");
			NewList(db, idStates, "NEW", "Nový", 1);
			NewList(db, idStates, "DONE", "Hotový", 2);

			baseProperty property = new baseProperty(db, "CZ");
			property.Code = "COLOR";
			property.Name = "Barva";
			property.DataType = "S";
			property.ValidFrom = DateTime.Now;
			property.ValidTo = cValidTo;
			property.MinusCheck(property.Save());

			long idProduct = NewList(db, NewListGroup(db, "PRODUCTS", "Výrobky"), "TABLE", "Stůl", 1);

			baseList product = new baseList(db, "CZ", idProduct);
			product.SetName("Jídelní stůl", 0);
			product.SetState("NEW");
			// COLOR was saved with data type S, so the value lands in the StringValue column that
			// the loop below prints.
			product.SetValue("COLOR", "modrá", 0);

			Console.WriteLine("GetObjectName: " + product.GetObjectName());
			Console.WriteLine("GetObjectStateCode: " + product.GetObjectStateCode());
			foreach (DataRow row in product.GetPropertyValues().Rows)
			{
				Console.WriteLine("GetPropertyValues: {0} = {1}", row["Code"], row["StringValue"]);
			}
		}

		static long NewListGroup(DBLib db, string code, string name)
		{
			baseListGroup group = new baseListGroup(db, "CZ");
			group.Code = code;
			group.Name = name;
			group.ValidFrom = DateTime.Now;
			group.ValidTo = cValidTo;
			return group.MinusCheck(group.Save());
		}

		static long NewList(DBLib db, long idListGroup, string code, string name, long orderNum)
		{
			baseList item = new baseList(db, "CZ");
			item.IdListGroup = idListGroup;
			item.Code = code;
			item.Name = name;
			item.OrderNum = orderNum;
			item.ValidFrom = DateTime.Now;
			item.ValidTo = cValidTo;
			return item.MinusCheck(item.Save());
		}
	}
}
