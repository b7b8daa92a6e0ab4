/*
 * Checks baseListGroup. GetListGroups lists groups depth first, with the level in the first
 * column, so each child follows its parent. Ended groups appear only when all are asked for.
 * Lookups by code give -1 when the code is missing. The maximum order number and the valid and all
 * item lists follow the items that are saved and ended.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class ListGroupTests
	{
		/// <summary>
		/// Gives the row's position, or -1, so a test can inspect the rows right after a parent.
		/// </summary>
		private static int IndexOf(DataTable dt, string code)
		{
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (dt.Rows[i]["CODE"].ToString() == code) return i;
			}
			return -1;
		}

		[Fact]
		public void GetListGroupsPutsEachChildRightAfterItsParent()
		{
			baseListGroup top = TestDb.NewListGroup(TestDb.Code("TOP"), null);
			baseListGroup child = TestDb.NewListGroup(TestDb.Code("CHILD"), top.ID);
			baseListGroup grandChild = TestDb.NewListGroup(TestDb.Code("GRAND"), child.ID);

			DataTable dt = top.GetListGroups("CZ", false);
			int i = IndexOf(dt, top.Code);
			// The hierarchy code converts the level to whatever type the first column has, so the
			// test reads it as a long.
			Assert.Equal(0L, Convert.ToInt64(dt.Rows[i][0]));
			Assert.Equal(child.Code, dt.Rows[i + 1]["CODE"]);
			Assert.Equal(1L, Convert.ToInt64(dt.Rows[i + 1][0]));
			Assert.Equal(grandChild.Code, dt.Rows[i + 2]["CODE"]);
			Assert.Equal(2L, Convert.ToInt64(dt.Rows[i + 2][0]));
			Assert.Equal("Skupina " + child.Code, dt.Rows[i + 1]["NAME"]);

			// With a code as the third argument, the group with that code is absent from the
			// result.
			dt = top.GetListGroups("CZ", false, child.Code);
			Assert.Equal(-1, IndexOf(dt, child.Code));
		}

		[Fact]
		public void EndedGroupIsListedOnlyAmongAll()
		{
			baseListGroup group = TestDb.NewListGroup(TestDb.Code("END"), null);
			Assert.Equal(group.ID, group.EndListGroup(0));

			Assert.Equal(-1, IndexOf(group.GetListGroups("CZ", false), group.Code));
			Assert.NotEqual(-1, IndexOf(group.GetListGroups("CZ", true), group.Code));
		}

		[Fact]
		public void ListsOfTheGroupAndLookUps()
		{
			baseListGroup group = TestDb.NewListGroup(TestDb.Code("LG"), null);
			Assert.Equal(group.ID, baseListGroup.GetListGroupByCode(TestDb.DB, group.Code));
			Assert.Equal(-1, baseListGroup.GetListGroupByCode(TestDb.DB, "NO-SUCH-GROUP"));
			// A group with no items gives 0 as its maximum order number.
			Assert.Equal(0, baseListGroup.GetListGroupMaxOrdernum(TestDb.DB, group.ID));

			baseList first = TestDb.NewList(group.ID, "A");
			baseList second = TestDb.NewList(group.ID, "B");
			// The second item is resaved with order number 5 and the first is ended. The maximum
			// is then 5, the ended item still counts in GetAllLists (2 rows), and it is missing
			// from GetValidLists (1 row).
			second.OrderNum = 5;
			second.MinusCheck(second.Save());
			first.EndList(0);

			Assert.Equal(5, baseListGroup.GetListGroupMaxOrdernum(TestDb.DB, group.ID));
			DataTable valid = group.GetValidLists();
			Assert.Single(valid.Rows);
			Assert.Equal("Položka B", valid.Rows[0]["NAME"]);
			Assert.Equal(2, group.GetAllLists().Rows.Count);
		}
	}
}
