/*
 * Exception type that carries a return code with its message. On construction it writes a row
 * about the failure into the database of the baseObject involved. The static check helpers take a
 * return value from a database call and throw this exception when the value signals failure;
 * otherwise they pass it through unchanged. ErrorTable maps a few fixed negative codes to the
 * messages used by the int constructor.
 */
using System;
using System.Collections;
using cz.belletix.db;
namespace cz.belletix.isor.BaseObjects
{
	public class baseException : Exception
	{
		protected long mRetId;

		public static Hashtable ErrorTable = new Hashtable();
		public static bool LogExceptions = true;

		static baseException()
		{
			ErrorTable.Add(-1, "Nedefinovaná chyba");
			ErrorTable.Add(-1010, "NO UPDATE");
			ErrorTable.Add(-1099, "NO ID LOAD");
		}


		public baseException(int iError, baseObject oBase)
		{
			// A known code throws with its table text; an unknown code such as -7 throws with the
			// -1 text followed by " (-7)".
			if (ErrorTable.ContainsKey(iError)) throw new baseException(ErrorTable[iError].ToString(), iError, oBase);

			throw new baseException(ErrorTable[-1] + " (" + iError + ")", iError, oBase);
		}
		public baseException(string sMessage, long iRet, baseObject oBase) : base(sMessage)
		{
			mRetId = iRet;
			if(oBase != null && LogExceptions)
			{
				DBLib oDB = oBase.DB;
				if(oDB != null)
				{
					try
					{
						// The current transaction is rolled back before the log row is written, so
						// the log insert is not part of the failed work being undone.
						try { oDB.RollbackTransaction(); }catch{}

						string messageText = sMessage;
						if (oBase != null && oBase.LastError != null)
						{
							messageText += " " + oBase.LastError.ToString();
						}

						ParameterCollection Pars = new ParameterCollection(oDB);
						// MESSAGE is cut to its first 1000 characters; any failure while logging
						// is swallowed by the outer catch so construction still completes.
						Pars.AddString("MESSAGE", (messageText.Length > 1000 ? messageText.Substring(0, 1000) : messageText));
						Pars.AddLong("RETVALUE", iRet);
						Pars.AddDateTime("DATEEXCEPTION", DateTime.Now);
						if (oBase != null) Pars.AddLong("ID0", oBase.ID);

						long iId = oDB.IdGen("ID_EXCEPTION", oBase.GetType().Name);
						oDB.InsertOrUpdateRecord("ID_EXCEPTION", GetType().Name, "IDEXCEPTION", iId, Pars);
					}
					catch { }
				}
			}
		}
		public long RetId
		{
			get{return mRetId;}
		}


		public static long ReturnCheck(long toCheck, long mustReturn, baseObject oBase)
		{
			if (toCheck != mustReturn) throw new baseException(string.Format("INSERT OR UPDATE must return numbe ({0}) not ({1})", mustReturn, toCheck), -1020, oBase);

			return toCheck;
		}
		public static long MinusCheck(long toCheck, baseObject oBase)
		{
			return MinusCheck(toCheck, "Nespecifikovana chyba", oBase);

		}
		public static long MinusCheck(long toCheck, string message, baseObject oBase)
		{
			if(toCheck < 0)
			{
				message = message + " (" + toCheck + ") ";
				if (oBase != null && oBase.LastError != null) message = message + oBase.LastErrorText + " ";

				throw new baseException(message, toCheck, oBase);
			}

			return toCheck;
		}
		public static long MinusZeroCheck(long toCheck, string message, baseObject oBase)
		{
			if (toCheck <= 0)
			{
				// Zero is reported as -1000 so the code passed on is always negative; e.g. toCheck
				// 0 with message "Save" throws "Save (-1000) ".
				if (toCheck == 0) toCheck = -1000;
				message = message + " (" + toCheck + ") ";
				if (oBase != null && oBase.LastError != null) message = message + oBase.LastErrorText + " ";

				throw new baseException(message, toCheck, oBase);
			}

			return toCheck;
		}

		public static bool BoolCheck(bool toCheck, baseObject oBase)
		{
			if (!toCheck) throw new baseException("false", -1, oBase);

			return toCheck;
		}
		public static bool BoolCheck(bool toCheck, string message, baseObject oBase)
		{
			if (!toCheck) throw new baseException(message, -1, oBase);
			
			return toCheck;
		}

	}
}
