/*
 * A typed ADO.NET DataSet for DID files, made of twelve tables. Each child table carries a hidden
 * integer column named after its parent's key, forming the chains DataInterfaceDefinition,
 * DataSource, Query, Parameters, Parameter and Query, Results, Result, with one-column link tables
 * under Parameter, Result and the root. Each typed table builds its columns in InitClass and
 * re-binds its column fields by name in InitVars. The data set re-binds its table and relation
 * fields the same way. The names used in InitClass, InitVars and the Tables and Relations lookups
 * must therefore agree.
 */
namespace Privifen.Sports.Did {
    using System;

    /// <summary>
    ///The typed tables, rows, constants and fields of the DID data set; InitClass and the DID
    ///file code are in DataInterfaceDefinition.Designer.cs.
    ///</summary>
    public partial class DataInterfaceDefinition : global::System.Data.DataSet {

        // Element names of a version one did file
        public const string DataSourceTable = "DataSource";
        /// <summary>
        /// These constants are element names of the file format, not the table columns. The columns
        /// use lower camel case, such as name and valuesQuery, while the matching constants read
        /// QueryName and ValuesQuery.
        /// </summary>
        public const string QueriesSection = "Queries";
        public const string QueryResultsTable = "QueryResults";
        public const string QueryParamsTable = "QueryParams";
        public const string QueryNameSection = "QueryName";
        public const string ColumnNameSection = "ColumnName";
        public const string FriendlyNameSection = "FriendlyName";
        public const string TypeSection = "Type";
        public const string OffsetSection = "Offset";
        public const string LengthSection = "Length";
        public const string ShowSection = "Show";
        public const string ValuesQuerySection = "ValuesQuery";
        public const string CategorySection = "Category";
        public const string DescriptionSection = "Description";
        public const string QueryTextSection = "QueryText";
        public const string QueryTypeSection = "QueryType";
        public const string QueryIntervalSection = "QueryInterval";
        public const string DynamicSection = "Dynamic";
        public const string ParameterNameSection = "ParameterName";
        public const string OptionalSection = "Optional";

        // Saving drops the data set root, so the did element, with its version attribute, is the root of the file
        private const string removeRootXsl = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
            + "<xsl:template match=\"/*\"><xsl:apply-templates select=\"*\"/></xsl:template>"
            + "<xsl:template match=\"@*|node()\"><xsl:copy><xsl:apply-templates select=\"@*|node()\"/></xsl:copy></xsl:template>"
            + "</xsl:stylesheet>";

        /// <summary>
        /// The Privifen\Did folder under the user's local application data. It is built once, when
        /// the type is first used, and Path.Combine supplies the separators.
        /// </summary>
        private static readonly string didFolder = global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData), "Privifen", "Did");

        private System.Xml.XmlDataDocument doc;

        /// <summary>
        /// Each table field below is filled by InitVars from Tables by table name. It stays null
        /// when that name is absent.
        /// </summary>
        private DataInterfaceDefinitionDataTable tableDataInterfaceDefinition;

        private DataSourceDataTable tableDataSource;

        private QueryDataTable tableQuery;

        private ParametersDataTable tableParameters;

        private ParameterDataTable tableParameter;

        private ValueTableDataTable tableValueTable;

        private ValueQueryDataTable tableValueQuery;

        private ResultsDataTable tableResults;

        private ResultDataTable tableResult;

        private ValueTable2DataTable tableValueTable2;

        private ValueQuery2DataTable tableValueQuery2;

        private ValuesTableDataTable tableValuesTable;

        /// <summary>
        /// Each relation field is looked up by name in InitVars. The Relations indexer returns null
        /// for an unknown name, so a missing relation leaves its field null rather than throwing.
        /// </summary>
        private global::System.Data.DataRelation relationDataInterfaceDefinition_DataSource;

        private global::System.Data.DataRelation relationDataSource_Query;

        private global::System.Data.DataRelation relationQuery_Parameters;

        private global::System.Data.DataRelation relationParameters_Parameter;

        private global::System.Data.DataRelation relationParameter_ValueTable;

        private global::System.Data.DataRelation relationParameter_ValueQuery;

        private global::System.Data.DataRelation relationQuery_Results;

        private global::System.Data.DataRelation relationResults_Result;

        private global::System.Data.DataRelation relationResult_ValueTable2;

        private global::System.Data.DataRelation relationResult_ValueQuery2;

        private global::System.Data.DataRelation relationDataInterfaceDefinition_ValuesTable;

        /// <summary>
        /// Builds the schema between BeginInit and EndInit, then hooks SchemaChanged to both the
        /// Tables and Relations collections. Because the hook comes after InitClass, the tables and
        /// relations added while building the schema do not reach the handler.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public DataInterfaceDefinition() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }

        /// <summary>
        /// Like the other table properties, this returns the cached field with no lookup. It
        /// therefore reflects the table bound by the last InitVars or initialisation.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public DataInterfaceDefinitionDataTable DataInterfaceDefinitionDataTableProp {
            get {
                return this.tableDataInterfaceDefinition;
            }
        }

        /// <summary>
        /// ExportDid in ItfDocumentForm reads this table's first row and sets its description
        /// column through the string indexer.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public DataSourceDataTable DataSource {
            get {
                return this.tableDataSource;
            }
        }

        /// <summary>
        /// ExportDid renames the first query row through this table. GetQueryRowByName scans it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public QueryDataTable Query {
            get {
                return this.tableQuery;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ParametersDataTable Parameters {
            get {
                return this.tableParameters;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ParameterDataTable Parameter {
            get {
                return this.tableParameter;
            }
        }

        /// <summary>
        /// ExportDid takes the first Results row as the parent for every Result row it adds.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ResultsDataTable Results {
            get {
                return this.tableResults;
            }
        }

        /// <summary>
        /// ExportDid deletes the first Result row and then adds one row per ITF field through this
        /// table's AddResultRow.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public ResultDataTable Result {
            get {
                return this.tableResult;
            }
        }

        /// <summary>
        /// Re-binds every table field by name and has each typed table re-bind its column fields.
        /// It then re-binds the relation fields. The typed properties only return these cached
        /// fields, so this must run after anything replaces tables or columns. A table missing from
        /// Tables is skipped and its field stays null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode()]
        internal void InitVars() {
            // The cast assumes the table stored under this name is the typed class. A plain
            // DataTable with the same name would make it throw InvalidCastException.
            this.tableDataInterfaceDefinition = ((DataInterfaceDefinitionDataTable)(base.Tables["DataInterfaceDefinition"]));
            if ((this.tableDataInterfaceDefinition != null)) {
                this.tableDataInterfaceDefinition.InitVars();
            }
            // Each remaining table is fetched the same way. Its name must equal the TableName set
            // in that table's constructor, for example DataSource here and in DataSourceDataTable.
            this.tableDataSource = ((DataSourceDataTable)(base.Tables["DataSource"]));
            if ((this.tableDataSource != null)) {
                this.tableDataSource.InitVars();
            }
            this.tableQuery = ((QueryDataTable)(base.Tables["Query"]));
            if ((this.tableQuery != null)) {
                this.tableQuery.InitVars();
            }
            this.tableParameters = ((ParametersDataTable)(base.Tables["Parameters"]));
            if ((this.tableParameters != null)) {
                this.tableParameters.InitVars();
            }
            this.tableParameter = ((ParameterDataTable)(base.Tables["Parameter"]));
            if ((this.tableParameter != null)) {
                this.tableParameter.InitVars();
            }
            this.tableValueTable = ((ValueTableDataTable)(base.Tables["ValueTable"]));
            if ((this.tableValueTable != null)) {
                this.tableValueTable.InitVars();
            }
            this.tableValueQuery = ((ValueQueryDataTable)(base.Tables["ValueQuery"]));
            if ((this.tableValueQuery != null)) {
                this.tableValueQuery.InitVars();
            }
            this.tableResults = ((ResultsDataTable)(base.Tables["Results"]));
            if ((this.tableResults != null)) {
                this.tableResults.InitVars();
            }
            this.tableResult = ((ResultDataTable)(base.Tables["Result"]));
            if ((this.tableResult != null)) {
                this.tableResult.InitVars();
            }
            this.tableValueTable2 = ((ValueTable2DataTable)(base.Tables["ValueTable2"]));
            if ((this.tableValueTable2 != null)) {
                this.tableValueTable2.InitVars();
            }
            this.tableValueQuery2 = ((ValueQuery2DataTable)(base.Tables["ValueQuery2"]));
            if ((this.tableValueQuery2 != null)) {
                this.tableValueQuery2.InitVars();
            }
            this.tableValuesTable = ((ValuesTableDataTable)(base.Tables["ValuesTable"]));
            if ((this.tableValuesTable != null)) {
                this.tableValuesTable.InitVars();
            }
            // These names must match the ones the row helpers use, such as Query_Parameters and
            // Query_Results in QueryRow. A mismatch there makes the helpers return empty arrays
            // instead of failing.
            this.relationDataInterfaceDefinition_DataSource = this.Relations["DataInterfaceDefinition_DataSource"];
            this.relationDataSource_Query = this.Relations["DataSource_Query"];
            this.relationQuery_Parameters = this.Relations["Query_Parameters"];
            this.relationParameters_Parameter = this.Relations["Parameters_Parameter"];
            this.relationParameter_ValueTable = this.Relations["Parameter_ValueTable"];
            this.relationParameter_ValueQuery = this.Relations["Parameter_ValueQuery"];
            this.relationQuery_Results = this.Relations["Query_Results"];
            this.relationResults_Result = this.Relations["Results_Result"];
            this.relationResult_ValueTable2 = this.Relations["Result_ValueTable2"];
            this.relationResult_ValueQuery2 = this.Relations["Result_ValueQuery2"];
            this.relationDataInterfaceDefinition_ValuesTable = this.Relations["DataInterfaceDefinition_ValuesTable"];
        }

        /// <summary>
        /// Linear scan that returns the first query row whose name equals the argument under
        /// ordinary case-sensitive string equality, or null when none matches. With two queries of
        /// the same name, only the earlier one is ever found.
        /// </summary>
        private DataInterfaceDefinition.QueryRow GetQueryRowByName(string name) {
            foreach (DataInterfaceDefinition.QueryRow queryRow in this.Query) {
                if (queryRow.name == name) {
                    return queryRow;
                }
            }
            return null;
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DataInterfaceDefinitionDataTable : global::System.Data.TypedTableBase<DataInterfaceDefinitionRow> {

            /// <summary>
            /// The version is a DateTime column mapped as an XML attribute, not as an element.
            /// </summary>
            private global::System.Data.DataColumn columnversion;

            /// <summary>
            /// Hidden auto-increment key that DataSource rows and ValuesTable rows hold in their
            /// own DataInterfaceDefinition_Id column.
            /// </summary>
            private global::System.Data.DataColumn columnDataInterfaceDefinition_Id;

            /// <summary>
            /// TableName must stay DataInterfaceDefinition, because that is the key InitVars uses
            /// to find this table in the data set.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public DataInterfaceDefinitionDataTable() {
                this.TableName = "DataInterfaceDefinition";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn versionColumn {
                get {
                    return this.columnversion;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DataInterfaceDefinition_IdColumn {
                get {
                    return this.columnDataInterfaceDefinition_Id;
                }
            }

            /// <summary>
            /// Fills ItemArray in column order: version at index 0 and null at index 1. A null
            /// entry in ItemArray means no value given, so the auto-increment key is assigned. With
            /// the default seed 0 and step 1, the first row added gets key 0 and the next gets 1.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public DataInterfaceDefinitionRow AddDataInterfaceDefinitionRow(global::System.DateTime version) {
                DataInterfaceDefinitionRow rowDataInterfaceDefinitionRow = ((DataInterfaceDefinitionRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        version,
                        null};
                rowDataInterfaceDefinitionRow.ItemArray = columnValuesArray;
                // Rows.Add checks the table's constraints, including the unique key, before the
                // row joins the table.
                this.Rows.Add(rowDataInterfaceDefinitionRow);
                return rowDataInterfaceDefinitionRow;
            }

            /// <summary>
            /// base.Clone creates an empty typed table through CreateInstance and copies the
            /// schema, with no rows, into it. InitVars then re-binds the column fields by name, so
            /// the typed accessors on the copy use the copy's own columns.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                DataInterfaceDefinitionDataTable cln = ((DataInterfaceDefinitionDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Clone depends on this returning the typed class. Otherwise the cast in Clone throws.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new DataInterfaceDefinitionDataTable();
            }

            /// <summary>
            /// Looks columns up by the names given in InitClass. A column renamed there must be
            /// renamed here too, or its field becomes null.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnversion = base.Columns["version"];
                this.columnDataInterfaceDefinition_Id = base.Columns["DataInterfaceDefinition_Id"];
            }

            /// <summary>
            /// Version is written as an attribute, and the key column is hidden from the XML.
            /// Constraint1 makes the key unique without making it a primary key. AutoIncrement with
            /// AllowDBNull false means each row gets a key even when the caller gives none.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnversion = new global::System.Data.DataColumn("version", typeof(global::System.DateTime), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnversion);
                this.columnDataInterfaceDefinition_Id = new global::System.Data.DataColumn("DataInterfaceDefinition_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnDataInterfaceDefinition_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnDataInterfaceDefinition_Id}, false));
                this.columnDataInterfaceDefinition_Id.AutoIncrement = true;
                this.columnDataInterfaceDefinition_Id.AllowDBNull = false;
                this.columnDataInterfaceDefinition_Id.Unique = true;
            }

            /// <summary>
            /// NewRow builds its rows through this method, which makes the
            /// (DataInterfaceDefinitionRow) cast of NewRow's result in the Add helper valid.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new DataInterfaceDefinitionRow(builder);
            }

            /// <summary>
            /// Tells the table which row class to use for typed row arrays, such as the arrays
            /// GetChildRows returns for relations that end in this table.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(DataInterfaceDefinitionRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class DataInterfaceDefinitionRow : global::System.Data.DataRow {

            /// <summary>
            /// Cached once so that each property reads its column through the typed table's column
            /// fields rather than by name.
            /// </summary>
            private DataInterfaceDefinitionDataTable tableDataInterfaceDefinition;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal DataInterfaceDefinitionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataInterfaceDefinition = ((DataInterfaceDefinitionDataTable)(this.Table));
            }

            /// <summary>
            /// Casts the stored value. A row whose version is DBNull makes the getter throw
            /// InvalidCastException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.DateTime version {
                get {
                    return ((global::System.DateTime)(this[this.tableDataInterfaceDefinition.versionColumn]));
                }
                set {
                    this[this.tableDataInterfaceDefinition.versionColumn] = value;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class DataSourceDataTable : global::System.Data.TypedTableBase<DataSourceRow> {

            /// <summary>
            /// Columns in order are provider, description and uri, then the hidden keys
            /// DataSource_Id at index 3 and DataInterfaceDefinition_Id at index 4. AddDataSourceRow
            /// and AddQueryRow both depend on these positions.
            /// </summary>
            private global::System.Data.DataColumn columnprovider;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnuri;

            private global::System.Data.DataColumn columnDataSource_Id;

            private global::System.Data.DataColumn columnDataInterfaceDefinition_Id;

            /// <summary>
            /// The name DataSource matches both the InitVars lookup and the DataSourceTable
            /// constant.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public DataSourceDataTable() {
                this.TableName = "DataSource";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The key that child query rows copy into their own DataSource_Id column. AddQueryRow
            /// reads it by position, as index 3.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DataSource_IdColumn {
                get {
                    return this.columnDataSource_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DataInterfaceDefinition_IdColumn {
                get {
                    return this.columnDataInterfaceDefinition_Id;
                }
            }

            /// <summary>
            /// Copies the parent root row's DataInterfaceDefinition_Id, found at its index 1, into
            /// index 4 of the new row. A null parent leaves that link DBNull. The null at index 3
            /// lets auto-increment assign DataSource_Id, so for a root row with key 0 the new row
            /// links to 0 and gets the next free DataSource_Id.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public DataSourceRow AddDataSourceRow(string provider, string description, global::System.Uri uri, DataInterfaceDefinitionRow parentDataInterfaceDefinitionRowByDataInterfaceDefinition_DataSource) {
                DataSourceRow rowDataSourceRow = ((DataSourceRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        provider,
                        description,
                        uri,
                        null,
                        null};
                if ((parentDataInterfaceDefinitionRowByDataInterfaceDefinition_DataSource != null)) {
                    columnValuesArray[4] = parentDataInterfaceDefinitionRowByDataInterfaceDefinition_DataSource[1];
                }
                rowDataSourceRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowDataSourceRow);
                return rowDataSourceRow;
            }

            /// <summary>
            /// Same pattern as every Clone here: copy the schema, then run InitVars so that the
            /// five column fields point at the copy's columns.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                DataSourceDataTable cln = ((DataSourceDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new DataSourceDataTable();
            }

            /// <summary>
            /// All five names must match InitClass. provider, description and uri have no public
            /// column accessor, so a mismatch would surface only inside this class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnprovider = base.Columns["provider"];
                this.columndescription = base.Columns["description"];
                this.columnuri = base.Columns["uri"];
                this.columnDataSource_Id = base.Columns["DataSource_Id"];
                this.columnDataInterfaceDefinition_Id = base.Columns["DataInterfaceDefinition_Id"];
            }

            /// <summary>
            /// The uri column holds System.Uri values. The two hidden int keys come after the three
            /// element columns, and only DataSource_Id is unique and auto-increment.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnprovider = new global::System.Data.DataColumn("provider", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprovider);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnuri = new global::System.Data.DataColumn("uri", typeof(global::System.Uri), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnuri);
                this.columnDataSource_Id = new global::System.Data.DataColumn("DataSource_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnDataSource_Id);
                this.columnDataInterfaceDefinition_Id = new global::System.Data.DataColumn("DataInterfaceDefinition_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnDataInterfaceDefinition_Id);
                // DataSource_Id alone is unique. DataInterfaceDefinition_Id may repeat, so one
                // root row can own several data sources.
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnDataSource_Id}, false));
                this.columnDataSource_Id.AutoIncrement = true;
                this.columnDataSource_Id.AllowDBNull = false;
                this.columnDataSource_Id.Unique = true;
            }

            /// <summary>
            /// Makes every row in this table a DataSourceRow, so the cast in AddDataSourceRow and
            /// enumeration through TypedTableBase both succeed.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new DataSourceRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(DataSourceRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class DataSourceRow : global::System.Data.DataRow {

            /// <summary>
            /// This row class has no typed column properties, only the cached table. Callers read
            /// columns by name, as ExportDid does with description.
            /// </summary>
            private DataSourceDataTable tableDataSource;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal DataSourceRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDataSource = ((DataSourceDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class QueryDataTable : global::System.Data.TypedTableBase<QueryRow> {

            /// <summary>
            /// Twelve columns: ten element columns from name to timeout, then Query_Id at index 10
            /// and DataSource_Id at index 11. Parameters and Results rows copy index 10 from their
            /// parent query row.
            /// </summary>
            private global::System.Data.DataColumn columnname;

            private global::System.Data.DataColumn columncategory;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columntext;

            private global::System.Data.DataColumn columntype;

            private global::System.Data.DataColumn columninterval;

            private global::System.Data.DataColumn columndynamic;

            private global::System.Data.DataColumn columnvaluesQuery;

            private global::System.Data.DataColumn columnshow;

            private global::System.Data.DataColumn columntimeout;

            private global::System.Data.DataColumn columnQuery_Id;

            private global::System.Data.DataColumn columnDataSource_Id;

            /// <summary>
            /// TableName Query is the key InitVars uses to find this table.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public QueryDataTable() {
                this.TableName = "Query";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The column behind QueryRow.name. ExportDid writes through that property, and
            /// GetQueryRowByName reads through it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn nameColumn {
                get {
                    return this.columnname;
                }
            }

            /// <summary>
            /// The key that Parameters and Results rows copy by position, as index 10, in their Add
            /// helpers.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Query_IdColumn {
                get {
                    return this.columnQuery_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DataSource_IdColumn {
                get {
                    return this.columnDataSource_Id;
                }
            }

            /// <summary>
            /// Takes the ten element values in column order and a parent data source row. The
            /// parent's DataSource_Id at its index 3 is copied into index 11, and index 10 stays
            /// null so that Query_Id is auto-assigned. A data source row with key 0 gives the new
            /// query a DataSource_Id of 0.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public QueryRow AddQueryRow(string name, string category, string description, string text, string type, uint interval, bool dynamic, string valuesQuery, bool show, int timeout, DataSourceRow parentDataSourceRowByDataSource_Query) {
                QueryRow rowQueryRow = ((QueryRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        name,
                        category,
                        description,
                        text,
                        type,
                        interval,
                        dynamic,
                        valuesQuery,
                        show,
                        timeout,
                        null,
                        null};
                // A null parent leaves DataSource_Id DBNull, so the query is linked to no data
                // source.
                if ((parentDataSourceRowByDataSource_Query != null)) {
                    columnValuesArray[11] = parentDataSourceRowByDataSource_Query[3];
                }
                rowQueryRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowQueryRow);
                return rowQueryRow;
            }

            /// <summary>
            /// As in the other tables, InitVars after base.Clone binds the twelve column fields to
            /// the copy's columns. Without it, nameColumn and the rest would not be bound to the
            /// copy.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                QueryDataTable cln = ((QueryDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new QueryDataTable();
            }

            /// <summary>
            /// The names here must match InitClass one for one, and all twelve columns are
            /// re-bound.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnname = base.Columns["name"];
                this.columncategory = base.Columns["category"];
                this.columndescription = base.Columns["description"];
                this.columntext = base.Columns["text"];
                this.columntype = base.Columns["type"];
                this.columninterval = base.Columns["interval"];
                this.columndynamic = base.Columns["dynamic"];
                this.columnvaluesQuery = base.Columns["valuesQuery"];
                this.columnshow = base.Columns["show"];
                this.columntimeout = base.Columns["timeout"];
                this.columnQuery_Id = base.Columns["Query_Id"];
                this.columnDataSource_Id = base.Columns["DataSource_Id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columncategory = new global::System.Data.DataColumn("category", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncategory);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columntext = new global::System.Data.DataColumn("text", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntext);
                this.columntype = new global::System.Data.DataColumn("type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                // interval is an unsigned int, so AddQueryRow takes a uint. dynamic and show are
                // bool, and timeout further down is a signed int.
                this.columninterval = new global::System.Data.DataColumn("interval", typeof(uint), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columninterval);
                this.columndynamic = new global::System.Data.DataColumn("dynamic", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndynamic);
                this.columnvaluesQuery = new global::System.Data.DataColumn("valuesQuery", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvaluesQuery);
                this.columnshow = new global::System.Data.DataColumn("show", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow);
                this.columntimeout = new global::System.Data.DataColumn("timeout", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntimeout);
                this.columnQuery_Id = new global::System.Data.DataColumn("Query_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnQuery_Id);
                this.columnDataSource_Id = new global::System.Data.DataColumn("DataSource_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnDataSource_Id);
                // Query_Id alone is unique. DataSource_Id may repeat, so one data source can own
                // many queries.
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnQuery_Id}, false));
                this.columnQuery_Id.AutoIncrement = true;
                this.columnQuery_Id.AllowDBNull = false;
                this.columnQuery_Id.Unique = true;
            }

            /// <summary>
            /// Rows of Query are QueryRow instances, so casting foreach items in GetQueryRowByName
            /// and NewRow results in AddQueryRow works.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new QueryRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(QueryRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class QueryRow : global::System.Data.DataRow {

            private QueryDataTable tableQuery;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal QueryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableQuery = ((QueryDataTable)(this.Table));
            }

            /// <summary>
            /// A row whose name is DBNull makes this getter throw InvalidCastException, including
            /// during the scan in GetQueryRowByName.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string name {
                get {
                    return ((string)(this[this.tableQuery.nameColumn]));
                }
                set {
                    this[this.tableQuery.nameColumn] = value;
                }
            }

            /// <summary>
            /// Returns an empty array when the table has no Query_Parameters child relation, so
            /// callers can loop without a null check. Otherwise the child rows come back as
            /// ParametersRow[], because the child table's GetRowType sets the array type and makes
            /// the cast valid.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ParametersRow[] GetParametersRows() {
                if ((this.Table.ChildRelations["Query_Parameters"] == null)) {
                    return new ParametersRow[0];
                }
                else {
                    return ((ParametersRow[])(base.GetChildRows(this.Table.ChildRelations["Query_Parameters"])));
                }
            }

            /// <summary>
            /// Same as GetParametersRows but over Query_Results. An empty array means either that
            /// the relation is absent or that the query has no results.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ResultsRow[] GetResultsRows() {
                if ((this.Table.ChildRelations["Query_Results"] == null)) {
                    return new ResultsRow[0];
                }
                else {
                    return ((ResultsRow[])(base.GetChildRows(this.Table.ChildRelations["Query_Results"])));
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ParametersDataTable : global::System.Data.TypedTableBase<ParametersRow> {

            /// <summary>
            /// Parameters has only two hidden keys: its own Parameters_Id at index 0 and the
            /// parent's Query_Id at index 1.
            /// </summary>
            private global::System.Data.DataColumn columnParameters_Id;

            private global::System.Data.DataColumn columnQuery_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ParametersDataTable() {
                this.TableName = "Parameters";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The key that Parameter rows copy by position, as index 0, in AddParameterRow.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Parameters_IdColumn {
                get {
                    return this.columnParameters_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Query_IdColumn {
                get {
                    return this.columnQuery_Id;
                }
            }

            /// <summary>
            /// Copies the parent query's Query_Id, at its index 10, into index 1. Index 0 stays
            /// null so that Parameters_Id is auto-assigned. Passing a null parent leaves the row
            /// unlinked, with a DBNull Query_Id.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ParametersRow AddParametersRow(QueryRow parentQueryRowByQuery_Parameters) {
                ParametersRow rowParametersRow = ((ParametersRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        null};
                if ((parentQueryRowByQuery_Parameters != null)) {
                    columnValuesArray[1] = parentQueryRowByQuery_Parameters[10];
                }
                rowParametersRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowParametersRow);
                return rowParametersRow;
            }

            /// <summary>
            /// Clone and InitVars rebind the two hidden key columns on the copy.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ParametersDataTable cln = ((ParametersDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ParametersDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnParameters_Id = base.Columns["Parameters_Id"];
                this.columnQuery_Id = base.Columns["Query_Id"];
            }

            /// <summary>
            /// Both columns are hidden, so a Parameters row adds no data of its own to the XML.
            /// Only Parameters_Id is unique.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnParameters_Id = new global::System.Data.DataColumn("Parameters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnParameters_Id);
                this.columnQuery_Id = new global::System.Data.DataColumn("Query_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnQuery_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnParameters_Id}, false));
                this.columnParameters_Id.AutoIncrement = true;
                this.columnParameters_Id.AllowDBNull = false;
                this.columnParameters_Id.Unique = true;
            }

            /// <summary>
            /// Gives this table ParametersRow instances, which the cast in AddParametersRow and the
            /// ParametersRow[] cast in QueryRow both rely on.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ParametersRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ParametersRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ParametersRow : global::System.Data.DataRow {

            private ParametersDataTable tableParameters;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ParametersRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableParameters = ((ParametersDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ParameterDataTable : global::System.Data.TypedTableBase<ParameterRow> {

            /// <summary>
            /// Columns: name, optional, type and valuesQuery as elements, then Parameter_Id at
            /// index 4 and the parent key Parameters_Id at index 5.
            /// </summary>
            private global::System.Data.DataColumn columnname;

            private global::System.Data.DataColumn columnoptional;

            private global::System.Data.DataColumn columntype;

            private global::System.Data.DataColumn columnvaluesQuery;

            private global::System.Data.DataColumn columnParameter_Id;

            private global::System.Data.DataColumn columnParameters_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ParameterDataTable() {
                this.TableName = "Parameter";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Parameter_IdColumn {
                get {
                    return this.columnParameter_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Parameters_IdColumn {
                get {
                    return this.columnParameters_Id;
                }
            }

            /// <summary>
            /// Copies index 0 of the parent Parameters row, its Parameters_Id, into index 5. Index
            /// 4 stays null so that Parameter_Id is auto-assigned. optional is a bool column, while
            /// type and valuesQuery are free strings.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ParameterRow AddParameterRow(string name, bool optional, string type, string valuesQuery, ParametersRow parentParametersRowByParameters_Parameter) {
                ParameterRow rowParameterRow = ((ParameterRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        name,
                        optional,
                        type,
                        valuesQuery,
                        null,
                        null};
                // With no parent, Parameters_Id stays DBNull and the parameter belongs to no
                // Parameters row.
                if ((parentParametersRowByParameters_Parameter != null)) {
                    columnValuesArray[5] = parentParametersRowByParameters_Parameter[0];
                }
                rowParameterRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowParameterRow);
                return rowParameterRow;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ParameterDataTable cln = ((ParameterDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ParameterDataTable();
            }

            /// <summary>
            /// Six names re-bound, and they must match InitClass exactly.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnname = base.Columns["name"];
                this.columnoptional = base.Columns["optional"];
                this.columntype = base.Columns["type"];
                this.columnvaluesQuery = base.Columns["valuesQuery"];
                this.columnParameter_Id = base.Columns["Parameter_Id"];
                this.columnParameters_Id = base.Columns["Parameters_Id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columnoptional = new global::System.Data.DataColumn("optional", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnoptional);
                this.columntype = new global::System.Data.DataColumn("type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columnvaluesQuery = new global::System.Data.DataColumn("valuesQuery", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvaluesQuery);
                this.columnParameter_Id = new global::System.Data.DataColumn("Parameter_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnParameter_Id);
                this.columnParameters_Id = new global::System.Data.DataColumn("Parameters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnParameters_Id);
                // Parameter_Id is the only unique column, so many parameters may share one
                // Parameters_Id.
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnParameter_Id}, false));
                this.columnParameter_Id.AutoIncrement = true;
                this.columnParameter_Id.AllowDBNull = false;
                this.columnParameter_Id.Unique = true;
            }

            /// <summary>
            /// Makes NewRow return ParameterRow, which the cast at the top of AddParameterRow
            /// needs.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ParameterRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ParameterRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ParameterRow : global::System.Data.DataRow {

            private ParameterDataTable tableParameter;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ParameterRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableParameter = ((ParameterDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ValueTableDataTable : global::System.Data.TypedTableBase<ValueTableRow> {

            /// <summary>
            /// ValueTable has only the hidden Parameter_Id link column. It has no key of its own,
            /// no unique constraint and no Add helper in this class.
            /// </summary>
            private global::System.Data.DataColumn columnParameter_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ValueTableDataTable() {
                this.TableName = "ValueTable";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Parameter_IdColumn {
                get {
                    return this.columnParameter_Id;
                }
            }

            /// <summary>
            /// With a single column, InitVars after the clone re-binds only Parameter_Id.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ValueTableDataTable cln = ((ValueTableDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ValueTableDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnParameter_Id = base.Columns["Parameter_Id"];
            }

            /// <summary>
            /// A single hidden int column with no AutoIncrement and no constraint, so Parameter_Id
            /// values may repeat or be DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnParameter_Id = new global::System.Data.DataColumn("Parameter_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnParameter_Id);
            }

            /// <summary>
            /// Rows of ValueTable are ValueTableRow instances, the array type GetRowType reports
            /// below.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ValueTableRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ValueTableRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ValueTableRow : global::System.Data.DataRow {

            private ValueTableDataTable tableValueTable;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ValueTableRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableValueTable = ((ValueTableDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ValueQueryDataTable : global::System.Data.TypedTableBase<ValueQueryRow> {

            /// <summary>
            /// ValueQuery mirrors ValueTable: one hidden Parameter_Id column pointing at a
            /// Parameter row, and no key of its own.
            /// </summary>
            private global::System.Data.DataColumn columnParameter_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ValueQueryDataTable() {
                this.TableName = "ValueQuery";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Parameter_IdColumn {
                get {
                    return this.columnParameter_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ValueQueryDataTable cln = ((ValueQueryDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ValueQueryDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnParameter_Id = base.Columns["Parameter_Id"];
            }

            /// <summary>
            /// Like ValueTable, the link column accepts duplicates and DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnParameter_Id = new global::System.Data.DataColumn("Parameter_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnParameter_Id);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ValueQueryRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ValueQueryRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ValueQueryRow : global::System.Data.DataRow {

            private ValueQueryDataTable tableValueQuery;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ValueQueryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableValueQuery = ((ValueQueryDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ResultsDataTable : global::System.Data.TypedTableBase<ResultsRow> {

            /// <summary>
            /// Results holds Results_Id at index 0 and the parent Query_Id at index 1. Result rows
            /// copy index 0.
            /// </summary>
            private global::System.Data.DataColumn columnResults_Id;

            private global::System.Data.DataColumn columnQuery_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ResultsDataTable() {
                this.TableName = "Results";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The key that Result rows copy, by position as index 0, in AddResultRow.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Results_IdColumn {
                get {
                    return this.columnResults_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Query_IdColumn {
                get {
                    return this.columnQuery_Id;
                }
            }

            /// <summary>
            /// Copies the query row's Query_Id from its index 10 into index 1, as AddParametersRow
            /// does, and the new Results_Id comes from auto-increment. ExportDid does not call this
            /// and reuses the existing first Results row instead.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ResultsRow AddResultsRow(QueryRow parentQueryRowByQuery_Results) {
                ResultsRow rowResultsRow = ((ResultsRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        null,
                        null};
                if ((parentQueryRowByQuery_Results != null)) {
                    columnValuesArray[1] = parentQueryRowByQuery_Results[10];
                }
                rowResultsRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowResultsRow);
                return rowResultsRow;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ResultsDataTable cln = ((ResultsDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ResultsDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnResults_Id = base.Columns["Results_Id"];
                this.columnQuery_Id = base.Columns["Query_Id"];
            }

            /// <summary>
            /// Only Results_Id is unique and auto-increment, so one query may own several Results
            /// rows.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnResults_Id = new global::System.Data.DataColumn("Results_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnResults_Id);
                this.columnQuery_Id = new global::System.Data.DataColumn("Query_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnQuery_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnResults_Id}, false));
                this.columnResults_Id.AutoIncrement = true;
                this.columnResults_Id.AllowDBNull = false;
                this.columnResults_Id.Unique = true;
            }

            /// <summary>
            /// Produces ResultsRow instances, which the ResultsRow[] cast in
            /// QueryRow.GetResultsRows relies on.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ResultsRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ResultsRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ResultsRow : global::System.Data.DataRow {

            private ResultsDataTable tableResults;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ResultsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableResults = ((ResultsDataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ResultDataTable : global::System.Data.TypedTableBase<ResultRow> {

            /// <summary>
            /// Twelve columns in this order: name, description, type, offset, length, show,
            /// valuesQuery, justify, sampleText and format, then Result_Id at index 10 and the
            /// parent key Results_Id at index 11.
            /// </summary>
            private global::System.Data.DataColumn columnname;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columntype;

            private global::System.Data.DataColumn columnoffset;

            private global::System.Data.DataColumn columnlength;

            private global::System.Data.DataColumn columnshow;

            private global::System.Data.DataColumn columnvaluesQuery;

            private global::System.Data.DataColumn columnjustify;

            private global::System.Data.DataColumn columnsampleText;

            private global::System.Data.DataColumn columnformat;

            private global::System.Data.DataColumn columnResult_Id;

            private global::System.Data.DataColumn columnResults_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ResultDataTable() {
                this.TableName = "Result";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn nameColumn {
                get {
                    return this.columnname;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn offsetColumn {
                get {
                    return this.columnoffset;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn lengthColumn {
                get {
                    return this.columnlength;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn justifyColumn {
                get {
                    return this.columnjustify;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn sampleTextColumn {
                get {
                    return this.columnsampleText;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Result_IdColumn {
                get {
                    return this.columnResult_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Results_IdColumn {
                get {
                    return this.columnResults_Id;
                }
            }

            /// <summary>
            /// Takes ten values in column order plus the parent Results row, whose Results_Id at
            /// index 0 is copied into index 11. Index 10 stays null so that Result_Id is
            /// auto-assigned. ExportDid calls this once per ITF field with type string and show
            /// true, so each call gets the next auto-increment value.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ResultRow AddResultRow(string name, string description, string type, uint offset, uint length, bool show, string valuesQuery, string justify, string sampleText, string format, ResultsRow parentResultsRowByResults_Result) {
                ResultRow rowResultRow = ((ResultRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        name,
                        description,
                        type,
                        offset,
                        length,
                        show,
                        valuesQuery,
                        justify,
                        sampleText,
                        format,
                        null,
                        null};
                // Without a parent, the row keeps a DBNull Results_Id and belongs to no Results
                // row.
                if ((parentResultsRowByResults_Result != null)) {
                    columnValuesArray[11] = parentResultsRowByResults_Result[0];
                }
                rowResultRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowResultRow);
                return rowResultRow;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ResultDataTable cln = ((ResultDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ResultDataTable();
            }

            /// <summary>
            /// All twelve names must match InitClass. The offset, length, justify and sampleText
            /// fields back the typed properties of ResultRow.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnname = base.Columns["name"];
                this.columndescription = base.Columns["description"];
                this.columntype = base.Columns["type"];
                this.columnoffset = base.Columns["offset"];
                this.columnlength = base.Columns["length"];
                this.columnshow = base.Columns["show"];
                this.columnvaluesQuery = base.Columns["valuesQuery"];
                this.columnjustify = base.Columns["justify"];
                this.columnsampleText = base.Columns["sampleText"];
                this.columnformat = base.Columns["format"];
                this.columnResult_Id = base.Columns["Result_Id"];
                this.columnResults_Id = base.Columns["Results_Id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnname = new global::System.Data.DataColumn("name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnname);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columntype = new global::System.Data.DataColumn("type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                // offset and length are uint columns. That is why AddResultRow takes uint for both
                // and ExportDid casts the ITF field's offset and length.
                this.columnoffset = new global::System.Data.DataColumn("offset", typeof(uint), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnoffset);
                this.columnlength = new global::System.Data.DataColumn("length", typeof(uint), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlength);
                this.columnshow = new global::System.Data.DataColumn("show", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnshow);
                this.columnvaluesQuery = new global::System.Data.DataColumn("valuesQuery", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvaluesQuery);
                // justify and sampleText are nullable string columns, and their row properties
                // turn DBNull into an empty string.
                this.columnjustify = new global::System.Data.DataColumn("justify", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnjustify);
                this.columnsampleText = new global::System.Data.DataColumn("sampleText", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsampleText);
                this.columnformat = new global::System.Data.DataColumn("format", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnformat);
                this.columnResult_Id = new global::System.Data.DataColumn("Result_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnResult_Id);
                this.columnResults_Id = new global::System.Data.DataColumn("Results_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnResults_Id);
                // Result_Id is unique, and many Result rows may share one Results_Id.
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnResult_Id}, false));
                this.columnResult_Id.AutoIncrement = true;
                this.columnResult_Id.AllowDBNull = false;
                this.columnResult_Id.Unique = true;
            }

            /// <summary>
            /// Every Result row is a ResultRow, so the typed getters below are available on rows
            /// found by enumeration or by NewRow.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ResultRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ResultRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ResultRow : global::System.Data.DataRow {

            private ResultDataTable tableResult;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ResultRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableResult = ((ResultDataTable)(this.Table));
            }

            /// <summary>
            /// No null check here: a Result row without a name makes this getter throw
            /// InvalidCastException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string name {
                get {
                    return ((string)(this[this.tableResult.nameColumn]));
                }
                set {
                    this[this.tableResult.nameColumn] = value;
                }
            }

            /// <summary>
            /// Unboxes to uint. A DBNull offset throws InvalidCastException, as does a DBNull
            /// length in the next property.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public uint offset {
                get {
                    return ((uint)(this[this.tableResult.offsetColumn]));
                }
                set {
                    this[this.tableResult.offsetColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public uint length {
                get {
                    return ((uint)(this[this.tableResult.lengthColumn]));
                }
                set {
                    this[this.tableResult.lengthColumn] = value;
                }
            }

            /// <summary>
            /// Unlike name, a DBNull justify reads as an empty string, so the getter does not throw
            /// for a missing value. The setter stores the value it is given.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string justify {
                get {
                    if (this.IsjustifyNull()) {
                        return string.Empty;
                    }
                    else {
                        return ((string)(this[this.tableResult.justifyColumn]));
                    }
                }
                set {
                    this[this.tableResult.justifyColumn] = value;
                }
            }

            /// <summary>
            /// Tells DBNull apart from a stored empty string, which the justify getter cannot do.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public bool IsjustifyNull() {
                return this.IsNull(this.tableResult.justifyColumn);
            }

            /// <summary>
            /// Same pattern as justify: DBNull reads as an empty string, and IssampleTextNull tells
            /// the two apart.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public string sampleText {
                get {
                    if (this.IssampleTextNull()) {
                        return string.Empty;
                    }
                    else {
                        return ((string)(this[this.tableResult.sampleTextColumn]));
                    }
                }
                set {
                    this[this.tableResult.sampleTextColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public bool IssampleTextNull() {
                return this.IsNull(this.tableResult.sampleTextColumn);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ValueTable2DataTable : global::System.Data.TypedTableBase<ValueTable2Row> {

            /// <summary>
            /// ValueTable2 is ValueTable's counterpart for results: one hidden Result_Id column,
            /// with no key, constraint or Add helper.
            /// </summary>
            private global::System.Data.DataColumn columnResult_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ValueTable2DataTable() {
                this.TableName = "ValueTable2";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Result_IdColumn {
                get {
                    return this.columnResult_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ValueTable2DataTable cln = ((ValueTable2DataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ValueTable2DataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnResult_Id = base.Columns["Result_Id"];
            }

            /// <summary>
            /// The link is hidden from the XML and may repeat or be DBNull.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnResult_Id = new global::System.Data.DataColumn("Result_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnResult_Id);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ValueTable2Row(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ValueTable2Row);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ValueTable2Row : global::System.Data.DataRow {

            private ValueTable2DataTable tableValueTable2;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ValueTable2Row(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableValueTable2 = ((ValueTable2DataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ValueQuery2DataTable : global::System.Data.TypedTableBase<ValueQuery2Row> {

            /// <summary>
            /// ValueQuery2 mirrors ValueQuery for Result rows and links through a single hidden
            /// Result_Id column.
            /// </summary>
            private global::System.Data.DataColumn columnResult_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ValueQuery2DataTable() {
                this.TableName = "ValueQuery2";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn Result_IdColumn {
                get {
                    return this.columnResult_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ValueQuery2DataTable cln = ((ValueQuery2DataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ValueQuery2DataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnResult_Id = base.Columns["Result_Id"];
            }

            /// <summary>
            /// Same single hidden link column as ValueTable2, with no uniqueness and no
            /// auto-increment.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnResult_Id = new global::System.Data.DataColumn("Result_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnResult_Id);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ValueQuery2Row(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ValueQuery2Row);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ValueQuery2Row : global::System.Data.DataRow {

            private ValueQuery2DataTable tableValueQuery2;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ValueQuery2Row(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableValueQuery2 = ((ValueQuery2DataTable)(this.Table));
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class ValuesTableDataTable : global::System.Data.TypedTableBase<ValuesTableRow> {

            /// <summary>
            /// ValuesTable hangs off the root row. Its only column is the hidden
            /// DataInterfaceDefinition_Id, which may repeat or be DBNull.
            /// </summary>
            private global::System.Data.DataColumn columnDataInterfaceDefinition_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ValuesTableDataTable() {
                this.TableName = "ValuesTable";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DataInterfaceDefinition_IdColumn {
                get {
                    return this.columnDataInterfaceDefinition_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public override global::System.Data.DataTable Clone() {
                ValuesTableDataTable cln = ((ValuesTableDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataTable CreateInstance() {
                return new ValuesTableDataTable();
            }

            /// <summary>
            /// Re-binds the single column, which ValuesTableDataTable.Clone needs as every table's
            /// Clone does.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal void InitVars() {
                this.columnDataInterfaceDefinition_Id = base.Columns["DataInterfaceDefinition_Id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            private void InitClass() {
                this.columnDataInterfaceDefinition_Id = new global::System.Data.DataColumn("DataInterfaceDefinition_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnDataInterfaceDefinition_Id);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ValuesTableRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected override global::System.Type GetRowType() {
                return typeof(ValuesTableRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ValuesTableRow : global::System.Data.DataRow {

            private ValuesTableDataTable tableValuesTable;

            /// <summary>
            /// Caches the typed table like every row class here, though ValuesTableRow has no typed
            /// properties to use it.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ValuesTableRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableValuesTable = ((ValuesTableDataTable)(this.Table));
            }
        }
    }
}
