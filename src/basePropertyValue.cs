/*
 * Maps a row of PROPERTYVALUE: the value of one property IdProperty for one object Id0, with its
 * own validity window. The value is held in typed slots for a number, date, string, text, binary
 * data or a list id. Load(iD0, propertyCode) resolves the code through the PROPERTY table and
 * loads the single matching value by key. SetIdProperty and ExistPropertyValueForObject also work
 * from property codes, the former by way of baseProperty.GetIdPropertyByCode.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;

namespace cz.belletix.isor.BaseObjects
{
	/// <summary>
	/// basic properties (can't store arrays)
	/// </summary>
	[Table("PROPERTYVALUE", "IDPROPERTYVALUE")]
	public class basePropertyValue : baseObject
	{
		private long mId0;
		private long mIdProperty;
		private decimal? mNumberValue;
		private DateTime? mDateValue;
		private String mStringValue;
		private String mTextValue;
		private Byte[] mBlobValue;
		private long? mIdList;
		private DateTime mValidFrom;
		private DateTime mValidTo;

		public basePropertyValue(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}
		public basePropertyValue(DBLib DB, String codeLanguage, long ID) : base(DB, codeLanguage, ID) {}

		#region Properties

		[ColumnAttribute]
		public long Id0
		{
			get
			{
                return mId0;
			}
			set
			{
				// The change flag stays true once any differing value is assigned, until a
				// successful Save clears it.
				mIsChanged = mIsChanged || value != mId0;
				mId0 = value;
			}
		}

		[ColumnAttribute]
		public long IdProperty
		{
			get
			{
				return mIdProperty;
			}
			set
			{
				mIsChanged = mIsChanged || value != mIdProperty;
				mIdProperty = value;
			}
		}

		[ColumnAttribute]
		public decimal? NumberValue
		{
			get
			{
				return mNumberValue;
			}
			set
			{
				// The lifted comparison counts null against null as equal, and null against any
				// number as different.
				mIsChanged = mIsChanged || value != mNumberValue;
				mNumberValue = value;
			}
		}

		[ColumnAttribute]
		public DateTime? DateValue
		{
			get 
			{
                return mDateValue;
			}
			set
			{
				mIsChanged = mIsChanged || value != mDateValue;
				mDateValue = value;
			}
		}

		[ColumnAttribute]
		public String StringValue
		{
			get 
			{
				return mStringValue;
			}
			set
			{
				mIsChanged = mIsChanged || value != mStringValue;
				mStringValue = value;
			}
		}

		[ColumnAttribute]
		public String TextValue
		{
			get 
			{
				return mTextValue;
			}
			set
			{
				mIsChanged = mIsChanged || value != mTextValue;
				mTextValue = value;
			}
		}

		[ColumnAttribute]
		public Byte[] BlobValue
		{
			get 
			{
				return mBlobValue;
			}
			set
			{
				// For an array, != compares references: assigning a new array with equal bytes
				// marks the instance changed, while editing the current array in place does not.
				mIsChanged = mIsChanged || value != mBlobValue;
				mBlobValue = value;
			}
		}

		[ColumnAttribute]
		public long? IdList
		{
			get 
			{
				return mIdList;
			}
			set
			{
				mIsChanged = mIsChanged || value != mIdList;
				mIdList = value;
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

		protected override void setMyEntity()
		{
			mEntity = "PROPERTYVALUE";
		}//endfunction setMyEntity

		public override bool Load(long iD)
		{
			return base.Load(iD);
		}

		/// <summary>
		/// Only the property's validity window is tested against now; the value's own ValidFrom and
		/// ValidTo are not. Exactly one row is loaded, and zero or several reset mIsLoaded and mID
		/// and return false.
		/// </summary>
		public bool Load(long iD0, String propertyCode)
        {
            String cSql = @"select v.*
                           from property p
                           join propertyvalue v on (p.idproperty = v.idproperty)
                           where p.code = @CODE
                                 and v.id0 = @ID0
                                 and @NOW between p.validfrom and p.validto";

			ParameterCollection iPars = new ParameterCollection(DB);

			iPars.AddLong("ID0", iD0);
			iPars.AddString("CODE", propertyCode);
			iPars.AddDateTime("NOW", DateTime.Now);

			DataTable iDtbl = DB.GetDataTable(mEntity, cSql, iPars);

			if (iDtbl.Rows.Count == 1)
			{
				return Load(Convert.ToInt64(iDtbl.Rows[0]["IDPROPERTYVALUE"]));
			}

			mIsLoaded = false;
			mID = 0;

			return false;
		}

		/// <summary>
		/// Returns 0 when unchanged and not forced, the ID on success, or -1001 with the exception
		/// kept in mLastError. The SetLog call follows only a completed commit path.
		/// </summary>
		public override long Save(bool saveAlways, long iDUser)
		{
			if (!mIsChanged && !saveAlways)
				return 0;

			bool lTransactionIsInitiated = DB.BeginTransaction();

			try
			{
				mID = base.Save(saveAlways, iDUser);
	
				if (lTransactionIsInitiated)
					DB.CommitTransaction();

				mIsChanged = false;

				SetLog("Uložení PropertyValue", iDUser, "", ID);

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

		/// <summary>
		/// When the code matches no property or several, -1 is stored in IdProperty and returned.
		/// </summary>
		public long SetIdProperty(String propertyCode)
		{
			IdProperty = baseProperty.GetIdPropertyByCode(DB, propertyCode);
			return IdProperty;
		}

		/// <summary>
		/// Ukazuje zda existuje property value pro zadany objekt
		/// </summary>
		public static bool ExistPropertyValueForObject(DBLib DB, long idObject, String propertyCode)
		{
			//Pokud existuje nejaka hodnota PROPERTY VALUE prirazena k objektu vraci true
			String cSql = @"SELECT 1
                           FROM PROPERTYVALUE T 
                           WHERE T.ID0 = @ID0
                             AND T.IDPROPERTY = (SELECT IDPROPERTY FROM PROPERTY T WHERE T.CODE = @CODE)";

			ParameterCollection iPars = new ParameterCollection(DB);

			iPars.AddLong("ID0", idObject);
			iPars.AddString("CODE", propertyCode);

			DataTable iDtbl = DB.GetDataTable(cSql, iPars);

			// Any row counts, whatever its validity dates. A code that matches no property makes
			// the subquery yield no id, so no row matches and the result is false.
			if (iDtbl.Rows.Count == 0)
				return false;

			return true;
		}
	}//endclass



}//endnamespace
