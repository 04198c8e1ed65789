/*
 * Exercises DBConnection on Artistas.db. Open resets the host and opens the connection, and each
 * case closes it at its end. Together the cases cover inserts, selects by ID, updates, deletes,
 * row counts, table creation and the values returned when a call fails.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class DatabaseTests
{
    static DBConnection Open()
    {
        Host.Reset();
        DBConnection db = Host.Script<DBConnection>("DB", d => d.database = "Artistas.db");
        db.OpenDB();
        return db;
    }

    [Fact]
    public void Job20_OpenCopiesThePackagedDatabaseAndTakesValuesAsParameters()
    {
        DBConnection db = Open();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Artistas.db")));
        Assert.True(db.TableEmpty("Artistas"));
        string[] cols = { "Nombre", "Musica", "Navegacion", "NombreImagen", "RutaImagen" };
        // A name holding an apostrophe must be stored and read back unchanged; InsertInto returns
        // 1 for the one row added.
        Assert.Equal(1, db.InsertInto("Artistas", cols, new[] { "O'Brien", "1", "0", "img1", "/p/1.png" }));
        Assert.Equal(1, db.InsertInto("Artistas", cols, new[] { "Ana", "0", "1", "img2", "/p/2.png" }));
        Assert.Equal(2, db.TableNumRows("Artistas"));
        // Two rows give first ID 1 and last ID 2.
        Assert.Equal(1, db.SelectFirstID("Artistas"));
        Assert.Equal(2, db.SelectLastID("Artistas"));
        ArrayList rows = db.SingleSelectWhere("Artistas", "Nombre", "ID", "=", "1");
        Assert.Equal("O'Brien", ((ArrayList)rows[0])[0]);
        // The update writes Nombre only on the row where ID is 2.
        db.UpdateWhere("Artistas", new[] { "Nombre" }, new[] { "Bea" }, "ID", "2");
        Assert.Equal("Bea", ((ArrayList)db.SingleSelectWhere("Artistas", "Nombre", "ID", "=", "2")[0])[0]);
        db.DeleteSingle("Artistas", "ID", "1");
        Assert.Equal(1, db.TableNumRows("Artistas"));
        db.CloseDB();
    }

    [Fact]
    public void EmptyTableGivesZeroIdsDeleteTableKeepsTheTableReopenKeepsRows()
    {
        DBConnection db = Open();
        // On an empty table both ID lookups return 0.
        Assert.Equal(0, db.SelectLastID("Artistas"));
        Assert.Equal(0, db.SelectFirstID("Artistas"));
        db.InsertIntoSingle("Artistas", "Nombre", "Ana");
        db.CloseDB();
        // Rows inserted before closing are still there after reopening.
        db.OpenDB();
        Assert.Equal(1, db.TableNumRows("Artistas"));
        // DeleteTable returns true and empties the table without dropping it, since an insert
        // afterwards still returns 1.
        Assert.True(db.DeleteTable("Artistas"));
        Assert.True(db.TableEmpty("Artistas"));
        Assert.Equal(1, db.InsertIntoSingle("Artistas", "Nombre", "Bea"));
        Assert.False(db.TableEmpty("Artistas"));
        db.CloseDB();
    }

    [Fact]
    public void CreateTableAndInsertIntoSingleReportFailure()
    {
        DBConnection db = Open();
        string[] cols = { "ID", "Nombre" };
        string[] types = { "INTEGER PRIMARY KEY", "TEXT" };
        Assert.True(db.CreateTable("Logros", cols, types));
        // Creating the same table a second time returns false.
        Assert.False(db.CreateTable("Logros", cols, types));
        Assert.Equal(1, db.InsertIntoSingle("Logros", "Nombre", "Primero"));
        Assert.Equal("Primero", ((ArrayList)db.SingleSelectWhere("Logros", "Nombre", "ID", "=", "1")[0])[0]);
        // Inserting into a table that does not exist returns 0.
        Assert.Equal(0, db.InsertIntoSingle("Nada", "Nombre", "x"));
        db.CloseDB();
    }
}
