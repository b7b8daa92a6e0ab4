/*
 * Maps a LISTGROUP row to a baseObject. Groups form a tree through the nullable IdListGroupOver
 * parent link, and LIST items point at a group through IDLISTGROUP. Name is localized and saved
 * through the base name helpers after the row itself, inside one transaction. The list methods
 * return either the group tree or the items of the loaded group. The tree is built by
 * DB.GetHierarchy from a top-level query and a child query, and items are labelled by the
 * database-side GetObjectName function.
 */
using System;
using System.Collections.Generic;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
namespace cz.belletix.isor.BaseObjects
{
	[TableAttribute(/*Name = */ "LISTGROUP", "IDLISTGROUP")]
	public class baseListGroup : baseObject
	{
		#region Membery
		/// <summary>
		/// Null marks a top-level group; the hierarchy query selects its roots by IDLISTGROUPOVER
		/// IS NULL.
		/// </summary>
		private long? mIdListGroupOver;
		private string mCode;
		private string mName;
		private string mIsSystem;
		private DateTime mValidFrom;
		private DateTime mValidTo;
		#endregion Membery


		#region Konstruktory
		public baseListGroup(DBLib DB, string codeLanguage) : base(DB, codeLanguage)
		{
		}
		public baseListGroup(DBLib DB, string codeLanguage, long iD0) : base(DB, codeLanguage, iD0)
		{
		}
		#endregion Konstruktory


		#region Metody
		protected override void setMyEntity()
		{
			mEntity = "LISTGROUP";
		}
		public override bool Load(long iD)
		{
			bool retVal = base.Load(iD);
			if (retVal)
			{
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
				mID = base.Save(saveAlways, iDUser);

				if (mID > 0)
				{
					// Name is written only when the base save produced a positive ID.
					SetName(Name, iDUser);
				}
				if (startTransaction) DB.CommitTransaction();

				mIsChanged = false;
				SetLog("Uložení ListGroup", iDUser, "", ID);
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
		public long? IdListGroupOver
		{
			get { return mIdListGroupOver; }
			set
			{
				// Nullable comparison: null against null counts as unchanged, null against any
				// value as a change.
				mIsChanged = mIsChanged || value != mIdListGroupOver;
				mIdListGroupOver = value;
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
			get { return mName; }
			set
			{
				mIsChanged = mIsChanged || value != mName;
				mName = value;
			}
		}
		[ColumnAttribute]
		public string IsSystem
		{
			get { return mIsSystem; }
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

		#region Seznamy
		//vrací seznam všech ListGroup with level
		public DataTable GetListGroups(string codeLanguage, bool allGroups)
		{
			return GetListGroups(codeLanguage, DateTime.Now, allGroups, string.Empty);
		}
		//vrací seznam všech ListGroup with level
		public DataTable GetListGroups(string codeLanguage, DateTime now, bool allGroups)
		{
			return GetListGroups(codeLanguage, now, allGroups, string.Empty);
		}
		//vrací seznam všech ListGroup with level
		public DataTable GetListGroups(string codeLanguage, bool allGroups, string excludeCode)
		{
			return GetListGroups(codeLanguage, DateTime.Now, allGroups, excludeCode);
		}
		//vrací seznam všech ListGroup with level
		public DataTable GetListGroups(string codeLanguage, DateTime now, bool allGroups, string excludeCode)
		{
			DataTable dt;
			// allGroups true drops the validity filter entirely, and then no NOW parameter is
			// added either.
			string whereNow = allGroups ? string.Empty : " AND @NOW BETWEEN t.VALIDFROM AND t.VALIDTO ";
			// A non-empty excludeCode filters that code out of both the root query and the child
			// query.
			string whereExclude = string.IsNullOrEmpty(excludeCode) ? string.Empty : " AND CODE <> @EXCLCODE ";
			string orderby = " ORDER BY t.CODE";

			// The root query selects a literal 0 as its first column where the child query selects
			// @PAR_LEVEL.
			string sql = @"SELECT 0, t.*,
                        GetObjectName(t.IDLISTGROUP, @LANGUAGE) AS NAME
						FROM LISTGROUP t
						WHERE t.IDLISTGROUPOVER IS NULL " + whereNow + whereExclude + orderby;
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", codeLanguage);
			if (!allGroups) pars.AddDateTime("NOW", now);
			if(!string.IsNullOrEmpty(excludeCode)) pars.AddString("EXCLCODE", excludeCode);
			string subquery = @"SELECT @PAR_LEVEL, t.*,
								GetObjectName(t.IDLISTGROUP, @LANGUAGE) AS NAME
								FROM LISTGROUP t WHERE t.IDLISTGROUPOVER IS NOT NULL " + whereNow + whereExclude + orderby;
			// Both queries share one parameter collection and are passed with IDLISTGROUP as the
			// key column and IDLISTGROUPOVER as the parent column.
			dt = DB.GetHierarchy(sql, pars, subquery, pars, "IDLISTGROUP", "IDLISTGROUPOVER");

			return dt;
		}
		//vrací seznam všech platných List which Group
		public DataTable GetValidLists()
		{
			return GetValidLists(DateTime.Now);
		}
		//vrací seznam všech platných List which Group
		public DataTable GetValidLists(DateTime now)
		{
			// Uses this object's ID and CodeLanguage, so it lists the items of the group this
			// instance currently represents.
			string sql = @"SELECT t.*, GetObjectName(t.IDLIST, @LANGUAGE) AS NAME
							FROM LIST t WHERE t.IDLISTGROUP = @IDLISTGROUP
							AND @NOW BETWEEN t.VALIDFROM AND t.VALIDTO";
            ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", CodeLanguage);
			pars.AddLong("IDLISTGROUP", ID);
			pars.AddDateTime("NOW", now);

			DataTable dt = DB.GetDataTable(sql, pars);

            return dt;
		}
		//vrací seznam všech List which Group
		public DataTable GetAllLists()
		{
			// Same as GetValidLists but without the validity filter, so ended items are included.
			string sql = @"SELECT t.*, GetObjectName(t.IDLIST, @LANGUAGE) AS NAME
							FROM LIST t WHERE t.IDLISTGROUP = @IDLISTGROUP";
			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", CodeLanguage);
			pars.AddLong("IDLISTGROUP", ID);

			DataTable dt = DB.GetDataTable(sql, pars);

			return dt;
		}
		#endregion Seznamy


		#region edit
		public long EndListGroup(long idUser)
		{
			// One second in the past so the @NOW BETWEEN filters in GetListGroups exclude the
			// group unless allGroups is true.
			ValidTo = DateTime.Now.AddSeconds(-1);
			return Save(idUser);
		}
		#endregion edit


		public static long GetListGroupByCode(DBLib DB, string Code)
		{
			string sql = @"SELECT IDLISTGROUP
                        FROM LISTGROUP WHERE CODE = @CODE";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("CODE", Code);

			DataTable dt = DB.GetDataTable(sql, pars);
			// The first match wins if several groups share a code; no match gives -1.
			if (dt.Rows.Count > 0)
			{
				return Convert.ToInt64(dt.Rows[0]["IDLISTGROUP"].ToString());
			}

			return -1;
		}
		public static long GetListGroupMaxOrdernum(DBLib DB, long idListGroup)
		{
			// NVL turns the NULL MAX of an empty group into 0; e.g. items with ORDERNUM 1 and 3
			// give 3, a group with no items gives 0.
			string sql = @"SELECT NVL(MAX(ORDERNUM), 0)
                        FROM LIST WHERE IDLISTGROUP = @IDG";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddLong("IDG", idListGroup);

			return DB.GetLongResult(sql, pars);
		}
		#endregion Public
	}
}
