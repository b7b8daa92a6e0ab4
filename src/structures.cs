using System;
using System.Collections.Generic;

namespace cz.belletix.isor.BaseObjects
{
	/// <summary>
	/// One search criterion: column name, relational operator, value and sort order. All of them
	/// are held as plain strings, and nothing in this type checks their content or limits them to a
	/// fixed set.
	/// </summary>
	public class searchParameters
	{
		public string columnName;
		public string relationOperator;
		public string value;
		public string sortOrder;
		
		public searchParameters()
		{
			// Every field defaults to an empty string rather than null, so an instance built this
			// way never holds null until a field is assigned.
			this.columnName = this.relationOperator = this.value = this.sortOrder = string.Empty;
		}

		/// <summary>
		/// Stores the arguments exactly as given. Null is not replaced by an empty string here,
		/// unlike the parameterless constructor.
		/// </summary>
		public searchParameters(string columnName, string relationOperator, string value, string sortOrder)
		{
			this.columnName = columnName;
			this.relationOperator = relationOperator;
			this.value = value;
			this.sortOrder = sortOrder;
		}
	}
	#region структуры
	/// <summary>
	/// Информация о языке
	/// </summary>
	public struct LanguageInfo
	{
		/// <summary>
		/// ID языка
		/// </summary>
		public long IdLanguage;
		/// <summary>
		/// Код
		/// </summary>
		public string Code;
		/// <summary>
		/// Название (на языке системы)
		/// </summary>
		public string Name;
		/// <summary>
		/// Название (на языке)
		/// </summary>
		public string SelfName;
		/// <summary>
		/// Признак системного языка
		/// </summary>
		public bool IsSystem;
		/// <summary>
		/// Начало действия
		/// </summary>
		public DateTime ValidFrom;
		/// <summary>
		/// Окончание действия
		/// </summary>
		public DateTime ValidTo;
	}
	
	/// <summary>
	/// Результат получения информации о языке
	/// </summary>
	public struct GetLanguageResult
	{
		/// <summary>
		/// Информация о языке
		/// </summary>
		public LanguageInfo Language;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Информация о классе
	/// </summary>
	public struct ListGroupInfo
	{
		/// <summary>
		/// ID
		/// </summary>
		public long IdListGroup;
		/// <summary>
		/// ID род. класса
		/// </summary>
		public long? IdListGroupOver;
		/// <summary>
		/// Код
		/// </summary>
		public string Code;
		/// <summary>
		/// Название
		/// </summary>
		public string Name;
		/// <summary>
		/// Признак системного типа
		/// </summary>
		public bool IsSystem;
		/// <summary>
		/// Начало действия
		/// </summary>
		public DateTime ValidFrom;
		/// <summary>
		/// Окончание действия
		/// </summary>
		public DateTime ValidTo;
	}
	
	/// <summary>
	/// Результат получения информации о классе
	/// </summary>
	public struct GetListGroupResult
	{
		/// <summary>
		/// Информация о классе
		/// </summary>
		public ListGroupInfo ListGroup;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Информация о тезаурусе
	/// </summary>
	public struct ListInfo
	{
		/// <summary>
		/// ID
		/// </summary>
		public long IdList;
		/// <summary>
		/// ID класса
		/// </summary>
		public long IdListGroup;
		/// <summary>
		/// Код
		/// </summary>
		public string Code;
		/// <summary>
		/// Название
		/// </summary>
		public string Name;
		/// <summary>
		/// Порядковый номер
		/// </summary>
		public long OrderNum;
		/// <summary>
		/// Признак системного типа
		/// </summary>
		public bool IsSystem;
		/// <summary>
		/// Начало действия
		/// </summary>
		public DateTime ValidFrom;
		/// <summary>
		/// Окончание действия
		/// </summary>
		public DateTime ValidTo;
	}
	
	/// <summary>
	/// Результат получения информации о тезаурусе
	/// </summary>
	public struct GetListResult
	{
		/// <summary>
		/// Информация о тезаурусе
		/// </summary>
		public ListInfo List;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Информация о логе
	/// </summary>
	public struct LogInfo
	{
		/// <summary>
		/// Id
		/// </summary>
		public long IdLog;
		/// <summary>
		/// Операция
		/// </summary>
		public string Operation;
		/// <summary>
		/// Примечание
		/// </summary>
		public string Note;
		/// <summary>
		/// Дата
		/// </summary>
		public DateTime DateTime;
		/// <summary>
		/// ID пользователя
		/// </summary>
		public long? IdUser;
		/// <summary>
		/// ID
		/// </summary>
		public long? Id0;
		/// <summary>
		/// Результат
		/// </summary>
		public long? Result;
        /// <summary>
        /// ID места записи
        /// </summary>
        public long? IdLogPlace;
	}
	
	/// <summary>
	/// Result wrapper for one log entry, in the same shape as the other Get...Result structs: a
	/// payload, a Failed flag and ErrorText. Because these are structs, a default instance has
	/// Failed false, ErrorText null and a zeroed payload, with IDs 0 and nullable fields null. A
	/// result that was never filled in therefore reads as a success. Check the payload's ID as well
	/// as Failed before using the data. Assigning a result copies the whole payload, so changing
	/// the copy leaves the original unchanged.
	/// </summary>
	public struct GetLogResult
	{
		/// <summary>
		/// Информация о логе
		/// </summary>
		public LogInfo Log;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Информация о свойстве
	/// </summary>
	public struct PropertyInfo
	{
		/// <summary>
		/// Id
		/// </summary>
		public long IdProperty;
		/// <summary>
		/// Код
		/// </summary>
		public string Code;
		/// <summary>
		/// Имя
		/// </summary>
		public string Name;
		/// <summary>
		/// Тип данных
		/// </summary>
		public string DataType;
		/// <summary>
		/// Признак системного свойства
		/// </summary>
		public bool IsSystem;
		/// <summary>
		/// Начало действия
		/// </summary>
		public DateTime ValidFrom;
		/// <summary>
		/// Окончание действия
		/// </summary>
		public DateTime ValidTo;
	}
	
	/// <summary>
	/// Результат получения информации о свойстве
	/// </summary>
	public struct GetPropertyResult
	{
		/// <summary>
		/// Информация о свойстве
		/// </summary>
		public PropertyInfo Property;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Результат сохранения
	/// </summary>
	public struct SaveResult
	{
		/// <summary>
		/// ID сохраненного объекта
		/// </summary>
		public long IdSavedObject;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	
	/// <summary>
	/// Информация о связи
	/// </summary>
	public struct GetRelationShipInfo
	{
		/// <summary>
		/// ID записи
		/// </summary>
		public long IdRelationShipRole;
		/// <summary>
		/// ID первого объекта
		/// </summary>
		public long Id0;
		/// <summary>
		/// ID второго объекта
		/// </summary>
		public long Id1;
		/// <summary>
		/// ID из ID_ROLETYPE
		/// </summary>
		public long IdRoleType;
		/// <summary>
		/// Начало действия
		/// </summary>
		public DateTime ValidFrom;
		/// <summary>
		/// Конец действия
		/// </summary>
		public DateTime ValidTo;
		/// <summary>
		/// Числовое значение
		/// </summary>
		public decimal? NumberValue1;
	}
	
	/// <summary>
	/// Результат получения информации о связи
	/// </summary>
	public struct GetRelationShipResult
	{
		/// <summary>
		/// Информация
		/// </summary>
		public GetRelationShipInfo GetRelationShip;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	

	/// <summary>
	/// Результат получения информации о связях
	/// </summary>
	public struct GetRelationShipsResult
	{
		/// <summary>
		/// Информация
		/// </summary>
		public GetRelationShipInfo[] GetRelationShips;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}

	/// <summary>
	/// Информация о типе роли
	/// </summary>
	public struct RoleTypeInfo
	{
		/// <summary>
		/// Id
		/// </summary>
		public long IdRoleType;
		/// <summary>
		/// Code
		/// </summary>
		public string Code;
		/// <summary>
		/// Name
		/// </summary>
		public string Name;
		/// <summary>
		/// IdRoleTypeGroup
		/// </summary>
		public long IdRoleTypeGroup;
	}
	
	/// <summary>
	/// Информация о группе типов ролей
	/// </summary>
	public struct RoleTypeGroupInfo
	{
		/// <summary>
		/// Id
		/// </summary>
		public long IdRoleTypeGroup;
		/// <summary>
		/// Code
		/// </summary>
		public string Code;
		/// <summary>
		/// Name
		/// </summary>
		public string Name;
	}
	
	/// <summary>
	/// Результат получения типа роли
	/// </summary>
	public struct GetRoleTypeResult
	{
		/// <summary>
		/// Типа роли
		/// </summary>
		public RoleTypeInfo RoleType;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}

	/// <summary>
	/// Результат получения группы типов ролей
	/// </summary>
	public struct GetRoleTypeGroupResult
	{
		/// <summary>
		/// Группа типов ролей
		/// </summary>
		public RoleTypeGroupInfo RoleTypeGroup;
		/// <summary>
		/// Отказ
		/// </summary>
		public bool Failed;
		/// <summary>
		/// Текст ошибки
		/// </summary>
		public string ErrorText;
	}
	#endregion структуры

}
