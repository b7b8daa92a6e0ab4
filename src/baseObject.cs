/*
 * An abstract base for objects stored under a numeric ID, holding a database handle, a language
 * code and a map of property values, with methods that add dated records tied to that ID: property
 * values, relationships with other objects, names, states from a code list, allowed properties and
 * log entries. The constructors store the handle and language and call setMyEntity so the subclass
 * supplies its entity; the ID-taking constructor then loads the record and its current property
 * values. New dependent records open at the current time with a far-future ValidTo, and ending one
 * sets ValidTo one second in the past instead of deleting the row. Queries keep only rows whose
 * validity range contains a given moment, which is usually the current time.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Collections.Generic;

namespace cz.belletix.isor.BaseObjects
{
	/// <summary>
	/// Summary description for baseObject.
	/// </summary>
	public abstract class baseObject
	{

		#region protected member variables

		/// <summary>
		/// Language code handed to the related objects that instance methods create, and used by
		/// default for name and state lookups.
		/// </summary>
		protected string mCodeLanguage;
		/// <summary>
		/// Handle through which every load, save and query runs; the parameterless constructor
		/// leaves it null.
		/// </summary>
		protected cz.belletix.db.DBLib mDB;
		/// <summary>
		/// Zero until the object is loaded, saved, forced or given a generated ID; related records
		/// store it as their Id0 or relationship side.
		/// </summary>
		protected long mID;
		/// <summary>
		/// Filled by the subclass in setMyEntity and passed to IdGen by setNewId.
		/// </summary>
		protected string mEntity;
		/// <summary>
		/// Exposed by LastError, and read through by LastErrorMessage and LastErrorText.
		/// </summary>
		protected Exception mLastError;
		/// <summary>
		/// Becomes true only after Load finds a row.
		/// </summary>
		protected bool mIsLoaded;
		/// <summary>
		/// Save writes only when this is true or saveAlways is passed.
		/// </summary>
		protected bool mIsChanged;
		/// <summary>
		/// Set by SetForceID together with the forced ID.
		/// </summary>
		protected bool mIsIDForced;
		/// <summary>
		/// Maps a property code to its loaded basePropertyValue; LoadValues rebuilds it, and
		/// SetValue and NewValue add to it or replace entries after saving.
		/// </summary>
		protected Hashtable mValues = new Hashtable();
		/// <summary>
		/// Copied by IdPlace into the names, logs and allowed properties this object writes.
		/// </summary>
		protected long mIdPlace;

		#endregion

		#region Constructors


		/// <summary>
		/// Abstract must be implemented by ancestors
		/// </summary>
		protected abstract void setMyEntity();

		/// <summary>
		/// Chains with a null handle and the language "CZ"; setMyEntity still runs.
		/// </summary>
		public baseObject() : this(null,"CZ")
		{ }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="DB"></param>
		public baseObject(cz.belletix.db.DBLib DB, string codeLanguage)
		{
			mCodeLanguage = codeLanguage;
			mDB = DB;
			// A virtual call from the base constructor runs before the subclass constructor body,
			// so setMyEntity must not depend on state that body sets up.
			setMyEntity();
			// ID 0 marks an object that has no row yet.
			mID = 0;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="DB"></param>
		public baseObject(cz.belletix.db.DBLib DB, string codeLanguage, long iD)
		{
			mCodeLanguage = codeLanguage;
			mDB = DB;
			setMyEntity();
			// If no row is found, the ID keeps its default of 0 and IsLoaded stays false; the
			// constructor does not signal the miss itself.
			Load(iD);
		}
		#endregion

		#region Properties

		/// <summary>
		/// 
		/// </summary>
		public string CodeLanguage
		{
			get { return mCodeLanguage; }
		}

		/// <summary>
		/// 
		/// </summary>
		public cz.belletix.db.DBLib DB
		{
			get { return mDB; }
		}

		/// <summary>
		/// 
		/// </summary>
		public long ID
		{
			get { return mID; }
		}

		/// <summary>
		/// Entity
		/// </summary>
		public string Entity
		{
			get { return mEntity; }
		}

		/// <summary>
		/// 
		/// </summary>
		public Exception LastError
		{
			get { return mLastError; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsLoaded
		{
			get { return mIsLoaded; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsChanged
		{
			get { return mIsChanged; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsIDForced
		{
			get { return mIsIDForced; }
		}

		public string LastErrorMessage
		{
			get { return mLastError.Message; }
		}

		public string LastErrorText
		{
			get { return mLastError.ToString(); }
		}
		#endregion

		#region Load

		/// <summary>
		/// 
		/// </summary>
		/// <param name="iD"></param>
		/// <returns></returns>
		public virtual bool Load(long iD)
		{
			// The record is loaded before mID is set. When LoadRecord finds no row, false is
			// returned and the ID and IsLoaded stay as they were.
			if (!DB.LoadRecord(this, iD))
				return false;
			// Both flags change only after LoadRecord has succeeded.
			mIsLoaded = true;
			mID = iD;
			// The exact runtime type name is compared, so only basePropertyValue itself skips
			// LoadValues, and a subclass of it still loads values. LoadValues creates
			// basePropertyValue objects and loads each one, and this check keeps those loads from
			// running a values query of their own when they come through this method.
			if (!GetType().Name.Equals("basePropertyValue"))
			{
				LoadValues();
			}
			return true;
		}
		#endregion
		#region Reload

		/// <summary>
		/// 
		/// </summary>
		/// <param name="iD"></param>
		/// <returns></returns>
		public bool Reload(long iD)
		{
			// The iD argument is ignored and the current ID is reloaded. BoolCheck is given
			// false when its row is gone.
			return BoolCheck(this.Load(this.ID));
		}

		#endregion
		#region Save

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public virtual long Save(bool saveAlways, long iDUser)
		{
			// A return of 0 here means nothing was written, not a new ID.
			if (!mIsChanged && !saveAlways)
			{
				return 0;
			}

			// The current ID goes in and the returned one replaces mID, so an object with ID 0
			// takes the ID that InsertOrUpdateRecord hands back.
			mID = DB.InsertOrUpdateRecord(this, ID, false);
			return mID;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public long Save(long iDUser)
		{
			// saveAlways is false, so an object whose IsChanged is false is not written and 0 is
			// returned.
			return this.Save(false, iDUser);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public long Save()
		{
			// Uses user ID 0.
			return this.Save(0);
		}

		/// <summary>
		/// Set new ID to object
		/// </summary>
		/// <returns></returns>
		protected long setNewId()
		{
			// The generated ID is stored in mID at once, before any row is saved.
			long iD = DB.IdGen(this.Entity, this.GetType().Name);
			this.mID = iD;
			return iD;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="iD"></param>
		public void SetForceID(long iD)
		{
			// IDs of zero or less are ignored, leaving both ID and IsIDForced unchanged.
			if (iD > 0) {
				this.mID = iD;
				this.mIsIDForced = true;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		public bool BoolCheck(bool b)
		{
			// The check is delegated to baseException with this object passed along; what happens
			// on a false value is defined there.
			return (baseException.BoolCheck (b, this));
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="b"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool BoolCheck(bool b, string message)
		{
			return (baseException.BoolCheck(b, message, this));
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public long MinusCheck(long p)
		{
			// As with BoolCheck, baseException decides what a negative value leads to; the value
			// is returned to the caller.
			return (baseException.MinusCheck(p, this));
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="p"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public long MinusCheck(long p, string message)
		{
			return (baseException.MinusCheck(p, message, this));
		}

		#endregion
		#region Relationships

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myPosition"></param>
		/// <param name="roleType"></param>
		/// <param name="roleTypeGroup"></param>
		/// <returns></returns>
		public DataTable GetRelationships(byte myPosition, string roleTypeCode, string roleTypeGroup)
		{
			// myPosition picks the column that holds this object's ID: 0 matches ID0, 1 matches
			// ID1, and any other value throws OverflowException before any query runs. No validity
			// dates are filtered, so ended relationships are returned as well.
			string sqlCommand = "SELECT * FROM ID_RELATIONSHIPROLE t WHERE ";

			if (myPosition == 0)
				sqlCommand += "t.ID0 = ";
			else if (myPosition == 1)
				sqlCommand += "t.ID1 = ";
			else
				throw new OverflowException("myPosition může nabývat pouze hodnot 0 či 1.");

			sqlCommand += "@IDOBJECT AND t.IDROLETYPE = ";
			// The role type is resolved by its code inside the group named by code through nested
			// subqueries; an unknown code makes the comparison find nothing, so the table comes
			// back empty.
			sqlCommand += "(SELECT IDROLETYPE FROM ID_ROLETYPE WHERE CODE = @ROLETYPECODE ";
			sqlCommand += "AND IDROLETYPEGROUP = (SELECT IDROLETYPEGROUP FROM ID_ROLETYPEGROUP WHERE CODE = @ROLETYPEGROUPCODE))";
			// All three values are bound as parameters.
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("IDOBJECT", this.ID);
			pc.AddString("ROLETYPECODE", roleTypeCode);
			pc.AddString("ROLETYPEGROUPCODE", roleTypeGroup);

			return this.DB.GetDataTable(sqlCommand, pc);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myPosition"></param>
		/// <param name="idSec"></param>
		/// <param name="codeRoleType"></param>
		/// <param name="roleTypeGroup"></param>
		/// <returns></returns>
		public long NewIdToRelationship(byte myPosition, long idSec, string codeRoleType, string roleTypeGroup)
		{
			// Always creates a new relationship row. Position 0 stores this ID as Id0 and idSec as
			// Id1, and position 1 swaps them: with ID 5, idSec 9 and myPosition 1, Id0 is 9 and
			// Id1 is 5.
			baseRelationship r = new baseRelationship(DB, CodeLanguage);

			if (myPosition == 0) {
				r.Id0 = ID;
				r.Id1 = idSec;
			}
			else if (myPosition == 1) {
				r.Id0 = idSec;
				r.Id1 = ID;
			}
			else
				throw new OverflowException("myPosition může nabývat pouze hodnot 0 či 1.");

			r.SetRoleType(codeRoleType, roleTypeGroup);
			// The relationship is open from now to a far-future ValidTo.
			r.ValidFrom = DateTime.Now;
			r.ValidTo = new DateTime(2999,1,1);
			// The save result goes through MinusCheck; the new relationship ID is returned.
			MinusCheck(r.Save());
			return r.ID;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myPosition"></param>
		/// <param name="idSec"></param>
		/// <param name="codeRoleType"></param>
		/// <param name="roleTypegroup"></param>
		/// <returns></returns>
		public long SetIdToRelationship(byte myPosition, long idSec, string codeRoleType, string roleTypegroup)
		{
			// Looks for an existing relationship of this role type with this object at the given
			// position. When one is found, its other side is set to idSec and it is reopened with
			// a far-future ValidTo while its ValidFrom is kept; otherwise a new one is created
			// through NewIdToRelationship.
			baseRelationship r = new baseRelationship(DB, CodeLanguage);

			if (r.Load(myPosition, ID, codeRoleType, roleTypegroup)) {
				if (myPosition == 0) {
					r.Id0 = ID;
					r.Id1 = idSec;
				}
				else {
					r.Id1 = ID;
					r.Id0 = idSec;
				}
				r.ValidTo = new DateTime(2999,1,1);
				MinusCheck(r.Save());
				return r.ID;
			}
			else {
				return NewIdToRelationship(myPosition, idSec, codeRoleType, roleTypegroup);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myPosition"></param>
		/// <param name="codeRoleType"></param>
		/// <param name="roleTypegroup"></param>
		/// <returns></returns>
		public long EndRelationship(byte myPosition, string codeRoleType, string roleTypegroup)
		{
			// Ends every relationship that GetRelationships returns, one by one, by reloading each
			// row by IDRELATIONSHIPROLE and setting its ValidTo one second in the past. Rows that
			// had already ended get their ValidTo moved as well, since no date filter applies. Any
			// exception, including the OverflowException for a bad position, is caught and -1
			// returned; rows ended before it stay ended. The result is 1 even when no row matched.
			try {
				DataTable dt = GetRelationships(myPosition, codeRoleType, roleTypegroup);
				foreach (DataRow dr in dt.Rows) {
					baseRelationship r = new baseRelationship(DB, CodeLanguage);
					if (r.Load(Convert.ToInt64(dr["IDRELATIONSHIPROLE"].ToString()))) {
						r.ValidTo = DateTime.Now.AddSeconds(-1);
						MinusCheck(r.Save());
					}
				}
				return 1;
			}
			catch {
				return -1;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="id0"></param>
		/// <param name="id1"></param>
		/// <param name="idRoleType"></param>
		/// <returns></returns>
		public long EndRelationship(long id0, long id1, long idRoleType)
		{
			// Ends the single relationship found by both sides and the role type ID. It returns -1
			// when no relationship is found or when anything throws, and otherwise returns the
			// save result after MinusCheck.
			try {
				baseRelationship r = new baseRelationship(DB, CodeLanguage);
				if (!r.Load(id0, id1, idRoleType, false))
					return -1;
				r.ValidTo = DateTime.Now.AddSeconds(-1);

				return MinusCheck(r.Save());
			}
			catch {
				return -1;
			}
		}


		#endregion
		#region Properties

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <returns></returns>
		public basePropertyValue GetValue(string propertyCode)
		{
			// mValues is empty until LoadValues runs, for example on a new object or a
			// basePropertyValue. In that case null is returned, not an exception.
			if (mValues != null && mValues.Contains(propertyCode))
			{
				return (basePropertyValue)mValues[propertyCode];	
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected long SetValue(string propertyCode, object value)
		{
			// Loads the value this object already holds for the code. When there is none, NewValue
			// creates one; otherwise the property definition is loaded to learn its DataType, the
			// value is converted into the matching field and saved. The result is -1 when the
			// definition cannot be loaded.
			basePropertyValue bpV = new basePropertyValue(DB, CodeLanguage);
			if (!bpV.Load(ID, propertyCode))
			{
				return NewValue(propertyCode, value);
			}
			else
			{
				baseProperty p = new baseProperty(DB, CodeLanguage);
				if (!p.Load(baseProperty.GetIdPropertyByCode(DB, propertyCode)))
				{
					return -1;
				}
				// A conversion error or an unknown data type throws here, before anything is
				// saved.
				SetValueObject(bpV, p.DataType, value);
				MinusCheck(bpV.Save());
				// This call updates the in-memory map as well as the database.
				if (GetValue(propertyCode) == null)
				{
					mValues.Add(propertyCode, bpV);
				}
				else
				{
					mValues[propertyCode] = bpV;
				}
				return bpV.ID;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <param name="value"></param>
		/// <param name="idUser"></param>
		/// <returns></returns>
		public long SetValue(string propertyCode, object value, long idUser)
		{
			// The log entry is written before the value is set, so it stays even when setting
			// fails; SetLog keeps only the first 18 characters of the operation text.
			SetLog(string.Format("Nastavení hodnoty s kódem {0}", propertyCode), idUser, "", ID);
			return SetValue(propertyCode, value);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		protected long NewValue(string propertyCode, object value)
		{
			// SetIdProperty must resolve the code to an ID above zero, or -1 is returned without
			// saving. The new value belongs to this object and runs from now to a far-future
			// ValidTo.
			basePropertyValue bpV = new basePropertyValue(DB, CodeLanguage);
			if (bpV.SetIdProperty(propertyCode) > 0)
			{
				bpV.ValidFrom = DateTime.Now;
				bpV.ValidTo = new DateTime(2999, 1, 1);
				bpV.Id0 = ID;
				baseProperty p = new baseProperty(DB, CodeLanguage);
				if (!p.Load(baseProperty.GetIdPropertyByCode(DB, propertyCode)))
				{
					return -1;
				}
				SetValueObject(bpV, p.DataType, value);
				MinusCheck(bpV.Save());
				// Hashtable.Add throws when the code is already a key, unlike the indexer used by
				// SetValue.
				mValues.Add(propertyCode, bpV);
				return bpV.ID;
			}
			return -1;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <returns></returns>
		protected long EndValue(string propertyCode)
		{
			// Returns -1 when the code does not resolve; otherwise the value is ended one second
			// in the past and its ID returned. The entry in mValues is left in place and drops out
			// only when LoadValues rebuilds the map.
			basePropertyValue bpV = new basePropertyValue(DB, CodeLanguage);
			if (bpV.SetIdProperty(propertyCode) > 0)
			{
				// Loads this object's own value of the property; without one, nothing is ended.
				if (!bpV.Load(ID, propertyCode))
					return -1;
				bpV.ValidTo = DateTime.Now.AddSeconds(-1);
				MinusCheck(bpV.Save());
				return bpV.ID;
			}
			return -1;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyValue"></param>
		/// <param name="propertyType"></param>
		/// <param name="value"></param>
		public void SetValueObject(basePropertyValue propertyValue, string propertyType, object value)
		{

			// The property's data type code chooses the single field that is written. S and T take
			// value.ToString(), so a null value throws; N, D and L go through Convert, which turns
			// null into 0 or DateTime.MinValue; B casts to byte[], which throws for any other
			// type. For example, type N with the integer 3 stores 3m in NumberValue. Any other
			// code throws.
			switch (propertyType)
			{
				case "S":
					propertyValue.StringValue = value.ToString();
					break;
				case "T":
					propertyValue.TextValue = value.ToString();
					break;
				case "N":
					propertyValue.NumberValue = Convert.ToDecimal(value);
					break;
				case "D":
					propertyValue.DateValue = Convert.ToDateTime(value);
					break;
				case "B":
					propertyValue.BlobValue = (byte[])value;
					break;
				case "L":
					propertyValue.IdList = Convert.ToInt64(value);
					break;
				default:
					throw new Exception(string.Format("Nenalezen type ({0})", propertyType));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <returns></returns>
		public bool ExistValue(string propertyCode)
		{
			// Reflects only the in-memory map, so values stored after the last LoadValues are not
			// seen.
			return mValues.ContainsKey(propertyCode);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public List<string> GetPropertyList()
		{
			// Keys come in Hashtable enumeration order, which is not sorted.
			List<string> list = new List<string>();
			if (mValues != null)
			{
				System.Collections.IEnumerator keyEnumerator = mValues.Keys.GetEnumerator();
				while (keyEnumerator.MoveNext())
				{
					list.Add(keyEnumerator.Current.ToString());
				}
			}
			return list;
		}

		#endregion

		#region Log

		/// <summary>
		/// 
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="iDUser"></param>
		/// <param name="note"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public long SetLog(string operation, long iDUser, string note, long result)
		{
			baseLog bL = new baseLog(DB, CodeLanguage);
			// Only the first 18 characters of the operation are kept: a 25-character text loses
			// its last 7.
			bL.Operation = operation.Length > 18 ? operation.Substring(0, 18) : operation;
			bL.IdUser = iDUser;
			bL.Note = note;
			bL.Result = result;
			bL.DateTime = DateTime.Now;
			// This object's IdPlace fills both place fields, and the log row refers to this object
			// through Id0.
			bL.IdPlace = IdPlace;
			bL.IdLogPlace = IdPlace;
			bL.Id0 = ID;
			// The log is saved with the given user, its result goes through MinusCheck, and the
			// new log ID is returned.
			MinusCheck(bL.Save(iDUser));
			return bL.ID;
		}

		#endregion

		#region IDPlace

		public long IdPlace
		{
			get {
				return mIdPlace;
			}
			set {
				mIdPlace = value;
			}
		}

		#endregion

		#region BaseName

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="idUser"></param>
		/// <returns></returns>
		public long SetName(string name, long idUser)
		{
			// Applies the static version with this object's handle, language, ID and place.
			return SetName(this.DB, this.CodeLanguage, this.ID, name, idUser, this.IdPlace);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="DB"></param>
		/// <param name="codeLanguage"></param>
		/// <param name="idObject"></param>
		/// <param name="name"></param>
		/// <param name="idUser"></param>
		/// <param name="idPlace"></param>
		/// <returns></returns>
		public static long SetName(cz.belletix.db.DBLib DB, string codeLanguage, long idObject, string name, long idUser, long idPlace)
		{

			// Finds the current link between the object and a name. When one exists, its name
			// record is loaded so a non-empty name updates that record in place; otherwise a fresh
			// link object replaces the one whose load found nothing. The returned value is the
			// link's ID.
			baseName oName = new baseName(DB, codeLanguage);
			baseObjectName oON = new baseObjectName(DB, codeLanguage);
			oON.LoadByIdObject(idObject);
			if (oON.ID > 0) {
				oName.Load(oON.IdName);
			}
			else {
				oON = new baseObjectName(DB, codeLanguage);
			}

			bool isEmptyName = string.IsNullOrEmpty(name);
			long currentName = 0;

			//bude se přidávat nové jméno
			if (!isEmptyName) {
				// The short name keeps at most the first 30 characters: a 45-character name gives
				// a 30-character short name.
				oName.Name = name;
				oName.Shortname = name.Length > 30 ? name.Substring(0, 30) : name;
				oName.IdPlace = idPlace;
				baseException.MinusCheck(oName.Save(idUser), oName);
				currentName = oName.ID;
			}

			//bude se aktualizovat objekt jako takový
			if (oON.ID > 0 || currentName > 0) {
				oON.SetIdLanguage(codeLanguage);
				oON.Id0 = idObject;
				if (currentName > 0) {
					// A saved name is linked and the link reopened from now to a far-future
					// ValidTo.
					oON.IdName = currentName;
					oON.ValidTo = new DateTime(2999, 1, 1);
					oON.ValidFrom = DateTime.Now;
				}
				else { //bude se mazat přiřazení objektu se jménem
					// Ending sets ValidTo one second in the past and keeps ValidFrom.
					oON.ValidTo = DateTime.Now.AddSeconds(-1);
				}
				// The place and the user apply to the link as well as to the name.
				oON.IdPlace = idPlace;
				baseException.MinusCheck(oON.Save(idUser), oON);
			}
			return oON.ID;
		}


		#endregion

		#region States

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateCode"></param>
		/// <returns></returns>
		public long SetState(string stateCode)
		{
			// Loads the object's current state. If its list code equals stateCode ignoring case,
			// nothing is written and the current state's ID is returned: a current code open and a
			// requested OPEN match. Otherwise the requested code is looked up in the STATES list
			// group; when found, the old state is ended one second in the past and saved before
			// the new one is saved, and the new ID is returned. An unknown code, or a current
			// state whose list item cannot be loaded, throws.
			baseObjectState bOS = new baseObjectState(DB, CodeLanguage);
			if (bOS.LoadByIdObject(ID)) {
				baseList bL = new baseList(DB, CodeLanguage);

				if (bL.Load(bOS.IdStateType)) {
					if (bL.Code.ToUpper() == stateCode.ToUpper()) {
						return bOS.ID;
					}

					baseObjectState bOS2 = new baseObjectState(DB, CodeLanguage);
					bOS2.ValidFrom = DateTime.Now;
					bOS2.ValidTo = new DateTime(2999, 1, 1);
					bOS2.Id0 = ID;
					bOS2.IdStateType = baseList.GetIdByCode(DB, stateCode, baseListGroup.GetListGroupByCode(DB, "STATES"));
					if (bOS2.IdStateType > 0) {
						//Ukonci se stavajici stav
						bOS.ValidTo = DateTime.Now.AddSeconds(-1);
						MinusCheck(bOS.Save());
						MinusCheck(bOS2.Save());
						return bOS2.ID;
					}
					else {
						throw new Exception(string.Format("Kód stavu {0} není v číselníku", stateCode));
					}
				}
				else {
					throw new Exception(string.Format("Kód stavu {0} není v číselníku", stateCode));
				}
			}
			else {
				// No current state exists, so the new state is saved without ending anything.
				baseObjectState bOS2 = new baseObjectState(DB, CodeLanguage);
				bOS2.ValidFrom = DateTime.Now;
				bOS2.ValidTo = new DateTime(2999, 1, 1);
				bOS2.Id0 = ID;
				bOS2.IdStateType = baseList.GetIdByCode(DB, stateCode, baseListGroup.GetListGroupByCode(DB, "STATES"));
				if (bOS2.IdStateType > 0) {
					MinusCheck(bOS2.Save());
					return bOS2.ID;
				}
				else {
					throw new Exception(string.Format("Kód stavu {0} není v číselníku", stateCode));
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="stateCode"></param>
		/// <param name="stateGroupCode"></param>
		/// <returns></returns>
		public long SetState(string stateCode, string stateGroupCode)
		{
			// Works like SetState(stateCode) but looks the new code up in the given list group;
			// the comparison with the current state's code does not take the group into account.
			baseObjectState bOS = new baseObjectState(DB, CodeLanguage);
			if (bOS.LoadByIdObject(ID)) {
				baseList bL = new baseList(DB, CodeLanguage);

				if (bL.Load(bOS.IdStateType)) {
					if (bL.Code.ToUpper() == stateCode.ToUpper()) {
						return bOS.ID;
					}

					baseObjectState bOS2 = new baseObjectState(DB, CodeLanguage);
					bOS2.ValidFrom = DateTime.Now;
					bOS2.ValidTo = new DateTime(2999, 1, 1);
					bOS2.Id0 = ID;
					bOS2.IdStateType = baseList.GetIdByCode(DB, stateCode, baseListGroup.GetListGroupByCode(DB, stateGroupCode));
					if (bOS2.IdStateType > 0) {
						//Ukonci se stavajici stav
						bOS.ValidTo = DateTime.Now.AddSeconds(-1);
						MinusCheck(bOS.Save());
						MinusCheck(bOS2.Save());
						return bOS2.ID;
					}
					else {
						throw new Exception(string.Format("Kód stavu {0} není v číselníku {1}", stateCode, stateGroupCode));
					}
				}
				else {
					throw new Exception(string.Format("Kód stavu {0} není v číselníku {1}", stateCode, stateGroupCode));
				}
			}
			else {
				baseObjectState bOS2 = new baseObjectState(DB, CodeLanguage);
				bOS2.ValidFrom = DateTime.Now;
				bOS2.ValidTo = new DateTime(2999, 1, 1);
				bOS2.Id0 = ID;
				bOS2.IdStateType = baseList.GetIdByCode(DB, stateCode, baseListGroup.GetListGroupByCode(DB, stateGroupCode));
				if (bOS2.IdStateType > 0) {
					MinusCheck(bOS2.Save());
					return bOS2.ID;
				}
				else {
					throw new Exception(string.Format("Kód stavu {0} není v číselníku {1}", stateCode, stateGroupCode));
				}
			}
		}

		#endregion

		#region Object

		public string GenNewObjectCode(string codePrefix, int length)
		{
			// The code is produced by the database function GenNewObjectCode with the prefix and
			// length bound as parameters, and its single result is returned as a string.
			string sql = "SELECT GenNewObjectCode(@CODEPREFIX, @LENGTH) FROM DUAL";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddString("CODEPREFIX", codePrefix);
			pc.AddInt("LENGTH", length);

			return DB.GetResult(sql, pc);
		}

		public static string GenNewObjectCode(cz.belletix.db.DBLib DB, string codePrefix, int length)
		{
			// Same query as the instance version, run on the handle passed in, so no object is
			// needed.
			string sql = "SELECT GenNewObjectCode(@CODEPREFIX, @LENGTH) FROM DUAL";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddString("CODEPREFIX", codePrefix);
			pc.AddInt("LENGTH", length);

			return DB.GetResult(sql, pc);
		}

		#endregion

		#region AllowedProperty

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public DataTable GetAllowedProperties()
		{
			// The overloads without a moment use the current time.
			return this.GetAllowedProperties(DateTime.Now);
		}

		public DataTable GetAllowedProperties(DateTime now)
		{
			return GetAllowedProperties(this.DB, this.mCodeLanguage, this.mID, now);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="DB"></param>
		/// <param name="codeLanguage"></param>
		/// <param name="idObject"></param>
		/// <returns></returns>
		public static DataTable GetAllowedProperties(cz.belletix.db.DBLib DB, string codeLanguage, long idObject)
		{
			return GetAllowedProperties(DB, codeLanguage, idObject, DateTime.Now);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="DB"></param>
		/// <param name="codeLanguage"></param>
		/// <param name="idObject"></param>
        /// <param name="now"></param>
		/// <returns></returns>
		public static DataTable GetAllowedProperties(cz.belletix.db.DBLib DB, string codeLanguage, long idObject, DateTime now)
		{
			// Keeps rows where both the allowed-property record and the property itself are valid
			// at the given moment, adds the property code and its name in the given language, and
			// sorts by code.
			string sql = @"SELECT ap.*, p.CODE, GetObjectName(p.IDPROPERTY, @LANCODE) as NAME
							FROM ALLOWEDPROPERTY ap
							JOIN PROPERTY p ON (ap.IDPROPERTY = p.IDPROPERTY)
							WHERE ap.ID0 = @ID0 
								AND @NOW BETWEEN ap.VALIDFROM AND ap.VALIDTO
                                AND @NOW BETWEEN p.VALIDFROM AND p.VALIDTO
							ORDER BY p.CODE";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("ID0", idObject);
			pc.AddDateTime("NOW", now);
			pc.AddString("LANCODE", codeLanguage);

			return DB.GetDataTable(sql, pc);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <param name="idUser"></param>
		/// <returns></returns>
		public long AddAllowedProperty(string propertyCode, long idUser)
		{ 
			return AddAllowedProperty(DB, propertyCode, this.ID, idUser, this.IdPlace);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="DB"></param>
		/// <param name="propertyCode"></param>
		/// <param name="idObject"></param>
		/// <param name="idUser"></param>
		/// <param name="idPlace"></param>
		public static long AddAllowedProperty(cz.belletix.db.DBLib DB, string propertyCode, long idObject, long idUser, long idPlace)
		{
			// The property code must resolve to an ID above zero, or an exception is thrown. If a
			// currently valid allowed-property record already exists for this object and property,
			// the first one's ID is returned and nothing is written, so repeated calls do not
			// create duplicates.
			long idProp = baseProperty.GetIdPropertyByCode(DB, propertyCode);

			if (idProp > 0) {
				string sql = @"SELECT IDALLOWEDPROPERTY FROM ALLOWEDPROPERTY T 
                                WHERE T.IDPROPERTY = @IDPROPERTY AND T.ID0 = @IDOBJECT AND @NOW BETWEEN T.VALIDFROM AND T.VALIDTO";
				cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
				pc.AddLong("IDPROPERTY", idProp);
				pc.AddLong("IDOBJECT", idObject);
				pc.AddDateTime("NOW", DateTime.Now);

				DataTable allowedPropertiesDT = DB.GetDataTable(sql, pc);

				if (allowedPropertiesDT.Rows.Count == 0) {
					// A new record runs from now to a far-future ValidTo; the save result goes
					// through MinusCheck on the new record and is returned.
					baseAllowedProperty bAP = new baseAllowedProperty(DB, "CZ");
					bAP.Id0 = idObject;
					bAP.IdPlace = idPlace;
					bAP.IdProperty = idProp;
					bAP.ValidFrom = DateTime.Now;
					bAP.ValidTo = new DateTime(2999, 1, 1);

					return bAP.MinusCheck(bAP.Save(idUser));
				}
				else {
					return long.Parse(allowedPropertiesDT.Rows[0]["IDALLOWEDPROPERTY"].ToString());
				}
			}
			else {
				throw new Exception(string.Format("Vlastnost s kódem {0} v systému neexistuje, nebo není platná", propertyCode));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="propertyCode"></param>
		/// <param name="idUser"></param>
		public void EndAllowedProperty(string propertyCode, long idUser)
		{
			EndAllowedProperty(this.DB, propertyCode, this.mID, idUser, this.mIdPlace);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="DB"></param>
		/// <param name="propertyCode"></param>
		/// <param name="idObject"></param>
		/// <param name="idUser"></param>
		/// <param name="idPlace"></param>
		public static void EndAllowedProperty(cz.belletix.db.DBLib DB, string propertyCode, long idObject, long idUser, long idPlace)
		{
			// A single UPDATE ends every currently valid record for this property and object,
			// setting ValidTo one second in the past. The log entry is written even when no row
			// matched, with long.MinValue as its result. An unknown property code throws before
			// any update.
			long idProp = baseProperty.GetIdPropertyByCode(DB, propertyCode);

			if (idProp > 0) {
				string sql = @"UPDATE ALLOWEDPROPERTY T SET T.Validto = @VALIDTO
                                WHERE T.IDPROPERTY = @IDPROPERTY AND T.ID0 = @IDOBJECT AND @NOW BETWEEN T.VALIDFROM AND T.VALIDTO";
				cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
				pc.AddDateTime("VALIDTO", DateTime.Now.AddSeconds(-1));
				pc.AddLong("IDPROPERTY", idProp);
				pc.AddLong("IDOBJECT", idObject);
				pc.AddDateTime("NOW", DateTime.Now);
				DB.ExecuteNonQuery(sql, pc);

				//log
				baseLog.CreateLog(DB, idObject, "ukončení vlastnosti", idUser, idPlace, "", long.MinValue);
			}
			else {
				throw new Exception(string.Format("Vlastnost s kódem {0} v systému neexistuje, nebo není platná", propertyCode));
			}
		}

		#endregion

		#region FunctionsGetters

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetObjectName()
		{
			// Uses the object's own language code.
			return GetObjectName(mCodeLanguage);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="codeLanguage"></param>
		/// <returns></returns>
		public string GetObjectName(string codeLanguage)
		{
			// The name comes from the database function GetObjectName; an empty string is returned
			// unless exactly one row comes back.
			string sql = "SELECT GetObjectName(@ID, @LANGUAGE) as NAME FROM DUAL";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("ID", mID);
			pc.AddString("LANGUAGE", codeLanguage);
			DataTable dt = DB.GetDataTable(sql, pc);

			if (dt.Rows.Count == 1) {
				return dt.Rows[0]["NAME"].ToString();
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public DataTable GetAllNames()
		{
			// Only the link rows are filtered by validity at the current time; the name rows
			// themselves are not.
			string sql = @"SELECT N.* FROM nam_name N
							 JOIN object_name O on O.idname = N.idname
                            WHERE O.id0 = @IDOBJECT
							  AND @NOW between O.validfrom and O.validto";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("IDOBJECT", ID);
			pc.AddDateTime("NOW", DateTime.Now);

			return DB.GetDataTable(sql, pc);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetObjectStateCode()
		{
			// The state code comes from a database function; an empty string is returned unless
			// exactly one row comes back.
			string sql = "SELECT GETOBJECTSTATECODE(@ID) as STATECODE FROM DUAL";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("ID", mID);
			DataTable dt = DB.GetDataTable(sql, pc);

			if (dt.Rows.Count == 1) {
				return dt.Rows[0]["STATECODE"].ToString();
			}
			else {
				return string.Empty;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetObjectStateName()
		{
			// Uses the object's own language code.
			return GetObjectStateName(mCodeLanguage);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="codeLanguage"></param>
		/// <returns></returns>
		public string GetObjectStateName(string codeLanguage)
		{
			// The result is an empty string unless exactly one row comes back.
			string sql = "SELECT GETOBJECTSTATENAME(@ID, @LANGUAGE) as STATENAME FROM DUAL";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("ID", mID);
			pc.AddString("LANGUAGE", codeLanguage);
			DataTable dt = DB.GetDataTable(sql, pc);

			if (dt.Rows.Count == 1) {
				return dt.Rows[0]["STATENAME"].ToString();
			}
			else {
				return string.Empty;
			}
		}

		#endregion

		#region Private Functions
		/// <summary>
		/// 
		/// </summary>
		protected void LoadValues()
		{
			// Selects the IDs and codes of this object's property values that are valid now and
			// whose property is valid now.
			string sql = @"select pv.idpropertyvalue as IDPROPERTYVALUE, 
                                  p.code AS CODE
                           from PROPERTYVALUE pv
						   join PROPERTY p ON p.IDPROPERTY = pv.IDPROPERTY
                           where pv.idproperty = p.idproperty
                                 and @NOW between p.validfrom and p.validto
                                 and @NOW between pv.validfrom and pv.validto
                                 and pv.ID0 = @IDOBJECT";
			cz.belletix.db.ParameterCollection pc = new cz.belletix.db.ParameterCollection(DB);
			pc.AddLong("IDOBJECT", ID);
			pc.AddDateTime("NOW", DateTime.Now);

			DataTable dt = DB.GetDataTable(sql, pc);

			// The map is replaced before the loop, so earlier entries, including ones added by
			// SetValue, are gone even if the loop fails.
			mValues = new Hashtable();
			basePropertyValue bpV = null;
			foreach (DataRow drV in dt.Rows)
			{
				bpV = new basePropertyValue(DB, CodeLanguage);
				// Each value is loaded separately; rows whose load fails are skipped. Two current
				// values with the same code make Add throw, leaving the map partly filled.
				if (bpV.Load(Convert.ToInt64(drV["IDPROPERTYVALUE"].ToString())))
                {
                    mValues.Add(drV["CODE"].ToString(), bpV);
                }
            }
		}
		#endregion

		#region Static Functions

		/// <summary>
		/// Nulls are replaced in place by sentinel values: an empty string, or MinValue for dates
		/// and numbers, an empty array for byte arrays. Other column types get a zero byte, which
		/// fails for types that cannot take a byte.
		/// </summary>
		public void ReplaceDBNulls(System.Data.DataTable dt)
		{
			foreach (DataRow dr in dt.Rows) 
			{
				for (int i = 0; i < dr.ItemArray.Length; i++) 
				{
					if (dr.ItemArray[i] == DBNull.Value) 
					{
						if (dr.Table.Columns[i].DataType.Name == "String")
							dr[i] = "";

						else if (dr.Table.Columns[i].DataType.Name == "DateTime")
							dr[i] = DateTime.MinValue;

						else if (dr.Table.Columns[i].DataType.Name == "Int32")
							dr[i] = Int32.MinValue;
					
						else if (dr.Table.Columns[i].DataType.Name == "Int64")
							dr[i] = Int64.MinValue;
					
						else if (dr.Table.Columns[i].DataType.Name == "Decimal")
							dr[i] = Decimal.MinValue;
					
						else if (dr.Table.Columns[i].DataType.Name == "Char")
							dr[i] = char.MinValue;

						else if (dr.Table.Columns[i].DataType.Name == "Byte[]")
							dr[i] = new byte[0];

						else //Bliner
							dr[i] = (byte)'\0' ;
					}
				}
			}
		}

		/// <summary>
		/// Applies the table version to each table of the set in turn.
		/// </summary>
		public void ReplaceDBNulls(System.Data.DataSet ds)
		{
			foreach (DataTable dt in ds.Tables) 
				ReplaceDBNulls(dt);
		}

		/// <summary>
		/// Quotes each ID and joins them with a comma and a space, then removes the trailing
		/// separator: {3, 17} becomes '3', '17'. An empty array gives an empty string.
		/// </summary>
		public static string GetIdListStringOfInt64(long[] ids)
		{
			if (ids.Length == 0)
				return String.Empty;

			StringBuilder sb = new StringBuilder();

			foreach (long l in ids) {
				sb.Append("'").Append(l).Append("', ");
			}

			sb.Remove(sb.Length - 2, 2);
			return sb.ToString();
		}

		/// <summary>
		/// Returns the values valid at the database's SYSDATE, not the client time used elsewhere,
		/// for all given objects, with each property's code and data type. An empty array gives IN
		/// (NULL), which matches no rows.
		/// </summary>
		public static DataTable GetObjectsPropertyValues(cz.belletix.db.DBLib db, long[] IdObject) {
			string sql = @"SELECT t.*, pr.code, pr.datatype
                        FROM Propertyvalue t 
                        JOIN Property pr ON (pr.idproperty = t.idproperty)
                        WHERE SYSDATE BETWEEN t.VALIDFROM AND t.VALIDTO AND  t.ID0 IN (" + (IdObject.Length == 0 ? "NULL" : GetIdListStringOfInt64(IdObject)) + @")";

			DataTable dt = db.GetDataTable(sql, null);

			return dt;
		}

		/// <summary>
		/// Builds one row per entry of the in-memory map, in Hashtable order; an empty or unloaded
		/// map gives a table with the columns and no rows.
		/// </summary>
		public DataTable GetPropertyValues() {
			DataTable retVal =  new DataTable();
			retVal.TableName="PropertyValues";
			retVal.Columns.Add(new DataColumn("Code",typeof(string)));
			retVal.Columns.Add(new DataColumn("NumberValue",typeof(decimal)));
			retVal.Columns.Add(new DataColumn("DateValue",typeof(DateTime)));
			retVal.Columns.Add(new DataColumn("StringValue",typeof(string)));
			retVal.Columns.Add(new DataColumn("TextValue",typeof(string)));
			retVal.Columns.Add(new DataColumn("BlobValue",typeof(byte[])));
			retVal.Columns.Add(new DataColumn("IdList",typeof(long)));
			if (this.mValues != null) 
			{
				IDictionaryEnumerator valueEnumerator = this.mValues.GetEnumerator(); 
				while(valueEnumerator.MoveNext()) 
				{
					DataRow row = retVal.NewRow();
					row["Code"] = valueEnumerator.Key.ToString();
					basePropertyValue obj = valueEnumerator.Value as basePropertyValue;

					// Missing number, date, list and blob values become DBNull, while missing
					// string and text values become empty strings.
					if (obj.NumberValue.HasValue) {
						row["NumberValue"] = obj.NumberValue.Value;
					} else {
						row["NumberValue"] =System.DBNull.Value;
					}

					if (obj.DateValue.HasValue) {
						row["DateValue"] = obj.DateValue.Value;
					} else {
						row["DateValue"] =System.DBNull.Value;
					}

					if (obj.IdList.HasValue) {
						row["IdList"] = obj.IdList.Value;
					} else {
						row["IdList"] =System.DBNull.Value;
					}
					if (obj.BlobValue != null) {
						row["BlobValue"] = obj.BlobValue;
					} else {
						row["BlobValue"] =System.DBNull.Value;
					}

					if (obj.StringValue != null) {
						row["StringValue"] = obj.StringValue;
					} else {
						row["StringValue"] =string.Empty;
					}

					if (obj.TextValue != null) {
						row["TextValue"] = obj.TextValue;
					} else {
						row["TextValue"] =string.Empty;
					}
					retVal.Rows.Add(row);
				}
			}



			return retVal;
		}

		#endregion
    }
}
