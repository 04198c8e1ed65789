/*
 * Wraps a SQLite database file. OpenDB copies the bundled database out of the Android package into
 * persistent storage on first use and opens a connection, and the other methods build SQL text
 * from table and column names and run it on that connection. Values are bound as named parameters,
 * while names and operators are spliced into the text. Each query replaces the shared command and
 * reader fields, and CloseDB releases the last of them with the connection, so OpenDB must come
 * before any query and CloseDB after the last one.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;
using Mono.Data.Sqlite;
using System.Data;

// DONT OPEN OF CLOSE CONNECCTION IN UI BECOSE DONT CLOSE IN THE END
public class DBConnection : MonoBehaviour {

    public string database;
    private string conn;
    private string filepath;
    private IDbConnection dbconn;
    private IDbCommand dbcmd;
    private IDataReader reader;

    public void OpenDB() {
        if (database != null) {
            filepath = Application.persistentDataPath + "/" + database;
            // On first run the file is absent, so it is read from the package's assets through a
            // jar:file URL and written out; the empty loop blocks until that read finishes.
            if (!File.Exists(filepath)) {
                Debug.LogWarning("File \"" + filepath + "\" does not exist. Attempting to create from \"" + Application.dataPath + "!/assets/" + database);
                WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + database);
                while (!loadDB.isDone) { }
                File.WriteAllBytes(filepath, loadDB.bytes);
            }

            conn = "URI=file:" + filepath;
            dbconn = new SqliteConnection(conn);
            try {
                // An open failure is only logged, leaving dbconn assigned but unopened.
                dbconn.Open();
            } catch (Exception e) {
                Debug.Log(e);
            }
        } else {
            Debug.LogError("Database null");
        }
    }

	/// <summary>
	/// Closes the last reader and command, then the connection.
	/// </summary>
	public void CloseDB() {
		if(reader != null) {
			reader.Close();
			reader = null;
		}
		if(dbcmd != null) {
            dbcmd.Dispose();
            dbcmd = null;
        }
        if(dbconn != null) {
            dbconn.Close();
            dbconn = null;
        }
    }

    private void AddParameter(string name, string value) {
        IDbDataParameter parameter = dbcmd.CreateParameter();
        parameter.ParameterName = name;
        // Null values are stored as an empty string rather than SQL NULL.
        parameter.Value = value ?? string.Empty;
        dbcmd.Parameters.Add(parameter);
    }

    public bool CreateTable(string name, string[] col, string[] colType) {
        // col and colType are parallel and need at least one entry: name T, col {ID, Name} and
        // colType {INTEGER, TEXT} give CREATE TABLE T(ID INTEGER, Name TEXT).
        string Query = "CREATE TABLE " + name + "(" + col[0] + " " + colType[0];
        for (int i = 1; i < col.Length; i++) {
            Query += ", " + col[i] + " " + colType[i];
        }
        Query += ")";

        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            reader = dbcmd.ExecuteReader();
        } catch (Exception e) {
            Debug.Log(e);
            return false;
        }

        return true;
    }

    public bool DeleteTable(string tableName) {
        // Removes every row but keeps the table.
        string Query = "DELETE FROM " + tableName;
        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            reader = dbcmd.ExecuteReader();
        } catch (Exception e) {
            Debug.Log(e);
            return false;
        }
        return true;
    }

    public bool DeleteSingle(string tableName, string col, string value) {
        string Query = "DELETE FROM " + tableName + " WHERE " + col + "=@value";
        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            AddParameter("@value", value);
            reader = dbcmd.ExecuteReader();
        } catch (Exception e) {
            Debug.Log(e);
            return false;
        }

        return true;
    }

    public ArrayList SingleSelect(string tableName, string itemToSelect) {
        // Each row becomes an ArrayList of its column values in select order, gathered into the
        // outer list; errors are not caught here.
        string Query = "SELECT " + itemToSelect + " FROM " + tableName;
        dbcmd = dbconn.CreateCommand();
        dbcmd.CommandText = Query;
        reader = dbcmd.ExecuteReader();

        ArrayList rows = new ArrayList();

        while (reader.Read()) {
            ArrayList cols = new ArrayList();
            for (int i = 0; i < reader.FieldCount; i++) {
                cols.Add(reader.GetValue(i));
            }
            rows.Add(cols);
        }

        return rows;
    }

    public ArrayList SingleSelectWhere(string tableName, string itemToSelect, string col, string par, string value) {
        // par is the comparison operator placed between column and parameter, such as "=" or ">".
        string Query = "SELECT " + itemToSelect + " FROM " + tableName + " WHERE " + col + par + "@value";
        dbcmd = dbconn.CreateCommand();
        dbcmd.CommandText = Query;
        AddParameter("@value", value);
        reader = dbcmd.ExecuteReader();

        ArrayList rows = new ArrayList();

        while (reader.Read()) {
            ArrayList cols = new ArrayList();
            for (int i = 0; i < reader.FieldCount; i++) {
                cols.Add(reader.GetValue(i));
            }
            rows.Add(cols);
        }

        return rows;
    }

    public int SelectLastID(string tableName) {
        int id = 0;
        string selectAtt = "MAX(ID)";
        // MAX(ID) yields one row; on an empty table its value is NULL, which fails to parse, so
        // the catch leaves 0.
        ArrayList rows = SingleSelect(tableName, selectAtt);
        if (rows.Count > 0) {
            foreach (ArrayList row in rows) {
                foreach (object item in row) {
                    string textToInt = item.ToString();
                    try {
                        id = int.Parse(textToInt);
                    } catch (FormatException e) {
						id = 0;
                        Debug.LogError(e.Message);
                    }
                }
            }
        } else {
            id = 0;
        }

        return id;
    }

    public int SelectFirstID(string tableName) {
        int id = 0;
        string selectAtt = "MIN(ID)";
        // Same steps as SelectLastID but with MIN(ID).
        ArrayList rows = SingleSelect(tableName, selectAtt);
        if (rows.Count > 0) {
            foreach (ArrayList row in rows) {
                foreach (object item in row) {
                    string textToInt = item.ToString();
                    try {
                        id = int.Parse(textToInt);
                    } catch (FormatException e) {
						id = 0;
                        Debug.LogError(e.Message);
                    }
                }
            }
        } else {
            id = 0;
        }

        return id;
    }

    public bool TableEmpty(string tableName) {
        string Query = "SELECT COUNT(*) FROM " + tableName;
        dbcmd = dbconn.CreateCommand();
        dbcmd.CommandText = Query;
        reader = dbcmd.ExecuteReader();

        ArrayList rows = new ArrayList();

        while (reader.Read()) {
            ArrayList cols = new ArrayList();
            for (int i = 0; i < reader.FieldCount; i++) {
                cols.Add(reader.GetValue(i));
            }
            rows.Add(cols);
        }

        if (rows.Count > 0) {
            foreach (ArrayList row in rows) {
                foreach (object item in row) {
                    // COUNT(*) gives a single row with one value, so this returns on the first
                    // item; the trailing returns cover an empty result.
                    if (int.Parse(item.ToString()) > 0) {
                        return false;
                    } else {
                        return true;
                    }
                }
            }
            return true;
        } else {
            return true;
        }
    }

    public int TableNumRows(string tableName) {
        string Query = "SELECT COUNT(*) FROM " + tableName;
        dbcmd = dbconn.CreateCommand();
        dbcmd.CommandText = Query;
        reader = dbcmd.ExecuteReader();

        ArrayList rows = new ArrayList();

        while (reader.Read()) {
            ArrayList cols = new ArrayList();
            for (int i = 0; i < reader.FieldCount; i++) {
                cols.Add(reader.GetValue(i));
            }
            rows.Add(cols);
        }

        if (rows.Count > 0) {
            foreach (ArrayList row in rows) {
                foreach (object item in row) {
                    // Returns the single COUNT(*) value.
                    return int.Parse(item.ToString());
                }
            }
            return 0;
        } else {
            return 0;
        }
    }

    // for table with single value and where is in two tables, example achievements
    public int InsertIntoSingle(string tableName, string colName, string value) {
        // Returns 1 on success and 0 after logging an error.
        string Query = "INSERT INTO " + tableName + "(" + colName + ") VALUES (@value)";
        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            AddParameter("@value", value);
            reader = dbcmd.ExecuteReader();
        } catch(System.Exception e) {
            Debug.LogError(e);
            return 0;
        }
        return 1;
    }

    public int InsertInto(string tableName, string[] col, string[] values) {
        // Example: col {a, b} gives INSERT INTO T(a, b) VALUES (@v0, @v1); values needs at least
        // as many entries as col.
        string Query = "INSERT INTO " + tableName + "(" + col[0];
        for (int i = 1; i < col.Length; i++) {
            Query += ", " + col[i];
        }
        Query += ") VALUES (@v0";
        for (int i = 1; i < col.Length; i++) {
            Query += ", @v" + i;
        }
        Query += ")";

        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            AddParameter("@v0", values[0]);
            for (int i = 1; i < col.Length; i++) {
                AddParameter("@v" + i, values[i]);
            }
            reader = dbcmd.ExecuteReader();

        } catch (Exception e) {
            Debug.Log(e);
            return 0;
        }
        return 1;
    }

    public int UpdateWhere(string tableName, string[] col, string[] values, string att, string value) {
        // Example: col {a, b} with att id gives UPDATE T SET a =@v0, b=@v1 WHERE id=@where, with
        // the where value bound last.
        string Query = "UPDATE " + tableName + " SET " + col[0] + " =@v0";
        for (int i = 1; i < col.Length; i++) {
            Query += ", " + col[i] + "=@v" + i;
        }
        Query += " WHERE " + att + "=@where";

        try {
            dbcmd = dbconn.CreateCommand();
            dbcmd.CommandText = Query;
            AddParameter("@v0", values[0]);
            for (int i = 1; i < col.Length; i++) {
                AddParameter("@v" + i, values[i]);
            }
            AddParameter("@where", value);
            reader = dbcmd.ExecuteReader();
        } catch (Exception e) {
            Debug.Log(e);
            return 0;
        }
        return 1;
    }

}
