/*
 * Maps one row of ID_RELATIONSHIPROLE, which links two object IDs (Id0, Id1) under a role type for
 * a validity period, onto the inherited load and save machinery. Each column setter raises the
 * inherited mIsChanged flag, and Save writes only when that flag or saveAlways is set. The extra
 * Load overloads first query for a single matching IDRELATIONSHIPROLE and then pass it to the
 * ID-based Load.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
using cz.belletix.log;


namespace cz.belletix.isor.BaseObjects
{
	[Table("ID_RELATIONSHIPROLE", "IDRELATIONSHIPROLE")]
	public class baseRelationship : baseObject
	{
		/// <summary>
		/// Id0 and Id1 are the two linked object IDs; Load(byte, ...) picks which one to match by
		/// position.
		/// </summary>
		private long mId0;
		private long mId1;
		private long mIdRoleType;
		private DateTime mValidFrom;
		private DateTime mValidTo;
		private decimal? mNumberValue1;
		
		public baseRelationship(DBLib DB, string codeLanguage) : base(DB,codeLanguage)
		{
		}
		
		public baseRelationship(DBLib DB, string codeLanguage, long id) : base(DB,codeLanguage,id)
		{
		}

		[Column()]
		public long Id0
		{
			get
			{
				return mId0;
			}
			set
			{
				// The flag is sticky: setting Id0 from 3 to 5 and back to 3 still leaves
				// mIsChanged true until Save clears it.
				mIsChanged = mIsChanged || (value != mId0);
				mId0 = value;
			}
		}

		[Column()]
		public long Id1
		{
			get
			{
				return mId1;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mId1);
				mId1 = value;
			}
		}

		[Column()]
		public long IdRoleType
		{
			get
			{
				return mIdRoleType;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mIdRoleType);
				mIdRoleType = value;
			}
		}

		[Column()]
		public DateTime ValidFrom
		{
			get
			{
				return mValidFrom;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mValidFrom);
				mValidFrom = value;
			}
		}

		[Column()]
		public DateTime ValidTo
		{
			get
			{
				return mValidTo;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mValidTo);
				mValidTo = value;
			}
		}

		[Column()]
		public decimal? NumberValue1
		{
			get
			{
				return mNumberValue1;
			}
			set
			{
				mIsChanged = mIsChanged || (value != mNumberValue1);
				mNumberValue1 = value;
			}
		}

		/// <summary>
		/// Finds the role type by its code within the group that has the given group code. Exactly
		/// one match stores its ID; zero or several matches store -1. Either value goes through the
		/// setter, so it may mark the object changed, and the stored value is returned.
		/// </summary>
		public long SetRoleType(string codeRoleType, string codeRoleTypeGroup)
		{
			string strSQL= @"SELECT t.IDROLETYPE 
                         FROM ID_ROLETYPE t
                         WHERE t.CODE = @CODEROLETYPE
                                AND t.IDROLETYPEGROUP = (SELECT r.IDROLETYPEGROUP FROM ID_ROLETYPEGROUP r WHERE r.CODE = @CODEROLETYPEGROUP)";
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("CODEROLETYPE", codeRoleType);
			pars.AddString("CODEROLETYPEGROUP", codeRoleTypeGroup);
			DataTable dt = DB.GetDataTable(strSQL, pars);
			if(dt.Rows.Count == 1)
				this.IdRoleType = Convert.ToInt64(dt.Rows[0]["IDROLETYPE"].ToString());
			else
				this.IdRoleType = -1;
			
			return this.IdRoleType;
		}
		
		protected override void setMyEntity()
		{
			mEntity = "ID_RELATIONSHIPROLE";
		}
		
		public override bool Load(long iD)
		{
			return base.Load(iD);
		}
		
		public bool Load(byte myPosition,
		                 long idObject,
		                 string roleTypeCode,
		                 string roleTypeGroup)
		{
			// myPosition 0 matches the object on ID0 and 1 matches it on ID1; any other value
			// throws OverflowException before a query runs.
			string strSQL = "SELECT * FROM ID_RELATIONSHIPROLE t WHERE ";
			//Zjistíme, zda se máme zavlásit na ID0 či ID1
			if(myPosition == 0)
				strSQL += "t.ID0 = ";
			else if (myPosition == 1)
				strSQL += "t.ID1 = ";
			else
				throw new OverflowException("myPosition může nabývat pouze hodnot 0 či 1.");
			
			strSQL += "@IDOBJECT AND t.IDROLETYPE = ";
			
			//Zavlásíme se na příslušný ROLETYPE
			strSQL += "(SELECT IDROLETYPE FROM ID_ROLETYPE WHERE CODE = @ROLETYPECODE ";
			strSQL += "AND IDROLETYPEGROUP = (SELECT IDROLETYPEGROUP FROM ID_ROLETYPEGROUP WHERE CODE = @ROLETYPEGROUPCODE))";
			strSQL += "AND @NOW BETWEEN t.VALIDFROM AND t.VALIDTO";
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddLong("IDOBJECT",idObject);
			pars.AddString("ROLETYPECODE",roleTypeCode);
			pars.AddString("ROLETYPEGROUPCODE",roleTypeGroup);
			pars.AddDateTime("NOW", DateTime.Now);
			DataTable dt = DB.GetDataTable(this.mEntity, strSQL, pars);
			// Any result other than exactly one row currently valid, including several, leaves the
			// object unloaded with ID 0 and returns false.
			if(dt.Rows.Count == 1)
				return this.Load(Convert.ToInt64(dt.Rows[0]["IDRELATIONSHIPROLE"]) );

			this.mIsLoaded = false;
			this.mID = 0;
			return false;
		}
		
		public bool Load(long id0,
		                 long id1,
		                 long idRoleType,
		                 bool includeInvalid)
		{
			string strSQL = @"SELECT T.IDRELATIONSHIPROLE 
                           FROM ID_RELATIONSHIPROLE T
                           WHERE T.ID0 = @ID0
                                 AND T.ID1 = @ID1
                                 AND T.IDROLETYPE = @IDROLETYPE";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddLong("ID0", id0);
			pars.AddLong("ID1", id1);
			pars.AddLong("IDROLETYPE", idRoleType);

			// With includeInvalid false, rows whose VALIDFROM to VALIDTO period does not contain
			// the current local time are filtered out.
			if(!includeInvalid)
			{
				strSQL += " AND @NOW BETWEEN T.VALIDFROM AND T.VALIDTO";
				pars.AddDateTime("NOW", DateTime.Now);
			}
			DataTable dt = DB.GetDataTable(strSQL, pars);

			if(dt.Rows.Count == 1)
				return this.Load(Convert.ToInt64(dt.Rows[0]["IDRELATIONSHIPROLE"]));

			this.mIsLoaded = false;
			this.mID = 0;
			return false;
		}
		
		public override long Save(bool saveAlways, long iDUser)
		{
			// Returns 0 without touching the database when nothing changed and saving is not
			// forced. An exception returns -1001 and is kept in mLastError.
			if (!(this.mIsChanged || saveAlways))
			{
				return 0L;
			}
			bool lTransactionIsInitiated = this.DB.BeginTransaction();
			try
			{
				this.mID = base.Save(saveAlways, iDUser);
				// The commit runs only when BeginTransaction reported that this call opened the
				// transaction, so an outer caller's transaction is left for that caller to finish.
				if (lTransactionIsInitiated)
				{
					this.DB.CommitTransaction();
				}
				this.mIsChanged = false;
				this.SetLog("Uložení RelationShip", iDUser, "", ID);
				return ID;
			}
			catch (Exception exception)
			{
				// A failing rollback is swallowed so that the original exception is the one
				// recorded.
				try
				{
					if (lTransactionIsInitiated) this.DB.RollbackTransaction();
				}
				catch
				{
				}
				this.mLastError = exception;
				return -1001L;
			}
		}
	}
}
