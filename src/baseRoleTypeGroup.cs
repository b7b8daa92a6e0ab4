/*
 * Maps a row of ID_ROLETYPEGROUP and lists groups and their role types, with names resolved for a
 * language by the database function GetObjectName. The non-column Name is handled the same way as
 * in the role type class. It is read after a successful base load and written with SetName once
 * the group row has an ID.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
using cz.belletix.log;


namespace cz.belletix.isor.BaseObjects
{
	[Table("ID_ROLETYPEGROUP","IDROLETYPEGROUP")]
	public class baseRoleTypeGroup : baseObject
	{
		private string mCode;
		private string mName;
		/// <summary>
		/// The leading space keeps ORDER BY apart from the SQL text it is appended to.
		/// </summary>
		private const string cSqlOrder = " ORDER BY CODE";
		
		public baseRoleTypeGroup(DBLib DB, string codeLanguage) : base(DB,codeLanguage)
		{
		}
		
		public baseRoleTypeGroup(DBLib DB, string codeLanguage, long iD0) : base(DB,codeLanguage,iD0)
		{
		}

		protected override void setMyEntity()
		{
			mEntity = "ID_ROLETYPEGROUP";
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
			// Returns 0 when nothing changed and saving is not forced, and -1001 with mLastError
			// set when any step throws.
			if (!mIsChanged && !saveAlways)
				return 0;

			bool lTransactionIsInitiated = DB.BeginTransaction();
			try
			{
				mID = base.Save(saveAlways, iDUser);
				// SetName needs the stored ID. It runs in the same transaction, so an exception
				// while writing the name rolls the group row back as well when this call opened
				// the transaction.
				if (mID > 0)
				{
					SetName(Name, iDUser);
				}
				if (lTransactionIsInitiated)
				{
					DB.CommitTransaction();
				}
				mIsChanged = false;
				SetLog("Uložení RoleTypGrp", iDUser, "", ID);
				return ID;
			}
			catch (Exception ex)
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
		
		
		public static long GetIdRoleTypeGroupByCode(DBLib DB, string codeRoleTypeGroup)
		{
			string strSQL = @"SELECT IDRoleTypeGroup
                           FROM ID_RoleTypeGroup t WHERE t.CODE = @CODE";
			
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("CODE", codeRoleTypeGroup);

			DataTable dt = DB.GetDataTable(strSQL, pars);

			// Exactly one match returns the group ID; no match or several matches return -1.
			if(dt.Rows.Count == 1)
				return Convert.ToInt64(dt.Rows[0]["IDRoleTypeGroup"].ToString());

			return -1;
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

		/// <summary>
		/// Filters on this object's ID, so the group must be loaded or saved first. Names come in
		/// the object's CodeLanguage, and rows are sorted by CODE.
		/// </summary>
		public DataTable GetRoleTypes()
		{
			string strSQL = @"SELECT t.*, GetObjectName(t.IDROLETYPE, @LANGUAGE) AS NAME FROM ID_ROLETYPE t
							WHERE t.IDROLETYPEGROUP = @IDROLETYPEGROUP " + cSqlOrder;
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", CodeLanguage);
			pars.AddLong("IDROLETYPEGROUP", ID);
			
			DataTable dt = DB.GetDataTable(strSQL, pars);
			
			return dt;
		}
		
		/// <summary>
		/// This static form needs no loaded group. It returns every group, named in the given
		/// language and sorted by CODE.
		/// </summary>
		public static DataTable GetRoleTypeGroups( DBLib DB, string codeLanguage)
		{
			string strSQL = @"SELECT t.*, GetObjectName(t.IDROLETYPEGROUP, @LANGUAGE) AS NAME
							FROM ID_ROLETYPEGROUP t " + cSqlOrder;
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", codeLanguage);
			
			DataTable dt = DB.GetDataTable(strSQL, pars);
			
			return dt;
		}
	}
}
