/*
 * Maps a row of ID_ROLETYPE and adds static helpers that resolve role type IDs and create
 * relationship rows. The localized Name is not a mapped column. Load fills it through
 * GetObjectName after base.Load succeeds, and Save writes it through SetName, inside the same
 * transaction, once base.Save has produced an ID. AddRelationShipRole builds a baseRelationship
 * and gets its role type from GetIdRoleTypeByCodeAndGroup.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
using cz.belletix.log;


namespace cz.belletix.isor.BaseObjects
{
	[Table("ID_ROLETYPE","IDROLETYPE")]
	public class baseRoleType : baseObject
	{
		private string mCode;
		private string mName;
		private long mIdRoleTypeGroup;
		
		public baseRoleType(DBLib DB, string codeLanguage) : base(DB,codeLanguage)
		{
		}
		
		public baseRoleType(DBLib DB, string codeLanguage, long iD0) : base(DB,codeLanguage,iD0)
		{
		}

		protected override void setMyEntity()
		{
			mEntity = "ID_ROLETYPE";
		}

		public override bool Load(long iD)
		{
			bool result = base.Load(iD);
			if(result)
				mName = GetObjectName();
			return result;
		}
		
		public override long Save(bool saveAlways, long iDUser)
		{
			if (!mIsChanged && !saveAlways)
				return 0;
			
			bool lTransactionIsInitiated = DB.BeginTransaction();
			try
			{
				mID = base.Save(saveAlways, iDUser);
				// The name can only be stored against an existing ID, so it is skipped when
				// base.Save returns 0 or less.
				if ( mID > 0)
				{
					SetName(Name, iDUser);
				}
				if ( lTransactionIsInitiated )
				{
					DB.CommitTransaction();
				}
				mIsChanged = false;
				SetLog("Uložení RoleType", iDUser, "", ID);
				return ID;
			}
			catch( Exception ex)
			{
				try
				{
					if (lTransactionIsInitiated) DB.RollbackTransaction();
				}
				catch
				{}
				mLastError = ex;
				return -1001L;
			}
		}
		
		public static long GetIdRoleTypeByCodeAndGroup(DBLib DB, string codeRoleType, long idRoleTypeGroup)
		{
			string strSQL = @"SELECT IDRoleType FROM ID_RoleType t
							WHERE t.CODE = @CODE AND t.IDROLETYPEGROUP = @IDGROUP";
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("CODE", codeRoleType);
			pars.AddLong("IDGROUP", idRoleTypeGroup);
			DataTable dt = DB.GetDataTable(strSQL, pars);
			// Exactly one match returns its ID; no match or several matches return -1.
			if(dt.Rows.Count == 1)
				return Convert.ToInt64(dt.Rows[0]["IDRoleType"].ToString());
			
			return -1;
		}
		
		public static long AddRelationShipRole(DBLib DB, long id0, long id1, string codeRoleType,
		                                       long idRoleTypeGroup, long idUser, bool ignoreExistRelation)
		{
			System.Data.DataTable dt = new System.Data.DataTable();
			// When ignoreExistRelation is true, no lookup runs and dt stays empty, so a new
			// relationship is always created.
			if(!ignoreExistRelation)
			{
				string strSQL = "SELECT * FROM ID_RELATIONSHIPROLE WHERE  IDROLETYPE = (SELECT IDROLETYPE FROM ID_ROLETYPE WHERE CODE = @ROLETYPECODE AND IDROLETYPEGROUP = @IDGROUP) AND ID0 = @ID0 AND ID1 = @ID1";
				ParameterCollection pars = new ParameterCollection(DB);
				pars.AddString("ROLETYPECODE", codeRoleType);
				pars.AddLong("ID0", id0);
				pars.AddLong("ID1", id1);
				pars.AddLong("IDGROUP", idRoleTypeGroup);
				
				dt = DB.GetDataTable(strSQL, pars);
			}
			
			if(dt.Rows.Count == 0)
			{
				//Vytvoříme RelationShip a vrátíme jeho ID
				baseRelationship relationship = new baseRelationship(DB, "CZ");
				relationship.Id0 = id0;
				relationship.Id1 = id1;
				// If the code is not found in the group, -1 is stored as the role type and the
				// save still goes ahead.
				relationship.IdRoleType = GetIdRoleTypeByCodeAndGroup(DB, codeRoleType, idRoleTypeGroup);
				relationship.ValidFrom = DateTime.Now;
				// The new link starts now and runs until a fixed end set here, so the
				// time-filtered Load overloads treat it as valid.
				relationship.ValidTo = new DateTime(2999, 1, 1);
				
				return relationship.MinusCheck(relationship.Save(idUser));
			}
			else
				return Convert.ToInt64(dt.Rows[0]["IDRELATIONSHIPROLE"]);
		}		
		
		[Column()]
		public string Code
		{
			get
			{
				return mCode;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mCode);
				mCode = value;
			}
		}


		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mName);
				mName = value;
			}
		}

		[Column()]
		public long IdRoleTypeGroup
		{
			get
			{
				return mIdRoleTypeGroup;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mIdRoleTypeGroup);
				mIdRoleTypeGroup = value;
			}
		}
	}
}
