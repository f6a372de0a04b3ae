namespace Privifen.Sports.Did {
    using System;


    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DataInterfaceDefinition : global::System.Data.DataSet {

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void InitClass() {
            this.DataSetName = "NewDataSet";
            this.Prefix = "";
            this.Locale = new System.Globalization.CultureInfo("");
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableDataInterfaceDefinition = new DataInterfaceDefinitionDataTable();
            base.Tables.Add(this.tableDataInterfaceDefinition);
            this.tableDataSource = new DataSourceDataTable();
            base.Tables.Add(this.tableDataSource);
            this.tableQuery = new QueryDataTable();
            base.Tables.Add(this.tableQuery);
            this.tableParameters = new ParametersDataTable();
            base.Tables.Add(this.tableParameters);
            this.tableParameter = new ParameterDataTable();
            base.Tables.Add(this.tableParameter);
            this.tableValueTable = new ValueTableDataTable();
            base.Tables.Add(this.tableValueTable);
            this.tableValueQuery = new ValueQueryDataTable();
            base.Tables.Add(this.tableValueQuery);
            this.tableResults = new ResultsDataTable();
            base.Tables.Add(this.tableResults);
            this.tableResult = new ResultDataTable();
            base.Tables.Add(this.tableResult);
            this.tableValueTable2 = new ValueTable2DataTable();
            base.Tables.Add(this.tableValueTable2);
            this.tableValueQuery2 = new ValueQuery2DataTable();
            base.Tables.Add(this.tableValueQuery2);
            this.tableValuesTable = new ValuesTableDataTable();
            base.Tables.Add(this.tableValuesTable);
            global::System.Data.ForeignKeyConstraint fkc;
            fkc = new global::System.Data.ForeignKeyConstraint("DataInterfaceDefinition_DataSource", new global::System.Data.DataColumn[] {
                            this.tableDataInterfaceDefinition.DataInterfaceDefinition_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableDataSource.DataInterfaceDefinition_IdColumn});
            this.tableDataSource.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("DataSource_Query", new global::System.Data.DataColumn[] {
                            this.tableDataSource.DataSource_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableQuery.DataSource_IdColumn});
            this.tableQuery.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Query_Parameters", new global::System.Data.DataColumn[] {
                            this.tableQuery.Query_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableParameters.Query_IdColumn});
            this.tableParameters.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Parameters_Parameter", new global::System.Data.DataColumn[] {
                            this.tableParameters.Parameters_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableParameter.Parameters_IdColumn});
            this.tableParameter.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Parameter_ValueTable", new global::System.Data.DataColumn[] {
                            this.tableParameter.Parameter_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableValueTable.Parameter_IdColumn});
            this.tableValueTable.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Parameter_ValueQuery", new global::System.Data.DataColumn[] {
                            this.tableParameter.Parameter_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableValueQuery.Parameter_IdColumn});
            this.tableValueQuery.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Query_Results", new global::System.Data.DataColumn[] {
                            this.tableQuery.Query_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableResults.Query_IdColumn});
            this.tableResults.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Results_Result", new global::System.Data.DataColumn[] {
                            this.tableResults.Results_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableResult.Results_IdColumn});
            this.tableResult.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Result_ValueTable2", new global::System.Data.DataColumn[] {
                            this.tableResult.Result_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableValueTable2.Result_IdColumn});
            this.tableValueTable2.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Result_ValueQuery2", new global::System.Data.DataColumn[] {
                            this.tableResult.Result_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableValueQuery2.Result_IdColumn});
            this.tableValueQuery2.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("DataInterfaceDefinition_ValuesTable", new global::System.Data.DataColumn[] {
                            this.tableDataInterfaceDefinition.DataInterfaceDefinition_IdColumn}, new global::System.Data.DataColumn[] {
                            this.tableValuesTable.DataInterfaceDefinition_IdColumn});
            this.tableValuesTable.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            this.relationDataInterfaceDefinition_DataSource = new global::System.Data.DataRelation("DataInterfaceDefinition_DataSource", new global::System.Data.DataColumn[] {
                        this.tableDataInterfaceDefinition.DataInterfaceDefinition_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableDataSource.DataInterfaceDefinition_IdColumn}, false);
            this.relationDataInterfaceDefinition_DataSource.Nested = true;
            this.Relations.Add(this.relationDataInterfaceDefinition_DataSource);
            this.relationDataSource_Query = new global::System.Data.DataRelation("DataSource_Query", new global::System.Data.DataColumn[] {
                        this.tableDataSource.DataSource_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableQuery.DataSource_IdColumn}, false);
            this.relationDataSource_Query.Nested = true;
            this.Relations.Add(this.relationDataSource_Query);
            this.relationQuery_Parameters = new global::System.Data.DataRelation("Query_Parameters", new global::System.Data.DataColumn[] {
                        this.tableQuery.Query_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameters.Query_IdColumn}, false);
            this.relationQuery_Parameters.Nested = true;
            this.Relations.Add(this.relationQuery_Parameters);
            this.relationParameters_Parameter = new global::System.Data.DataRelation("Parameters_Parameter", new global::System.Data.DataColumn[] {
                        this.tableParameters.Parameters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableParameter.Parameters_IdColumn}, false);
            this.relationParameters_Parameter.Nested = true;
            this.Relations.Add(this.relationParameters_Parameter);
            this.relationParameter_ValueTable = new global::System.Data.DataRelation("Parameter_ValueTable", new global::System.Data.DataColumn[] {
                        this.tableParameter.Parameter_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValueTable.Parameter_IdColumn}, false);
            this.relationParameter_ValueTable.Nested = true;
            this.Relations.Add(this.relationParameter_ValueTable);
            this.relationParameter_ValueQuery = new global::System.Data.DataRelation("Parameter_ValueQuery", new global::System.Data.DataColumn[] {
                        this.tableParameter.Parameter_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValueQuery.Parameter_IdColumn}, false);
            this.relationParameter_ValueQuery.Nested = true;
            this.Relations.Add(this.relationParameter_ValueQuery);
            this.relationQuery_Results = new global::System.Data.DataRelation("Query_Results", new global::System.Data.DataColumn[] {
                        this.tableQuery.Query_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableResults.Query_IdColumn}, false);
            this.relationQuery_Results.Nested = true;
            this.Relations.Add(this.relationQuery_Results);
            this.relationResults_Result = new global::System.Data.DataRelation("Results_Result", new global::System.Data.DataColumn[] {
                        this.tableResults.Results_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableResult.Results_IdColumn}, false);
            this.relationResults_Result.Nested = true;
            this.Relations.Add(this.relationResults_Result);
            this.relationResult_ValueTable2 = new global::System.Data.DataRelation("Result_ValueTable2", new global::System.Data.DataColumn[] {
                        this.tableResult.Result_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValueTable2.Result_IdColumn}, false);
            this.relationResult_ValueTable2.Nested = true;
            this.Relations.Add(this.relationResult_ValueTable2);
            this.relationResult_ValueQuery2 = new global::System.Data.DataRelation("Result_ValueQuery2", new global::System.Data.DataColumn[] {
                        this.tableResult.Result_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValueQuery2.Result_IdColumn}, false);
            this.relationResult_ValueQuery2.Nested = true;
            this.Relations.Add(this.relationResult_ValueQuery2);
            this.relationDataInterfaceDefinition_ValuesTable = new global::System.Data.DataRelation("DataInterfaceDefinition_ValuesTable", new global::System.Data.DataColumn[] {
                        this.tableDataInterfaceDefinition.DataInterfaceDefinition_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableValuesTable.DataInterfaceDefinition_IdColumn}, false);
            this.relationDataInterfaceDefinition_ValuesTable.Nested = true;
            this.Relations.Add(this.relationDataInterfaceDefinition_ValuesTable);

        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeDataInterfaceDefinition() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeDataSource() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeQuery() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeParameters() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeParameter() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeValueTable() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeValueQuery() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeResults() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeResult() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeValueTable2() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeValueQuery2() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeValuesTable() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            DataInterfaceDefinition ds = new DataInterfaceDefinition();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (xs.Contains(dsSchema.TargetNamespace)) {
                global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dsSchema.Write(s1);
                    for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        s2.SetLength(0);
                        schema.Write(s2);
                        if ((s1.Length == s2.Length)) {
                            s1.Position = 0;
                            s2.Position = 0;
                            for (; ((s1.Position != s1.Length) 
                                        && (s1.ReadByte() == s2.ReadByte())); ) {
                                ;
                            }
                            if ((s1.Position == s1.Length)) {
                                return type;
                            }
                        }
                    }
                }
                finally {
                    if ((s1 != null)) {
                        s1.Close();
                    }
                    if ((s2 != null)) {
                        s2.Close();
                    }
                }
            }
            xs.Add(dsSchema);
            return type;
        }

        /// <summary>
        /// Returns a folder that this application can use to write and read did files
        /// </summary>
        public static string DidFolder {
            get {
                System.IO.Directory.CreateDirectory(didFolder);
                return didFolder;
            }
        }

        /// <summary>
        /// Loads the did from a file specified by path
        /// </summary>
        /// <param name="path">The path of the .did file to be loaded</param>
        public void Load(string path) {
            try {
                if (IsDidVersionOne(path)) {
                    LoadDid1(path);
                }
                else {
                    ReadXml(path, System.Data.XmlReadMode.InferSchema);
                }
            }
            catch {
                throw new System.IO.InvalidDataException("Invalid format for the did file.");
            }
        }

        /// <summary>
        /// Checks to see of the did at the path is version one
        /// </summary>
        /// <param name="path">Path of the did file</param>
        public static bool IsDidVersionOne(string path) {
            try {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(path);

                System.Xml.XmlNode root = doc.DocumentElement;

                doc = null;

                if (root.Attributes.GetNamedItem("version") == null) {
                    return true;
                }
                else {
                    return false;
                }
            }
            catch {
                return false;
            }
        }

        private void LoadDid1(string path) {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            System.Xml.XmlNode root = doc.DocumentElement;

            DataInterfaceDefinition.DataInterfaceDefinitionRow didRow = DataInterfaceDefinitionDataTableProp.AddDataInterfaceDefinitionRow(System.DateTime.Now);

            DataInterfaceDefinition.DataSourceRow dataSourceRow = null;
            dataSourceRow = LoadDataSourceFromDid1(doc, didRow);

            LoadQueriesFromDid1(doc, dataSourceRow);
            LoadQueryResultsFromDid1(doc);
            LoadQueryParamsFromDid1(doc);
        }

        private void LoadQueryParamsFromDid1(System.Xml.XmlDocument doc) {
            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            string uriAlias = "temp";
            nsmgr.AddNamespace(uriAlias, "http://tempuri.org/DidTables.xsd");
            uriAlias += ":";

            System.Xml.XmlNodeList nodeList;
            nodeList = doc.SelectNodes("/" + uriAlias + doc.DocumentElement.Name + "/" + uriAlias + QueryParamsTable, nsmgr);

            foreach (System.Xml.XmlNode parameterNode in nodeList) {
                bool optional = false;
                string type = string.Empty;
                string parameterName = string.Empty;
                string queryName = string.Empty;
                foreach (System.Xml.XmlNode node in parameterNode) {
                    switch (node.Name) {
                        case QueryNameSection:
                            queryName = node.InnerText;
                            break;
                        case ParameterNameSection:
                            parameterName = node.InnerText;
                            break;
                        case TypeSection:
                            type = node.InnerText;
                            break;
                        case OptionalSection:
                            optional = bool.Parse(node.InnerText);
                            break;
                        case DataInterfaceDefinition.ValuesQuerySection:
                            string valuesQueryName = node.InnerText;
                            break;
                        default:
                            break;
                    }
                }
                DataInterfaceDefinition.QueryRow queryRow = GetQueryRowByName(queryName);
                if (queryRow != null) {
                    DataInterfaceDefinition.ParametersRow[] parameteresRows = queryRow.GetParametersRows();
                    if (parameteresRows.Length >= 1) {
                        Parameter.AddParameterRow(parameterName, optional, type, string.Empty, parameteresRows[0]);
                    }
                }
            }
        }

        private void LoadQueryResultsFromDid1(System.Xml.XmlDocument doc) {
            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            string uriAlias = "temp";
            nsmgr.AddNamespace(uriAlias, "http://tempuri.org/DidTables.xsd");
            uriAlias += ":";

            System.Xml.XmlNodeList nodeList;
            nodeList = doc.SelectNodes("/" + uriAlias + doc.DocumentElement.Name + "/" + uriAlias + QueryResultsTable, nsmgr);

            foreach (System.Xml.XmlNode resultNode in nodeList) {
                bool show = false;
                uint offset = 0;
                uint length = 0;
                string type = string.Empty;
                string friendlyName = string.Empty;
                string columnName = string.Empty;
                string queryName = string.Empty;
                foreach (System.Xml.XmlNode node in resultNode) {
                    switch (node.Name) {
                        case QueryNameSection:
                            queryName = node.InnerText;
                            break;
                        case ColumnNameSection:
                            columnName = node.InnerText;
                            break;
                        case FriendlyNameSection:
                            friendlyName = node.InnerText;
                            break;
                        case TypeSection:
                            type = node.InnerText;
                            break;
                        case OffsetSection:
                            offset = uint.Parse(System.Math.Abs(int.Parse(node.InnerText)).ToString());
                            break;
                        case LengthSection:
                            length = uint.Parse(System.Math.Abs(int.Parse(node.InnerText)).ToString());
                            break;
                        case ShowSection:
                            show = bool.Parse(node.InnerText);
                            break;
                        case DataInterfaceDefinition.ValuesQuerySection:
                            string valuesQueryName = node.InnerText;
                            break;
                        default:
                            break;
                    }
                }
                DataInterfaceDefinition.QueryRow queryRow = GetQueryRowByName(queryName);
                if (queryRow != null) {
                    DataInterfaceDefinition.ResultsRow[] resultsRows = queryRow.GetResultsRows();
                    if (resultsRows.Length >= 1) {
                        Result.AddResultRow(columnName, friendlyName, type, offset, length, show, string.Empty, string.Empty, string.Empty, string.Empty, resultsRows[0]);
                    }
                }
            }
        }

        private void LoadQueriesFromDid1(System.Xml.XmlDocument doc, DataInterfaceDefinition.DataSourceRow dataSourceRow) {
            if (dataSourceRow == null) {
                return;
            }
            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            string uriAlias = "temp";
            nsmgr.AddNamespace(uriAlias, "http://tempuri.org/DidTables.xsd");
            uriAlias += ":";

            System.Xml.XmlNodeList nodeList;
            nodeList = doc.SelectNodes("/" + uriAlias + doc.DocumentElement.Name + "/" + uriAlias + QueriesSection, nsmgr);

            foreach (System.Xml.XmlNode queryNode in nodeList) {
                bool dynamic = false;
                bool show = false;
                uint interval = 0;
                string valuesQuery = string.Empty;
                string queryType = string.Empty;
                string queryText = string.Empty;
                string description = string.Empty;
                string category = string.Empty;
                string queryName = string.Empty;
                foreach (System.Xml.XmlNode node in queryNode) {
                    switch (node.Name) {
                        case QueryNameSection:
                            queryName = node.InnerText;
                            break;
                        case CategorySection:
                            category = node.InnerText;
                            break;
                        case DescriptionSection:
                            description = node.InnerText;
                            break;
                        case QueryTextSection:
                            queryText = node.InnerText;
                            break;
                        case QueryTypeSection:
                            queryType = node.InnerText;
                            break;
                        case QueryIntervalSection:
                            interval = uint.Parse(System.Math.Abs(int.Parse(node.InnerText)).ToString());
                            break;
                        case DynamicSection:
                            dynamic = bool.Parse(node.InnerText);
                            break;
                        case ValuesQuerySection:
                            valuesQuery = node.InnerText;
                            break;
                        case ShowSection:
                            show = bool.Parse(node.InnerText);
                            break;
                        default:
                            break;
                    }
                }

                DataInterfaceDefinition.QueryRow queryRow = Query.AddQueryRow(queryName, category, description, queryText, queryType, interval, dynamic, valuesQuery, show, 0, dataSourceRow);
                Results.AddResultsRow(queryRow);
                Parameters.AddParametersRow(queryRow);
            }
        }

        private DataInterfaceDefinition.DataSourceRow LoadDataSourceFromDid1(System.Xml.XmlDocument doc, DataInterfaceDefinition.DataInterfaceDefinitionRow didRow) {
            if (didRow == null) {
                return null;
            }

            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            string uriAlias = "temp";
            nsmgr.AddNamespace(uriAlias, "http://tempuri.org/DidTables.xsd");
            uriAlias += ":";

            System.Xml.XmlNodeList nodeList;
            nodeList = doc.SelectNodes("/" + uriAlias + doc.DocumentElement.Name + "/" + uriAlias + DataSourceTable, nsmgr);

            string providerName = string.Empty;
            string description = string.Empty;
            foreach (System.Xml.XmlNode dsNode in nodeList) {
                if (providerName == string.Empty) {
                    providerName = dsNode.ChildNodes[1].InnerText;
                }
                else {
                    description = dsNode.ChildNodes[1].InnerText;
                }
            }
            if (providerName != string.Empty && description != string.Empty) {
                return DataSource.AddDataSourceRow(providerName, description,
                    new System.Uri("udp://localhost:00001"), didRow);
            }
            return null;
        }

        /// <summary>
        /// Returns a did filled with some default values
        /// </summary>
        public static DataInterfaceDefinition LoadNewDid() {
            DataInterfaceDefinition did = new DataInterfaceDefinition();

            DataInterfaceDefinition.DataInterfaceDefinitionRow didRow = did.DataInterfaceDefinitionDataTableProp.AddDataInterfaceDefinitionRow(System.DateTime.Now);

            DataInterfaceDefinition.DataSourceRow dataSourceRow = did.DataSource.AddDataSourceRow("Provider1", "Description1",
                new System.Uri("udp://localhost:00001"), didRow);

            DataInterfaceDefinition.QueryRow queryRow = did.Query.AddQueryRow("Query1", string.Empty, string.Empty, string.Empty,
                string.Format("{0}", (int)System.Data.CommandType.Text), 0, true, string.Empty, true, 0, dataSourceRow);

            DataInterfaceDefinition.ResultsRow resultsRow = did.Results.AddResultsRow(queryRow);
            DataInterfaceDefinition.ResultRow resultRow = did.Result.AddResultRow("Result1", string.Empty, "string",
                0, 0, true, string.Empty, string.Empty, string.Empty, string.Empty, resultsRow);

            DataInterfaceDefinition.ParametersRow parametersRow = did.Parameters.AddParametersRow(queryRow);
            DataInterfaceDefinition.ParameterRow parameterRow = did.Parameter.AddParameterRow("Parameter1", true,
                "string", string.Empty, parametersRow);
            return did;
        }

        /// <summary>
        /// Saves the did into a file determined by path
        /// </summary>
        /// <param name="path">The path of the did file to save to</param>
        public void Save(string path) {
            try {
                if (this.DataInterfaceDefinitionDataTableProp.Rows.Count > 0) {
                    DataInterfaceDefinitionRow row = (DataInterfaceDefinitionRow)this.DataInterfaceDefinitionDataTableProp.Rows[0];
                    row.version = System.DateTime.Now;
                }

                if (doc == null) {
                    doc = new System.Xml.XmlDataDocument(this);
                }

                System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                System.IO.MemoryStream memStream = new System.IO.MemoryStream(encoding.GetBytes(DataInterfaceDefinition.removeRootXsl));
                System.IO.TextReader txtreader = new System.IO.StreamReader(memStream);
                System.Xml.XmlReader xreader = new System.Xml.XmlTextReader(txtreader);
                transform.Load(xreader);
                System.Xml.XmlTextWriter writer2 = new System.Xml.XmlTextWriter(path, System.Text.Encoding.Default);
                writer2.Formatting = System.Xml.Formatting.Indented;
                transform.Transform(doc, null, writer2);
                writer2.Close();
            }
            catch {
                throw new InvalidOperationException("Unable to Save. Make sure the file is not read-only");
            }

        }

        /// <summary>
        /// Gets the absolute path of the file with the given <paramref name="didName"/>.
        /// </summary>
        /// <param name="didName">The name to look for in the did folder (omit the .did)</param>
        public static string GetDidPath(string didName) {
            return System.IO.Path.Combine(DidFolder, didName) + ".did";
        }
    }   
}
