/*
 * Checks a code-list item. It loads by key with the name NewList gave it, and it is found by its
 * code within a group given by key or by group code, with -1 when either is missing. Once ended,
 * its ValidTo lies in the past and the group has no valid items.
 */
using System;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class ListTests
	{
		[Fact]
		public void ItemIsFoundByCodeUntilEnded()
		{
			baseListGroup group = TestDb.NewListGroup(TestDb.Code("LIST"), null);
			baseList item = TestDb.NewList(group.ID, "RED");

			Assert.Equal("Položka RED", new baseList(TestDb.DB, "CZ", item.ID).Name);
			Assert.Equal(item.ID, baseList.GetIdByCode(TestDb.DB, "RED", group.ID));
			Assert.Equal(item.ID, baseList.GetIdByCodeCode(TestDb.DB, "RED", group.Code));
			Assert.Equal(-1, baseList.GetIdByCode(TestDb.DB, "BLUE", group.ID));
			Assert.Equal(-1, baseList.GetIdByCodeCode(TestDb.DB, "RED", "NO-SUCH-GROUP"));

			Assert.Equal(item.ID, item.EndList(0));
			Assert.True(new baseList(TestDb.DB, "CZ", item.ID).ValidTo < DateTime.Now);
			Assert.Empty(group.GetValidLists().Rows);
		}
	}
}
