/*
 * Maps a row of OBJECT_STATE, which gives an object Id0 a state type over a validity window from
 * ValidFrom to ValidTo. LoadByIdObject finds the single row valid at a given moment, regardless of
 * language, and loads it by key. State type ids are resolved from codes through the list group
 * coded STATES, either onto the instance with SetIdStateType or statically with GetIdStateByCode.
 */
using System;
using System.Data;
using cz.belletix.db;
using cz.belletix.db.Mapping;

namespace cz.belletix.isor.BaseObjects
{
    /// <summary>
    /// The object for object states.
    /// </summary>
    [Table("OBJECT_STATE", "IDOBJECTSTATE")]
    public class baseObjectState : baseObject
    {
        private long mId0;
        private long mIdStateType;
        private DateTime mValidFrom;
        private DateTime mValidTo;

        public baseObjectState(DBLib DB, String codeLanguage) : base(DB, codeLanguage) {}

        public baseObjectState(DBLib DB, String codeLanguage, long iD0)
            : base(DB, codeLanguage, iD0) { }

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
                // The change flag stays true once any assigned value differs, until a successful
                // Save clears it.
                mIsChanged = mIsChanged || value != mId0;
                mId0 = value;
            }
        }

        [ColumnAttribute]
        public long IdStateType
        {
            get
            {
                return mIdStateType;
            }
            set
            {
                mIsChanged = mIsChanged || value != mIdStateType;
                mIdStateType = value;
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
            mEntity = "OBJECT_STATE";
        }//endfunction setMyEntity

        public override bool Load(long iD)
        {
            return base.Load(iD);
        }

        /// <summary>
        /// Returns 0 when unchanged and not forced, the ID after the commit path, or -1001 with the
        /// exception in mLastError. SetLog is reached only when the base save and commit did not
        /// throw.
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

                SetLog("Uložení ObjectState", iDUser, "", ID);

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
        /// Defaults the moment to the current time.
        /// </summary>
        public bool LoadByIdObject(long iD0)
        {

            return LoadByIdObject(iD0, DateTime.Now);
        }

        /// <summary>
        /// The validity test uses an inclusive BETWEEN. Exactly one matching row is loaded; zero or
        /// several, such as two overlapping states, reset mIsLoaded and mID and return false.
        /// </summary>
        public bool LoadByIdObject(long iD0, DateTime now)
        {
            String cSql = @"SELECT t.* FROM OBJECT_STATE t WHERE t.ID0 = @ID0 
                            AND @NOW BETWEEN t.VALIDFROM AND t.VALIDTO";

            ParameterCollection iPars = new ParameterCollection(DB);

            iPars.AddLong("ID0", iD0);
            iPars.AddDateTime("NOW", now);

            DataTable iDtbl = DB.GetDataTable(mEntity, cSql, iPars);

            if (iDtbl.Rows.Count == 1)
            {
                return Load(Convert.ToInt64(iDtbl.Rows[0]["IDOBJECTSTATE"]));
            }

            mIsLoaded = false;
            mID = 0;

            return false;
        }

        #endregion

        /// <summary>
        /// When the STATES group id is not positive, the list lookup is skipped and IdStateType
        /// becomes -1. Otherwise the id found for the code within that group is stored and
        /// returned.
        /// </summary>
        public long SetIdStateType(String codeStateType)
        {
            // Nacteni idlistgroup STATES
            long iIdGrpState = baseListGroup.GetListGroupByCode(DB, "STATES");

            // pokud nacteni OK, tak dohledame idlist
            if (iIdGrpState > 0)
                IdStateType = baseList.GetIdByCode(DB, codeStateType, iIdGrpState);
            else
                IdStateType = -1;

            return IdStateType;
        }

        /// <summary>
        /// Performs the same two-step lookup but passes the group id on to baseList.GetIdByCode
        /// without checking it, and touches no instance.
        /// </summary>
        static public long GetIdStateByCode(DBLib DB, String codeStateType)
        {
            // Nacteni idlistgroup STATES
            long iIdGrpState = baseListGroup.GetListGroupByCode(DB, "STATES");

            return baseList.GetIdByCode(DB, codeStateType, iIdGrpState);
        }
    }
}
