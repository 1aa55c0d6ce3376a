using System.Collections.Generic;
using System.IO;
using MySqlConnector;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapDataBaseTests
    {
        [Fact]
        public void UploadStoresTheMapFileAndAnotherUploadReplacesIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir + "/maps");
            Application.dataPath = dir;
            MapDataBaseController db = new GameObject("db").AddComponent<MapDataBaseController>();
            Query(db, "DELETE FROM maps WHERE name = @name");

            File.WriteAllText(dir + "/maps/testMap.sqbrwlMap", "{\"tiles\":[]}");
            db.Upload("testMap");
            Assert.Equal(new[] { "{\"tiles\":[]}" }, Query(db, "SELECT json FROM maps WHERE name = @name"));

            File.WriteAllText(dir + "/maps/testMap.sqbrwlMap", "{\"tiles\":[{\"x\":-12.0,\"y\":12.0,\"type\":0}]}");
            db.Upload("testMap");
            Assert.Equal(new[] { "{\"tiles\":[{\"x\":-12.0,\"y\":12.0,\"type\":0}]}" }, Query(db, "SELECT json FROM maps WHERE name = @name"));
            Directory.Delete(dir, true);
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
}
