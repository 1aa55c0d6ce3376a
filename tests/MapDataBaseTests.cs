/*
 * Checks the editor's map upload against a live MySQL database, reached with the
 * MapDataBaseController's own connection settings. The test writes a map file into the editor's
 * data folder, selects it in the load pop-up and uploads it, then reads the stored json back by
 * name. A second upload of changed contents must leave exactly one row, holding the new json.
 */
using System.Collections.Generic;
using System.IO;
using MySqlConnector;
using Xunit;

public class MapDataBaseTests
{
    [Fact]
    public void TheUploadButtonStoresTheSelectedMapAndAnotherUploadReplacesIt()
    {
        string maps = Play.Start("editor") + "/maps/";
        MapDataBaseController db = Play.Get<MapDataBaseController>("MapDataBase");
        try
        {
            // Removing any leftover testMap row first keeps the single-row assertions independent
            // of earlier runs.
            Query(db, "DELETE FROM maps WHERE name = @name");
            File.WriteAllText(maps + "testMap.sqbrwlMap", "{\"tiles\":[]}");
            Play.Run("click Canvas/loadMenu", "frames 1", "submit Canvas/loadPopUp/grid/cell(Clone)", "submit Canvas/loadDelete/upload");
            Assert.Equal(new[] { "{\"tiles\":[]}" }, Query(db, "SELECT json FROM maps WHERE name = @name"));

            // Same file name with new contents, so the second upload must replace the row rather
            // than add one.
            File.WriteAllText(maps + "testMap.sqbrwlMap", "{\"tiles\":[{\"x\":-12.0,\"y\":12.0,\"type\":0}]}");
            Play.Run("submit Canvas/loadDelete/upload");
            Assert.Equal(new[] { "{\"tiles\":[{\"x\":-12.0,\"y\":12.0,\"type\":0}]}" }, Query(db, "SELECT json FROM maps WHERE name = @name"));
        }
        finally
        {
            // The maps folder is removed even when an assertion fails.
            Directory.Delete(maps, true);
        }
    }

    static List<string> Query(MapDataBaseController db, string sql)
    {
        List<string> rows = new List<string>();
        using (MySqlConnection connection = new MySqlConnection("Server=" + db.server + ";Port=" + db.port + ";Database=" + db.database + ";User ID=" + db.user + ";Password=" + db.password))
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(sql, connection);
            command.Parameters.AddWithValue("@name", "testMap");
            using (MySqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    rows.Add(reader.GetString(0));
        }
        return rows;
    }
}
