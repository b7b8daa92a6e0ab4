/*
 * Maps a LAN_LANGUAGE row to a baseObject and adds a localized Name and a SelfName that are not
 * table columns. Both are read, and Name is written, through the base object-name helpers. Save
 * follows the shared pattern: it skips unchanged objects, saves the row in a transaction, then
 * stores Name under the resulting ID. The list methods run SQL that calls a database-side
 * GetObjectName function to label each language. Static GetIdLanguageByCode resolves a code to an
 * ID.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;
namespace cz.belletix.isor.BaseObjects
{
	[TableAttribute(/*Name = */ "LAN_LANGUAGE", "IDLANGUAGE")]
	public class baseLanguage : baseObject
	{
		#region Membery
		/// <summary>
		/// Appended to the language list queries so rows come back sorted by language code.
		/// </summary>
		private const string cSqlOrder = " ORDER BY Code";

		private string mCode;
		private string mName;
		private string mSelfName;
		private string mIsSystem;
		private DateTime mValidFrom;
		private DateTime mValidTo;
		#endregion Membery


		#region Konstruktory
		public baseLanguage(DBLib DB, string codeLanguage) : base(DB, codeLanguage)
		{
		}
		public baseLanguage(DBLib DB, string codeLanguage, long iD0) : base(DB, codeLanguage, iD0)
		{
		}
		#endregion Konstruktory


		#region Metody
		protected override void setMyEntity()
		{
			mEntity = "LAN_LANGUAGE";
		}
		public override bool Load(long iD)
		{
			bool retval = base.Load(iD);

			if (retval)
			{
				mName = GetObjectName();
				// SelfName asks for the name under this row's own Code; it has no setter and is
				// only filled here.
				mSelfName = GetObjectName(Code);
			}
			
			return retval;
		}
		public bool Load(string codeLanguage)
		{
			// An unknown or ambiguous code yields -1, which is then passed straight to Load.
			long id = GetIdLanguageByCode(DB, codeLanguage);
			return Load(id);
		}

		public override long Save(bool saveAlways, long iDUser)
		{
			if(!mIsChanged && !saveAlways) return 0;

			bool startTransaction = DB.BeginTransaction();
			try
			{
				mID = base.Save(saveAlways, iDUser);

				// Name is stored only once the row has a positive ID to attach it to, and inside
				// the same transaction as the row.
				if (mID > 0)
				{
					SetName(Name, iDUser);
				}
			
				if(startTransaction) DB.CommitTransaction();

				mIsChanged = false;
				SetLog("Uložení Language", iDUser, "", ID);
				return ID;
			}
			catch(Exception ex)
			{
				try{if(startTransaction) DB.RollbackTransaction();}catch{}
				mLastError = ex;

				return -1001;
			}
		}
		#endregion Metody


		#region Vlastnosti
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
		public string SelfName
		{
			get{return mSelfName;}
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
			// Any value other than "Y", including null, reads as false.
			get{return IsSystem == "Y";}
			set{IsSystem = value ? "Y" : "N";}
		}
		[ColumnAttribute]
		public DateTime ValidFrom
		{
			get{return mValidFrom;}
			set
			{
				mIsChanged = mIsChanged || value != mValidFrom;
				mValidFrom = value;
			}
		}
		[ColumnAttribute]
		public DateTime ValidTo
		{
			get{return mValidTo;}
			set
			{
				mIsChanged = mIsChanged || value != mValidTo;
				mValidTo = value;
			}
		}
		#endregion Vlastnosti

		#region Public

		#region Seznamy
		public DataTable GetValidLanguages(string nameInLanguageCode)
		{
			return GetValidLanguages(nameInLanguageCode, DateTime.Now);
		}
		public DataTable GetValidLanguages(string nameInLanguageCode, DateTime now)
		{
			string sql = @"SELECT t.*, GetObjectName(t.IDLANGUAGE, @LANGUAGE) as NAME,
						GetObjectName(t.IDLANGUAGE, t.CODE) as SELFNAME
                        FROM LAN_LANGUAGE t WHERE @NOW BETWEEN t.VALIDFROM AND t.VALIDTO " + cSqlOrder;

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", nameInLanguageCode);
			pars.AddDateTime("NOW", now);

			DataTable dt = DB.GetDataTable(sql, pars);

			return dt;
		}
		public DataTable GetAllLanguages(string nameInLanguageCode)
		{
			string sql = @"SELECT t.*, GetObjectName(t.IDLANGUAGE, @LANGUAGE) as NAME,
						GetObjectName(t.IDLANGUAGE, t.CODE) as SELFNAME
                        FROM LAN_LANGUAGE t " + cSqlOrder;

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("LANGUAGE", nameInLanguageCode);

			DataTable dt = DB.GetDataTable(sql, pars);

			return dt;
		}

		//- pokud není exclude, tak načte všechny
		//- pokud je exclude, tak vrátí všechny mimo exclude
		public DataTable GetObjectNamesInLanguages(long idObject, string[] excludeLang)
		{
			string sql = @"SELECT t.*, GetObjectName(t.IDLANGUAGE, t.CODE) as SELFNAME,
						GetObjectName(@IDOBJECT, t.CODE) as OBJECTNAME
                        FROM LAN_LANGUAGE t WHERE @NOW BETWEEN t.VALIDFROM AND t.VALIDTO";
			// For excludeLang {"cs","en"} this appends " AND t.CODE NOT IN(@EXCLANG0, @EXCLANG1)";
			// the same indexes name the parameters added below, so both loops must stay in step. A
			// null or empty array adds no filter.
			if (excludeLang != null && excludeLang.Length > 0)
			{
				string exlang = " AND t.CODE NOT IN(";
				bool first = true;
				int index = 0;
				foreach (string s in excludeLang)
				{
					exlang += ((first) ? "" : ", ") + "@EXCLANG" + index;
					first = false;
					index++;
				}
				exlang += ")";
				sql += exlang;
			}
			// DECODE sorts system languages (IsSystem = 'Y') before all others, then by code.
			sql += " ORDER BY DECODE(t.IsSystem, 'Y', 1, 2), t.Code";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddLong("IDOBJECT", idObject);
			pars.AddDateTime("NOW", DateTime.Now);
			if (excludeLang != null)
			{
				for (int i = 0; i < excludeLang.Length; i++) pars.AddString("EXCLANG" + i, excludeLang[i]);
			}

			DataTable dt = DB.GetDataTable(sql, pars);

			return dt;
		}
		#endregion Seznamy

		public long EndLanguage(long idUser)
		{
			// Setting ValidTo one second in the past makes the row fail the @NOW BETWEEN VALIDFROM
			// AND VALIDTO filter of the valid-language queries from now on.
			ValidTo = DateTime.Now.AddSeconds(-1);
			return Save(idUser);
		}

		public static long GetIdLanguageByCode(DBLib DB, string codeLanguage)
		{
			string sql = @"SELECT IDLANGUAGE
                           FROM LAN_LANGUAGE t WHERE t.CODE = @CODE";

			ParameterCollection pars = new ParameterCollection(DB);
			pars.AddString("CODE", codeLanguage);

			DataTable dt = DB.GetDataTable(sql, pars);
			// Only an exact single match counts; zero or several rows give -1.
			if (dt.Rows.Count == 1)
			{
				return Convert.ToInt64(dt.Rows[0]["IDLANGUAGE"].ToString());
			}

			return -1;
		}


		#endregion Public
	}
}
