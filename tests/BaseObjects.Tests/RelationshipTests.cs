/*
 * Tests role types, role-type groups and the relationships they type between two records. The
 * constructor saves a fresh group with one role type in it. The tests look these up by code, then
 * create, find and end relationships from either side. They also check that a failed save inside a
 * caller's transaction keeps the rest of that transaction.
 */
using System;
using System.Data;
using Xunit;

namespace cz.belletix.isor.BaseObjects.Tests
{
	public class RelationshipTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own group and role
		/// type with unique codes.
		/// </summary>
		private readonly baseRoleTypeGroup mGroup;
		private readonly baseRoleType mRoleType;

		public RelationshipTests()
		{
			mGroup = new baseRoleTypeGroup(TestDb.DB, "CZ");
			mGroup.Code = TestDb.Code("RTG");
			mGroup.Name = "Vztahy";
			mGroup.MinusCheck(mGroup.Save());

			mRoleType = new baseRoleType(TestDb.DB, "CZ");
			mRoleType.Code = TestDb.Code("OWNER");
			mRoleType.Name = "Vlastník";
			mRoleType.IdRoleTypeGroup = mGroup.ID;
			mRoleType.MinusCheck(mRoleType.Save());
		}

		[Fact]
		public void RoleTypesAndGroupsWithNames()
		{
			Assert.Equal(mGroup.ID, baseRoleTypeGroup.GetIdRoleTypeGroupByCode(TestDb.DB, mGroup.Code));
			Assert.Equal(mRoleType.ID, baseRoleType.GetIdRoleTypeByCodeAndGroup(TestDb.DB, mRoleType.Code, mGroup.ID));
			// Passing the role type's own ID as the group ID matches nothing, so a lookup with a
			// wrong pair gives -1.
			Assert.Equal(-1, baseRoleType.GetIdRoleTypeByCodeAndGroup(TestDb.DB, mRoleType.Code, mRoleType.ID));
			Assert.Equal(-1, baseRoleTypeGroup.GetIdRoleTypeGroupByCode(TestDb.DB, "NO-SUCH"));
			Assert.Equal("Vlastník", new baseRoleType(TestDb.DB, "CZ", mRoleType.ID).Name);
			Assert.Equal("Vztahy", new baseRoleTypeGroup(TestDb.DB, "CZ", mGroup.ID).Name);

			DataTable roleTypes = mGroup.GetRoleTypes();
			Assert.Single(roleTypes.Rows);
			Assert.Equal("Vlastník", roleTypes.Rows[0]["NAME"]);
			Assert.Single(baseRoleTypeGroup.GetRoleTypeGroups(TestDb.DB, "CZ").Select("CODE = '" + mGroup.Code + "'"));
		}

		[Fact]
		public void RelationshipIsCreatedFoundAndEnded()
		{
			baseList owner = TestDb.NewObject();
			baseList owned = TestDb.NewObject();

			// The first argument selects the side: with 0 the owner is side 0 and owned is the
			// other end, and owned finds the same relationship when asked with side 1.
			long id = owner.NewIdToRelationship(0, owned.ID, mRoleType.Code, mGroup.Code);
			DataTable fromOwned = owned.GetRelationships(1, mRoleType.Code, mGroup.Code);
			Assert.Equal(id, Convert.ToInt64(fromOwned.Rows[0]["IDRELATIONSHIPROLE"]));
			Assert.Equal(id, owned.SetIdToRelationship(1, owner.ID, mRoleType.Code, mGroup.Code));

			baseRelationship r = new baseRelationship(TestDb.DB, "CZ");
			Assert.True(r.Load(0, owner.ID, mRoleType.Code, mGroup.Code));
			Assert.Equal(id, r.ID);
			Assert.Equal(owned.ID, r.Id1);
			Assert.True(r.Load(owner.ID, owned.ID, mRoleType.ID, false));
			Assert.Equal(mRoleType.ID, new baseRelationship(TestDb.DB, "CZ", id).IdRoleType);
			// Side 2 is outside 0 and 1 and throws an OverflowException.
			Assert.Throws<OverflowException>(() => owner.GetRelationships(2, mRoleType.Code, mGroup.Code));

			// Ending by side, role and group returns the number of relationships ended, here 1.
			// The ended relationship is still found when Load's last argument is true, but not
			// when it is false.
			Assert.Equal(1, owner.EndRelationship(0, mRoleType.Code, mGroup.Code));
			Assert.False(r.Load(0, owner.ID, mRoleType.Code, mGroup.Code));
			Assert.True(r.Load(owner.ID, owned.ID, mRoleType.ID, true));

			// After the end a new relationship with a new ID is created. Ending it by both IDs and
			// the role type returns that ID, and a second end returns -1 and leaves the row count
			// of ID_RELATIONSHIPROLE unchanged.
			long again = owner.SetIdToRelationship(0, owned.ID, mRoleType.Code, mGroup.Code);
			Assert.NotEqual(id, again);
			Assert.Equal(again, owner.EndRelationship(owner.ID, owned.ID, mRoleType.ID));
			Assert.False(r.Load(owner.ID, owned.ID, mRoleType.ID, false));
			long rows = TestDb.Count("ID_RELATIONSHIPROLE");
			Assert.Equal(-1, owner.EndRelationship(owner.ID, owned.ID, mRoleType.ID));
			Assert.Equal(rows, TestDb.Count("ID_RELATIONSHIPROLE"));
		}

		[Fact]
		public void AddRelationShipRoleTwiceReturnsTheSameRelationship()
		{
			long id0 = TestDb.NewObject().ID;
			long id1 = TestDb.NewObject().ID;
			baseRoleTypeGroup other = new baseRoleTypeGroup(TestDb.DB, "CZ");
			other.Code = TestDb.Code("RTG");
			other.MinusCheck(other.Save());
			baseRoleType sameCode = new baseRoleType(TestDb.DB, "CZ");
			sameCode.Code = mRoleType.Code;
			sameCode.IdRoleTypeGroup = other.ID;
			sameCode.MinusCheck(sameCode.Save());

			// Another group holds a role type with the same code, so the group ID decides which
			// role type is used. With a final false the existing relationship comes back; with
			// true a different ID comes back.
			long id = baseRoleType.AddRelationShipRole(TestDb.DB, id0, id1, mRoleType.Code, mGroup.ID, 0, false);
			Assert.Equal(id, baseRoleType.AddRelationShipRole(TestDb.DB, id0, id1, mRoleType.Code, mGroup.ID, 0, false));
			Assert.Equal(id0, new baseRelationship(TestDb.DB, "CZ", id).Id0);
			Assert.NotEqual(id, baseRoleType.AddRelationShipRole(TestDb.DB, id0, id1, mRoleType.Code, mGroup.ID, 0, true));
			long inOther = baseRoleType.AddRelationShipRole(TestDb.DB, id0, id1, mRoleType.Code, other.ID, 0, false);
			Assert.Equal(sameCode.ID, new baseRelationship(TestDb.DB, "CZ", inOther).IdRoleType);
		}

		[Fact]
		public void FailedSaveInACallersTransactionLeavesItOpen()
		{
			// The record saved in the open transaction must still load after the commit, even
			// though the group save in between failed.
			Assert.True(TestDb.DB.BeginTransaction());
			long id = TestDb.NewList(TestDb.IdObjects, TestDb.Code("TRN")).ID;
			baseRoleTypeGroup group = new baseRoleTypeGroup(TestDb.DB, "CZ");
			group.Name = "Bez kódu";
			Assert.Equal(-1001, group.Save());
			TestDb.DB.CommitTransaction();

			Assert.True(new baseList(TestDb.DB, "CZ").Load(id));
		}

		[Fact]
		public void SetRoleTypeGivesMinusOneForAnUnknownCode()
		{
			baseRelationship r = new baseRelationship(TestDb.DB, "CZ");
			Assert.Equal(mRoleType.ID, r.SetRoleType(mRoleType.Code, mGroup.Code));
			Assert.Equal(-1, r.SetRoleType(mRoleType.Code, "NO-SUCH"));
		}
	}
}
