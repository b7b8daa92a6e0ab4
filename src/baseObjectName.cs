/*
 * Maps a row of OBJECT_NAME, which ties an object Id0 to an IdName value in one language over a
 * validity window from ValidFrom to ValidTo. LoadByIdObject finds, for an object id and a moment,
 * the single row valid then in the instance's language, which it resolves through SetIdLanguage,
 * and then loads that row by key. Save writes edits in a transaction and calls SetLog after
 * commit.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;

namespace cz.belletix.isor.BaseObjects
{
    /// <summary>
    /// ohylasny Objekt - zde se zakladaji a vyhledavaji objekty, ktere je nutne jmenovat.
    /// </summary>
    [Table("OBJECT_NAME", "IDOBJECTNAME")]
    public class baseObjectName : baseObject
    {
        private long mId0;
        private long mIdLanguage;
        private long mIdName;
        private DateTime mValidFrom;
        private DateTime mValidTo;

        public baseObjectName(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}
        public baseObjectName(DBLib DB, String codeLanguage, long iD0) : base(DB, codeLanguage, iD0) {}

        #region Proprerties

        [ColumnAttribute]
        public long Id0
        {
            get
            {
                return mId0;
            }
            set
            {
                // Like every setter here, the change flag stays true once any assignment differs,
                // until Save resets it.
                mIsChanged = mIsChanged || value != mId0;
                mId0 = value;
            }
        }

        [ColumnAttribute]
        public long IdLanguage
        {
            get
            {
                return mIdLanguage;
            }
            set
            {
                mIsChanged = mIsChanged || value != mIdLanguage;
                mIdLanguage = value;
            }
        }

        [ColumnAttribute]
        public long IdName
        {
            get
            {
                return mIdName;
            }
            set
            {
                mIsChanged = mIsChanged || value != mIdName;
                mIdName = value;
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
        #endregion  // Proprerties

        protected override void setMyEntity()
        {
            mEntity = "OBJECT_NAME";
        }//endfunction setMyEntity

        public override bool Load(long iD)
        {
            return base.Load(iD);
        }

        /// <summary>
        /// Returns 0 when unchanged and not forced, the ID on success, or -1001 after an exception
        /// kept in mLastError. Commit and rollback run only when BeginTransaction returned true.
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

                SetLog("Uložení ObjectName", iDUser, "", ID);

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

        #region PropertyRelated

        /// <summary>
        /// Uses the current time as the moment the row must be valid at.
        /// </summary>
        public bool LoadByIdObject(long iD0)
        {
            return LoadByIdObject(iD0, DateTime.Now);
        }

        /// <summary>
        /// BETWEEN is inclusive, so a row whose ValidTo equals now still matches. Only exactly one
        /// match is loaded; none or several, for example two overlapping rows in the same language,
        /// reset mIsLoaded and mID and return false. SetIdLanguage writes IdLanguage on this
        /// instance, which can raise the change flag before any row is loaded.
        /// </summary>
        public bool LoadByIdObject(long iD0, DateTime now)
        {
            String cSql = @"SELECT t.* FROM OBJECT_NAME t WHERE t.ID0 = @ID0 
                            AND @NOW BETWEEN t.VALIDFROM AND t.VALIDTO
                            AND IDLANGUAGE = @IDLANGUAGE";

            ParameterCollection iPars = new ParameterCollection(DB);

            iPars.AddLong("ID0", iD0);
            iPars.AddDateTime("NOW", now);
            iPars.AddLong("IDLANGUAGE", SetIdLanguage(CodeLanguage));

            DataTable iDtbl = DB.GetDataTable(mEntity, cSql, iPars);

            if (iDtbl.Rows.Count == 1)
            {
                return Load(Convert.ToInt64(iDtbl.Rows[0]["IDOBJECTNAME"]));
            }

            mIsLoaded = false;
            mID = 0;

            return false;
        }

        #endregion

        /// <summary>
        /// Loads a baseLanguage by code and copies its ID into IdLanguage, so the change-tracking
        /// setter applies, then returns that value.
        /// </summary>
        public long SetIdLanguage(String codeLanguage)
        {
            baseLanguage iLanguage = new baseLanguage(DB, codeLanguage);
            iLanguage.Load(codeLanguage);

            IdLanguage = iLanguage.ID;

            return IdLanguage;
        }
    }
}
