/*
 * Maps a row of the PROPERTY table: a property definition with code, data type, system flag and
 * validity window, plus a Name read and written as the object's name rather than as a mapped
 * column. Load fills Name through GetObjectName after the row loads, and Save writes it through
 * SetName inside the same transaction before commit. Static queries list properties sorted by
 * CODE, with a NAME column computed in SQL for a language, and resolve a code to its id.
 * EndProperty closes the validity window and saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;

namespace cz.belletix.isor.BaseObjects
{
	/// <summary>
	/// Properties. Property List.
	/// </summary>
	[Table("PROPERTY", "IDPROPERTY")]
	public class baseProperty : baseObject
	{
		/// <summary>
		/// Appended to both listing queries so rows come back sorted by code.
		/// </summary>
		const string cSqlOrder = " ORDER BY CODE";
		private String mCode;
		private String mName;
		private String mDataType;
		private String mIsSystem;
		private DateTime mValidFrom;
		private DateTime mValidTo;


		#region constructors
		public baseProperty(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}
		public baseProperty(DBLib DB, String codeLanguage, long iD0) : base(DB, codeLanguage, iD0) {}
		#endregion Constructors

		#region Properties

		[ColumnAttribute]
		public String Code
		{
			get
			{
				return mCode;
			}
			set
			{
				mIsChanged = mIsChanged || value != mCode;
				mCode = value;
			}
		}

		/// <summary>
		/// Carries no ColumnAttribute; Load and Save move it through GetObjectName and SetName.
		/// </summary>
		public String Name
		{
			get
			{
				return mName;
			}
			set
			{
				mIsChanged = mIsChanged || value != mName;
				mName = value;
			}
		}

		[ColumnAttribute]
		public String DataType
		{ 
			get
            {
                return mDataType;
            }
			set
			{
				mIsChanged = mIsChanged || value != mDataType;
				mDataType = value;
			}
		}

		[ColumnAttribute]
		public String IsSystem
		{
			get
			{
				return mIsSystem;
			}
			set
			{
				mIsChanged = mIsChanged || value != mIsSystem;
				mIsSystem = value;
			}
		}

		/// <summary>
		/// Reads true only for exactly "Y", so null or any other text counts as false. The setter
		/// goes through IsSystem, so change tracking still applies.
		/// </summary>
		public bool IsSystemBool
		{
			get
			{
				return IsSystem == "Y";
			}
			set
			{
				IsSystem = value ? "Y" : "N";
			}
		}

		[ColumnAttribute]
		public DateTime ValidFrom
		{ 
			get
			{
                return mValidFrom;
			}
			set
			{
				mIsChanged = mIsChanged || value != mValidFrom;
				mValidFrom = value;
			}
		}

		[ColumnAttribute]
		public DateTime ValidTo
		{
			get
			{
                return mValidTo;
            }

			set
            {
                mIsChanged = mIsChanged || value != mValidTo;
                mValidTo = value;
            }
		}
		#endregion  // Properties

		#region other Methods

		protected override void setMyEntity()
		{
			mEntity = "PROPERTY";
		}//endfunction setMyEntity

		#endregion  // methods

		public override bool Load(long iD)
		{
			bool iRc = base.Load(iD);

			//read the name
			if (iRc) mName = GetObjectName();

			return iRc;
		}

		public override long Save(bool saveAlways, long iDUser)
		{
			if (!mIsChanged && !saveAlways)
				return 0;

			bool lTransactionIsInitiated = DB.BeginTransaction();
			
            try
			{
				// SetName runs only when the base save produced a positive ID, and it runs before
				// the commit. An exception from it therefore rolls back a transaction begun here
				// and yields -1001.
				mID = base.Save(saveAlways, iDUser);

				//save the name
				if (mID > 0) SetName(Name, iDUser);

				if (lTransactionIsInitiated)
					DB.CommitTransaction();

				mIsChanged = false;

				SetLog("Uložení Property", iDUser, "", ID);

				return ID;
			}
			catch (Exception e)
			{
				try
				{ if (lTransactionIsInitiated) DB.RollbackTransaction(); }
				catch
				{ /* nothing */ }

				mLastError = e;
				return -1001;
			}
		}

		#region Static Methods

		public static DataTable GetValidProperties(DBLib DB, String codeLanguage)
		{
			return GetValidProperties(DB, codeLanguage, DateTime.Now);
		}

		public static DataTable GetValidProperties(DBLib DB, String codeLanguage, DateTime now)
		{
			String cSql = @"SELECT t.*, GetObjectName(t.IDPROPERTY, @LANGUAGE) AS NAME FROM PROPERTY t
							WHERE @NOW BETWEEN t.VALIDFROM AND t.VALIDTO " + cSqlOrder;
                        
			ParameterCollection iPars = new ParameterCollection(DB);

			iPars.AddString("LANGUAGE", codeLanguage);
			iPars.AddDateTime("NOW", now);

			DataTable iDtbl = DB.GetDataTable(cSql, iPars);



			return iDtbl;
		}

        public static DataTable GetAllProperties(DBLib DB, String codeLanguage)
        {
            String cSql = @"SELECT t.*, GetObjectName(t.IDPROPERTY, @LANGUAGE) AS NAME FROM PROPERTY t " + cSqlOrder;

            ParameterCollection iPars = new ParameterCollection(DB);

            iPars.AddString("LANGUAGE", codeLanguage);

            DataTable iDtbl = DB.GetDataTable(cSql, iPars);



            return iDtbl;
        }

		#endregion

		/// <summary>
		/// Nastavi platnost vlastnosti a ulozi jej
		/// </summary>
		public long EndProperty(long idUser)
		{
			// Ending one second before now puts the property outside the inclusive window at once:
			// with now at 10:00:00, ValidTo becomes 09:59:59, and GetValidProperties at 10:00:00
			// no longer returns it.
			ValidTo = System.DateTime.Now.AddSeconds(-1);

			return Save(idUser);
		}

		/// <summary>
		/// Returns idproperty by code
		/// </summary>
		public static long GetIdPropertyByCode(DBLib DB, String codeProperty)
		{
			String cSql = @"SELECT IDPROPERTY
                           FROM PROPERTY t WHERE t.CODE = @CODE";

			ParameterCollection iPars = new ParameterCollection(DB);

			iPars.AddString("CODE", codeProperty);

			DataTable iDtbl = DB.GetDataTable(cSql, iPars);

			// Returns -1 both when no property has the code and when several do.
			if (iDtbl.Rows.Count == 1)
				return Convert.ToInt64(iDtbl.Rows[0]["IDPROPERTY"].ToString());

			return -1;
		}
	}
}
