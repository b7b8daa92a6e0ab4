/*
 * Maps one row of the ID_LOG table, an entry recording an operation on an object Id0 with user,
 * place, note, time and result. Instances track edits through the setters and write them with
 * Save. The static CreateLog inserts a row straight from parameters without an instance. Lookups
 * go by Id0: Load(idObject, operation) picks the newest entry for one operation, and GetObjectLogs
 * returns every entry for the object, newest first.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;


namespace cz.belletix.isor.BaseObjects
{
	#region Logs
	[Table("ID_LOG", "IDLOG")]
	public class baseLog : baseObject
	{
		private String mOperation;
		private String mNote;
		private DateTime mDateTime;
		private long? mIdUser;
		private long? mId0;
		private long? mResult;
		private long? mIdLogPlace;

		public baseLog(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}
		public baseLog(DBLib DB, String codeLanguage, long iD) : base(DB, codeLanguage, iD) {}

		protected override void setMyEntity()
		{
			mEntity = "ID_LOG";
		}

		public override bool Load(long iD)
		{
			return base.Load(iD);
		}

		/// <summary>
		/// Finds the entries of the object with the given operation, sorted by DATETIME descending,
		/// so only the first row, the newest entry, is loaded through Load(long). With no match it
		/// returns false and leaves the instance as it was.
		/// </summary>
		public bool Load(long idObject, String operation)
		{
			String cSql = @"SELECT T.IDLOG 
                           FROM ID_LOG T 
                           WHERE T.ID0 = @ID0
                                 AND T.OPERATION = @OPERATION
                           ORDER BY T.DATETIME DESC ";

			ParameterCollection iPars = new ParameterCollection(DB);

			iPars.AddLong("ID0", idObject);
			iPars.AddString("OPERATION", operation);

			DataTable iDtbl = DB.GetDataTable(cSql, iPars);

			if (iDtbl.Rows.Count > 0)
				return Load(Convert.ToInt64(iDtbl.Rows[0]["IDLOG"]));

			return false;
		}

		/// <summary>
		/// Returns 0 without touching the database when nothing changed and saveAlways is false. On
		/// success it returns the ID assigned from the base save, and after any exception it
		/// returns -1001 and keeps the exception in mLastError. Commit and rollback run only when
		/// BeginTransaction returned true. Unlike the other entity saves here, no SetLog call
		/// follows.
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

		#region Properties

		[ColumnAttribute]
		public String Operation
		{
			get
			{
				return mOperation;
			}
			set
			{
				// The flag is sticky: it turns true on the first differing assignment and stays
				// true even if the old value is set back, until Save clears it. The same pattern
				// guards every column property below.
				mIsChanged = mIsChanged || value != mOperation;
				mOperation = value;
			}
		}

		[ColumnAttribute]
		public String Note
		{
			get
			{
				return mNote;
			}
			set
			{
				mIsChanged = mIsChanged || value != mNote;
				mNote = value;
			}
		}

		[ColumnAttribute]
		public DateTime DateTime
		{
			get
			{
				return mDateTime;
			}
			set
			{
				mIsChanged = mIsChanged || value != mDateTime;
				mDateTime = value;
			}
		}

		[ColumnAttribute]
		public long? IdUser
		{
			get {return mIdUser;}
			set
			{
				mIsChanged = mIsChanged || value != mIdUser;
				mIdUser = value;
			}
		}

		[ColumnAttribute]
		public long? Id0
		{
			get {return mId0;}
			set
			{
				mIsChanged = mIsChanged || value != mId0;
				mId0 = value;
			}
		}

		[ColumnAttribute]
		public long? Result
		{
			get {return mResult;}
			set
			{
				mIsChanged = mIsChanged || value != mResult;
				mResult = value;
			}
		}

		/// <summary>
		/// Maps to column IDPLACE, the same name CreateLog uses for its parameter.
		/// </summary>
		[ColumnAttribute("IDPLACE")]
		public long? IdLogPlace
		{
			get { return mIdLogPlace; }
			set
			{
				mIsChanged = mIsChanged || value != mIdLogPlace;
				mIdLogPlace = value;
			}
		}

		#endregion  // Properties

		// Creates new Log.
		public static long CreateLog(DBLib DB, long LogId0, string LogOperation, long IdLogUser, long IdLogPlace, string Note, long Result)
		{
			// The time stamp is taken from DateTime.Now at the call. Any exception rolls back a
			// transaction begun here and returns -1001; being static, the method keeps no error
			// details.
			bool isTransStarted = DB.BeginTransaction();

			try
			{
				ParameterCollection iPars = new ParameterCollection(DB);

				iPars.AddString("OPERATION", LogOperation);
				iPars.AddString("NOTE", Note);
				iPars.AddDateTime("DATETIME", DateTime.Now);
				iPars.AddLong("IDUSER", IdLogUser);
				iPars.AddLong("IDPLACE", IdLogPlace);
				iPars.AddLong("ID0", LogId0);
				iPars.AddLong("RESULT", Result);

				long iId = DB.InsertOrUpdateRecord("ID_LOG", "BASELOG", "IDLOG", long.MinValue, iPars);

				if (isTransStarted)
					DB.CommitTransaction();

				return iId;
			}
			catch
			{
				try
				{ if (isTransStarted) DB.RollbackTransaction(); }
				catch
				{ /* nothing */ }

				return -1001;
			}
		}

		/// <summary>
		/// Provides list of object log object logs. 
		/// </summary>
		public static DataTable GetObjectLogs(DBLib aDb, long aIdObject)
		{
			String cSql = @"SELECT *
                           FROM ID_LOG 
                           WHERE ID0 = @ID0
                           ORDER BY DATETIME DESC ";

			ParameterCollection iPars = new ParameterCollection(aDb);

			iPars.AddLong("ID0", aIdObject);


			DataTable iDtbl = aDb.GetDataTable(cSql, iPars);

			return iDtbl;
		}
	}
	#endregion
}
