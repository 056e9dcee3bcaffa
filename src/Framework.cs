/*
 * Runs SQL against a SQLite database through Trans. Trans.Command builds a command from the
 * pending Parameters and then empties them, so parameters must be set just before the Command call
 * they belong to. QueryRows walks a reader row by row. ZZRefx loads the mapping rows of one
 * UGET_CODE, and ZZSQLStatement reads only the column names of a statement into a new ZZQLite.
 * ZZQLite adds AND-joined WHERE filters, and ZZCaptions looks up captions for the user's language.
 */
namespace Ixlelin.Framework {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Mono.Data.Sqlite;
    using Dot.StreamObject;

    public abstract class BBTask {
        public Trans Trans;
        public ZZLiveBlock ZZLiveBlock;
        public string ZZLOGON_ID;
        public string UID_CODE;
        public abstract void OnInit();
        public abstract void Process();
    }

    public class ZZLiveBlock {
        public string LANG_CODE;
    }

    public class ZZDataPermission {
    }

    /// <summary>
    /// The connection to database DbName; Parameters go to the next Command.
    /// </summary>
    public class Trans {
        public string DbName;
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();
        private SqliteConnection _Connection;

        public Trans(string strDbName) {
            DbName = strDbName;
            // For strDbName "Main" the connection string is "Data Source=|DataDirectory|Main.db";
            // the connection is opened here so Command works at once.
            _Connection = new SqliteConnection("Data Source=|DataDirectory|" + strDbName + ".db");
            _Connection.Open();
        }

        public SqliteCommand Command(string strSQL) {
            SqliteCommand objCommand = new SqliteCommand(strSQL, _Connection);
            foreach (var objParameter in Parameters) {
                objCommand.Parameters.AddWithValue(objParameter.Key, objParameter.Value);
            }
            // Each parameter set reaches exactly one command; a second Command call gets none
            // unless they are set again.
            Parameters.Clear();
            return objCommand;
        }
    }

    public class QueryRows {
        public Trans Trans;
        public string CommandText;
        public bool EOF;
        private IDataReader _Reader;

        public QueryRows(Trans objTrans) {
            Trans = objTrans;
        }

        public void Open() {
            _Reader = Trans.Command(CommandText).ExecuteReader();
            // Open already moves to the first row, so the usual loop reads this[i] while EOF is
            // false and calls MoveNext at its end; an empty result sets EOF to true at once.
            MoveNext();
        }

        public void MoveNext() {
            EOF = !_Reader.Read();
        }

        public object this[int i] {
            get { return _Reader[i]; }
        }
    }

    public class ZZMapping {
        public string TABLE_NAME, COLUMN_NAME, ACCESS_TABLE_NAME, ACCESS_COLUMN_NAME;
    }

    public class ZZRefx {
        public string UGET_CODE, USQL_CODE;
        public Trans Trans;
        public List<ZZMapping> Ref_Mapping = new List<ZZMapping>();

        public void Refx() {
            Trans.Parameters["@UGET_CODE"] = UGET_CODE;
            IDataReader objReader = Trans.Command("SELECT USQL_CODE, TABLE_NAME, COLUMN_NAME, ACCESS_TABLE_NAME, ACCESS_COLUMN_NAME FROM ZZREFX WHERE UGET_CODE = @UGET_CODE ORDER BY SEQ").ExecuteReader();
            while (objReader.Read()) {
                // Each row overwrites USQL_CODE, so it ends with the value of the last row by SEQ;
                // with no rows it keeps its earlier value.
                USQL_CODE = objReader.GetString(0);
                // Ref_Mapping is only appended to, so a second Refx call adds the same mappings
                // again.
                Ref_Mapping.Add(new ZZMapping { TABLE_NAME = objReader.GetString(1), COLUMN_NAME = objReader.GetString(2), ACCESS_TABLE_NAME = objReader.GetString(3), ACCESS_COLUMN_NAME = objReader.GetString(4) });
            }
            objReader.Close();
        }
    }

    public class ZZSQLStatement {
        public Trans Trans;
        public ZZLiveBlock ZZLiveBlock;
        public string UID_CODE;
        public ZZQLite oZZQLite;

        public void Process(string strUSQL_CODE) {
            oZZQLite = new ZZQLite { SQL = strUSQL_CODE, Trans = Trans };
            // SchemaOnly returns the columns without rows; each column name becomes both Name and
            // Caption, and any pending Parameters are used up here.
            IDataReader objReader = Trans.Command(strUSQL_CODE).ExecuteReader(CommandBehavior.SchemaOnly);
            for (int i = 0; i < objReader.FieldCount; i++) {
                oZZQLite.AttributeMappings.Add(new AttributeMapping { Name = objReader.GetName(i), Caption = objReader.GetName(i) });
            }
            objReader.Close();
        }
    }

    public class ZZQLite {
        public Trans Trans;
        public ZZLiveBlock ZZLiveBlock;
        public string SQL, SQLStatement;
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
        private List<string> _Clauses = new List<string>();

        public void AddXWhereClause(string strTable, string strColumn, string strValue) {
            // A null or empty value adds no filter at all.
            if (String.IsNullOrEmpty(strValue)) {
                return;
            }
            // For ("ORD", "CUST", "42") this adds the clause "ORD.CUST = @ORD_CUST" and sets
            // @ORD_CUST to "42"; the value waits in Trans.Parameters until the next Command on
            // that Trans.
            string strName = "@" + strTable + "_" + strColumn;
            _Clauses.Add(strTable + "." + strColumn + " = " + strName);
            Trans.Parameters[strName] = strValue;
        }

        public void Make() {
            // With no clauses SQLStatement equals SQL; with two it is SQL + " WHERE a AND b".
            SQLStatement = _Clauses.Count == 0 ? SQL : SQL + " WHERE " + String.Join(" AND ", _Clauses);
        }
    }

    /// <summary>
    /// Captions in the user's language, from table ZZCAPTION; the key itself where there is none.
    /// </summary>
    public class ZZCaptions {
        public ZZLiveBlock ZZLiveBlock;
        public string DbName;
        private Trans _Trans;

        public string Caption(string strKey) {
            // Looks up entries stored with an empty UID_CODE.
            return Caption("", strKey);
        }

        public string Caption(string strUID_CODE, string strKey) {
            // The Trans is created on the first lookup and reused later, so DbName must be set
            // before then.
            _Trans = _Trans ?? new Trans(DbName);
            _Trans.Parameters["@LANG_CODE"] = ZZLiveBlock.LANG_CODE;
            _Trans.Parameters["@UID_CODE"] = strUID_CODE;
            _Trans.Parameters["@CAPTION_KEY"] = strKey;
            // A missing row gives null, and "as string" turns a DBNull caption into null too; both
            // return strKey.
            return _Trans.Command("SELECT CAPTION FROM ZZCAPTION WHERE LANG_CODE = @LANG_CODE AND UID_CODE = @UID_CODE AND CAPTION_KEY = @CAPTION_KEY").ExecuteScalar() as string ?? strKey;
        }
    }
}
