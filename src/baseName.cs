/*
 * Maps a row of the NAM_NAME table holding a name and a short name, with setters that mark the
 * instance changed when a value differs.
 */
using System;
using cz.belletix.db;
using cz.belletix.db.Mapping;


namespace cz.belletix.isor.BaseObjects
{
	[Table("NAM_NAME", "IDNAME")]
	public class baseName : baseObject
	{
		private String mName;
		private String mShortname;

		public baseName(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}
		public baseName(DBLib DB, String codeLanguage, long iD0) : base(DB, codeLanguage, iD0) {}

		#region Properties

		[ColumnAttribute]
		public String Name
		{
			get
			{
				return mName;
			}
			set
			{
				// The flag stays true once set, until a successful Save clears it.
				mIsChanged = mIsChanged || value != mName;
				mName = value;
			}
		}

		[ColumnAttribute]
		public String Shortname
		{
			get
			{
				return mShortname;
			}
			set
			{
				mIsChanged = mIsChanged || value != mShortname;
				mShortname = value;
			}
		}

		#endregion

		protected override void setMyEntity()
		{
			mEntity = "NAM_NAME";
		}//endfunction setMyEntity

		public override bool Load(long iD)
		{
			return base.Load(iD);
		}

		/// <summary>
		/// Returns 0 when unchanged and not forced, the ID after commit, or -1001 with the
		/// exception kept in mLastError. SetLog is reached only after the base save and commit did
		/// not throw, so a failed save calls no SetLog.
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

				SetLog("Uložení Name", iDUser, "", ID);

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
	}


}
