/*
 * Builds the data set for screen UID22003A. It fills the Wxf writer with translated header
 * captions and run details. It then loads the stored SQL definition "QDD22003A" and turns each
 * mapped request field into a where clause. Finally it runs the query and copies each result row
 * into the writer. The writer's declare phase must be opened before variables and columns are set,
 * and closed before any rows are added.
 */
namespace Ixlelin.UserPanel {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.Services;

    using Ixlelin.Framework;
    using Ixlelin.Framework.Util;
    using Dot.StreamObject;

    public class UID22003ABB : BBTask {

        private const string ZFILE_NAME = "UID22003ABB";
        private ZZQLite objZZQLite;
        /// <summary>
        /// Field marker comment for DataPermission; it is not read in Process.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();

        /// <summary>
        /// 화면 ID
        /// </summary>
        private string _FileName = "UID22003A";
        private XConvert _Convert = new XConvert();
        private Wxf _WXFLite = new Wxf();
        private ZZCaptions _Captions = new ZZCaptions();
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="UID22003ABB"/> class.
        /// </summary>
        public UID22003ABB() {
        }

        /// <summary>
        /// ON INIT 
        /// </summary>
        public override void OnInit() {
        }
        
        /// <summary>
        /// 프로세스 
        /// </summary> 
        public override void Process() {
            /* 다국어 */
            _Captions.ZZLiveBlock = this.ZZLiveBlock;
            // Captions and Convert share the page's live block and transaction, so captions are
            // looked up in the current database.
            _Captions.DbName = this.Trans.DbName;
            _Convert.ZZLiveBlock = this.ZZLiveBlock;
            _Convert.Trans = this.Trans;

            // Opens the declaration phase, which stays open until XDeclareFinal below.
            _WXFLite.XDeclareStart();
            _WXFLite.Variable("Variables.ZZCOMP_CODE", _Captions.Caption("lbl_ZZCOMP_CODE"));
            _WXFLite.Variable("Variables.ZZUID_CODE", "UID22003A");
            _WXFLite.Variable("Variables.ZZLOGON_ID", this.ZZLOGON_ID);
            _WXFLite.Variable("Variables.ZZDATE_TIME", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            _WXFLite.Variable("Variables.ZZUID_TITLE", _Captions.Caption("lbl_UID22003A"));
            _WXFLite.Variable("Variables.ZZCONTINUE", _Captions.Caption("lbl_ZZCONTINUE"));
            _WXFLite.Variable("Variables.ZZFINISH", _Captions.Caption("lbl_ZZFINISH"));
            _WXFLite.Variable("Variables.ZZRANGE_FM", _Captions.Caption("lbl_ZZRANGE_FM"));
            _WXFLite.Variable("Variables.ZZRANGE_TO", _Captions.Caption("lbl_ZZRANGE_TO"));
            _WXFLite.Variable("Variables.ZZPRINT_DATE", _Captions.Caption("lbl_ZZPRINT_DATE"));
            _WXFLite.Variable("Variables.ZZPRINT_TIME", _Captions.Caption("lbl_ZZPRINT_TIME"));
            // DateTime.MinValue is 0001-01-01, so this format yields "1900-01-01", declared with
            // the datetime type.
            _WXFLite.Variable("Variables.DateTime_MinValue", DateTime.MinValue.ToString("1900-MM-dd"), "datetime");
            _WXFLite.Variable("XCaption.Page_No", _Captions.Caption(this.UID_CODE, "lbl_Page_No"));
            _WXFLite.Variable("ZZAsyncWxfPage", "True");
            
            
            // This instance is replaced by the one produced by objZZSQLStatement.Process below.
            objZZQLite = new ZZQLite();

            QueryRows objQueryRows = new QueryRows(this.Trans);
           
            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = this.Trans;
            objZZSQLStatement.ZZLiveBlock = this.ZZLiveBlock;
          
            var objZZRefx = new ZZRefx();
            objZZRefx.UGET_CODE = "QDD22003A";
            objZZRefx.Trans = this.Trans;
            // Refx looks up the fixed code and fills USQL_CODE with SQL text and Ref_Mapping with
            // the where-field mappings used below.
            objZZRefx.Refx();

            ZZTrace.Debug(ZFILE_NAME, objZZRefx.USQL_CODE);
            objZZSQLStatement.UID_CODE = this.UID_CODE;
            objZZSQLStatement.Process(objZZRefx.USQL_CODE);
            // Taken only after Process has parsed USQL_CODE, so the where clauses are added to the
            // parsed statement.
            objZZQLite = objZZSQLStatement.oZZQLite;
            objZZQLite.ZZLiveBlock = this.ZZLiveBlock;

            String strFieldName = "";
            foreach (ZZMapping objZZMapping in objZZRefx.Ref_Mapping) {
                // For example, ACCESS_TABLE_NAME "A" and ACCESS_COLUMN_NAME "B" read the request
                // field "Txt_A_B". The value is both published as the variable
                // XWhere.TABLE_NAME.COLUMN_NAME and added as a where clause.
                strFieldName = "Txt_" + objZZMapping.ACCESS_TABLE_NAME + "_" + objZZMapping.ACCESS_COLUMN_NAME;
                ZZTrace.Debug(ZFILE_NAME, strFieldName);
                ZZTrace.Debug(ZFILE_NAME, objZZMapping.COLUMN_NAME + ZZGeneral.XRequest(strFieldName));
                string strValue = ZZGeneral.XRequest(strFieldName);
                _WXFLite.Variable("XWhere." + objZZMapping.TABLE_NAME + "." + objZZMapping.COLUMN_NAME, ZZGeneral.XRequest(strFieldName));
                objZZQLite.AddXWhereClause(objZZMapping.TABLE_NAME, objZZMapping.COLUMN_NAME, strValue);
            }

            // Make turns the collected where clauses into SQLStatement, so it must follow the
            // loop.
            objZZQLite.Make();
            String strQuery = objZZQLite.SQLStatement;
            ZZTrace.Debug(ZFILE_NAME, strQuery);
            objQueryRows.CommandText = strQuery;
            objQueryRows.Open();

            _Captions.ZZLiveBlock = this.ZZLiveBlock;

            // Each column caption is translated for this screen and declared in attribute order
            // before the declaration phase closes.
            foreach (AttributeMapping objMapping in objZZQLite.AttributeMappings) {
                objMapping.Caption = _Captions.Caption(this.UID_CODE, objMapping.Caption);
                _WXFLite.XDeclare(objMapping);
            }

            _WXFLite.XDeclareFinal();

            // Rows are copied by position: the i-th attribute mapping receives the query's i-th
            // column. Mapping order must therefore match the select list. An empty result leaves
            // only the declared columns.
            while (!objQueryRows.EOF) {
                _WXFLite.AddNew();
                Int32 i = 0;
                foreach (AttributeMapping objMapping in objZZQLite.AttributeMappings) {
                    _WXFLite[objMapping.Name] = objQueryRows[i];
                    i++;
                }

                // Update commits the row opened by AddNew before the cursor advances.
                _WXFLite.Update();
                objQueryRows.MoveNext();
            }

            ZZTrace.Debug(ZFILE_NAME, "==**==");
        }

        /// <summary>
        /// WXFLite
        /// </summary>
        public Wxf WXFLite {
            get {
                // Returns the writer that Process fills with variables, columns and rows.
                return _WXFLite;
            }
            set {
                _WXFLite = value;
            }
        }

        /// <summary>
        /// FileName
        /// </summary>
        public string FileName {
            get {
                // Defaults to the screen ID "UID22003A".
                return _FileName;
            }
            set {
                _FileName = value;
            }
        }
    }
}
