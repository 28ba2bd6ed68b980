using System;
using System.Data;

namespace Torrinex.AF.DAO
{
    /// <summary>
    /// Database 유틸리티에 대한 규약
    /// </summary>
    public interface IDataHelper
    {
        /// <summary>
        /// DB 연결 정보
        /// </summary>
        string ConnectionString
        {
            get;
        }


        /// <summary>
        /// DB 타입
        /// </summary>
        DatabaseType DBType
        {
            get;
        }


        /// <summary>
        /// 연결된 DB 객체
        /// </summary>
        IDbConnection ConnectionObj
        {
            get;
        }


        /// <summary>
        /// Command 객체
        /// </summary>
        IDbCommand CommandObj
        {
            set;
            get;
        }
    }

    /// <summary>
    /// DB Type
    /// </summary>    
    public enum DatabaseType
    {
        /// <summary>
        /// Sql is 0, so an unset DatabaseType value means Sql.
        /// </summary>
        Sql,
        OleDb,
        ODBC
    }

    /// <summary>
    /// 정렬 방식
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// No member is 0, so an unset OrderType value equals neither DESC nor ASC.
        /// </summary>
        DESC = 1, // Descend
        ASC = 2,  // Ascend
    }

}
