/*
 * Maps a LIST row, an item tied to a list group through IdListGroup, to a baseObject. Its
 * localized Name is kept through the base object-name helpers rather than a column. Save skips
 * unchanged objects; otherwise it saves the row and its name in one transaction, logs it, and
 * returns the ID, 0 or -1001. EndList closes an item's validity. Two static lookups find an item
 * ID by code within a group, given either by group ID or by group code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
namespace cz.belletix.isor.BaseObjects
{
	[TableAttribute(/*Name = */ "LIST", "IDLIST")]
	public class baseList : baseObject
	{
		#region Membery
		private long mIdListGroup;
		private string mCode;
		private string mName;
		private long mOrderNum;
		private string mIsSystem;
		private DateTime mValidFrom;
		private DateTime mValidTo;
		#endregion Membery


		#region Konstruktory
		public baseList(DBLib DB, string codeLanguage) : base(DB, codeLanguage)
		{
		}
		public baseList(DBLib DB, string codeLanguage, long iD0) : base(DB, codeLanguage, iD0)
		{
		}
		#endregion Konstruktory


		#region Metody
		protected override void setMyEntity()
		{
			mEntity = "LIST";
		}
		public override bool Load(long iD)
		{
			bool retVal = base.Load(iD);
			if (retVal)
			{
				// Name is filled only after a successful load, read through GetObjectName rather
				// than mapped as a column.
				mName = GetObjectName();
			}
			return retVal;
		}

		public override long Save(bool saveAlways, long iDUser)
		{
			if (!mIsChanged && !saveAlways) return 0;

			bool startTransaction = DB.BeginTransaction();
			try
			{
				mID =  base.Save(saveAlways, iDUser);

				if (mID > 0)
				{
					// Skipped when the base save returned a non-positive ID, so no name is written
					// without a row to belong to.
					SetName(Name, iDUser);
				}

				if (startTransaction) DB.CommitTransaction();

				mIsChanged = false;
				SetLog("Uložení List", iDUser, "", ID);
				return ID;
			}
			catch (Exception ex)
			{
				try { if (startTransaction) DB.RollbackTransaction(); } catch { }
				mLastError = ex;

				return -1001;
			}
		}
		#endregion Metody


		#region Vlastnosti
		[ColumnAttribute]
		public long IdListGroup
		{
			get{return mIdListGroup;}
			set
			{
				mIsChanged = mIsChanged || value != mIdListGroup;
				mIdListGroup = value;
			}
		}
		[ColumnAttribute]
		public string Code
		{
			get{return mCode;}
			set
			{
				mIsChanged = mIsChanged || value != mCode;
				mCode = value;
			}
		}
		public string Name
		{
			get{return mName;}
			set
			{
				mIsChanged = mIsChanged || value != mName;
				mName = value;
			}
		}
		[ColumnAttribute]
		public long OrderNum
		{
			get{return mOrderNum;}
			set
			{
				mIsChanged = mIsChanged || value != mOrderNum;
				mOrderNum = value;
			}
		}
		[ColumnAttribute]
		public string IsSystem
		{
			get{return mIsSystem;}
			set
			{
				mIsChanged = mIsChanged || value != mIsSystem;
				mIsSystem = value;
			}
		}
		public bool IsSystemBool
		{
			get { return IsSystem == "Y"; }
			set { IsSystem = value ? "Y" : "N"; }
		}
		[ColumnAttribute]
		public DateTime ValidFrom
		{
			get { return mValidFrom; }
			set
			{
				mIsChanged = mIsChanged || value != mValidFrom;
				mValidFrom = value;
			}
		}
		[ColumnAttribute]
		public DateTime ValidTo
		{
			get { return mValidTo; }
			set
			{
				mIsChanged = mIsChanged || value != mValidTo;
				mValidTo = value;
			}
		}
		#endregion Vlastnosti

		#region Public

		#region edit
		public long EndList(long idUser)
		{
			// One second before now, so queries filtering on @NOW BETWEEN VALIDFROM AND VALIDTO
			// stop returning the item immediately.
			ValidTo = DateTime.Now.AddSeconds(-1);
			return Save(idUser);
		}
		#endregion edit


		public static long GetIdByCode(DBLib DB, string Code, long IdListGroup)
		{
			string sql = @"SELECT IDLIST
                           FROM LIST t WHERE IDLISTGROUP = @IDLISTGROUP AND CODE = @CODE";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddLong("IDLISTGROUP", IdListGroup);
			pars.AddString("CODE", Code);

			DataTable dt = DB.GetDataTable(sql, pars);
			// Unlike the language lookup, several matching rows are accepted and the first one
			// returned is used; no match gives -1.
			if (dt.Rows.Count > 0)
			{
				return Convert.ToInt64(dt.Rows[0]["IDLIST"].ToString());
			}

			return -1;
		}
		public static long GetIdByCodeCode(DBLib DB, string Code, string ListGroupCode)
		{
			// Joins on IDLISTGROUP so the caller can name the group by its CODE instead of its ID;
			// both the item code and the group code must match.
			string sql = @"SELECT t.IDLIST
                           FROM LIST t JOIN LISTGROUP g USING (IDLISTGROUP) WHERE g.CODE = @GROUPCODE AND t.CODE = @CODE";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("GROUPCODE", ListGroupCode);
			pars.AddString("CODE", Code);

			DataTable dt = DB.GetDataTable(sql, pars);
			if (dt.Rows.Count > 0)
			{
				return Convert.ToInt64(dt.Rows[0]["IDLIST"].ToString());
			}

			return -1;
		}
		#endregion Public
	}
}
