/*
 * Maps a row of the ALLOWEDPROPERTY table (key IDALLOWEDPROPERTY) onto a baseObject subclass with
 * four column properties. Each setter raises the shared mIsChanged flag when its value differs.
 * Save reads that flag to skip unchanged objects. Otherwise it wraps the base save in a
 * transaction and logs success.
 */
using System;
using cz.belletix.db;
using cz.belletix.db.Mapping;
namespace cz.belletix.isor.BaseObjects
{
	[TableAttribute(/*Name = */ "ALLOWEDPROPERTY", "IDALLOWEDPROPERTY")]
	public class baseAllowedProperty : baseObject
	{
		#region Membery
		private long mIdProperty;
		private long mId0;
		private DateTime mValidFrom;
		private DateTime mValidTo;
		#endregion Membery


		#region Konstruktory
		public baseAllowedProperty(DBLib DB, string codeLanguage) : base(DB, codeLanguage)
		{
		}
		public baseAllowedProperty(DBLib DB, string codeLanguage, long iD0) : base(DB, codeLanguage, iD0)
		{
		}
		#endregion Konstruktory


		#region Metody
		protected override void setMyEntity()
		{
			mEntity = "ALLOWEDPROPERTY";
		}
		public override bool Load(long iD)
		{
			return base.Load(iD);
		}
		public override long Save(bool saveAlways, long iDUser)
		{
			// Returns 0 without touching the database when nothing changed and saveAlways is
			// false, so callers can tell a skipped save from a saved ID or the -1001 failure code.
			if(!mIsChanged && !saveAlways) return 0;

			// The flag returned here gates both the commit and the rollback below, so neither runs
			// when it is false.
			bool startTransaction = DB.BeginTransaction();
			try
			{
				mID = base.Save(saveAlways, iDUser);

			
				if(startTransaction) DB.CommitTransaction();

				mIsChanged = false;
				SetLog("Uložení AllProperty", iDUser, "", ID);
				return ID;
			}
			catch(Exception ex)
			{
				// Rollback errors are swallowed so the original exception is the one kept in
				// mLastError and -1001 is still returned.
				try{if(startTransaction) DB.RollbackTransaction();}catch{}
				mLastError = ex;

				return -1001;
			}
		}
		#endregion Metody


		#region Vlastnosti
		[ColumnAttribute]
		public long IdProperty
		{
			get{return mIdProperty;}
			set
			{
				// The flag only ever turns on here: setting a property back to its earlier value
				// does not clear it.
				mIsChanged = mIsChanged || value != mIdProperty;
				mIdProperty = value;
			}
		}
		[ColumnAttribute]
		public long Id0
		{
			get{return mId0;}
			set
			{
				mIsChanged = mIsChanged || value != mId0;
				mId0 = value;
			}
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
	}
}
