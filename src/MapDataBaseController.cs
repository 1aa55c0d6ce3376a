/*
 * Reads the map file for the given name from the maps folder under Application.dataPath and stores
 * its text in the MySQL table maps, either inserting a row or replacing json where the insert
 * collides on a unique key. Any failure, from the file read to the query, is logged as an error
 * and not thrown.
 */
using UnityEngine;
using System;
using System.IO;
using MySqlConnector;

public class MapDataBaseController : MonoBehaviour
{
    public string server = "localhost";
    public uint port = 3306;
    public string database = "mapdb";
    public string user = "mapdb";
    public string password = "mapdb";

    public void Upload(string name)
    {
        string path = Application.dataPath + "/maps/" + name + ".sqbrwlMap";
        MySqlConnectionStringBuilder settings = new MySqlConnectionStringBuilder();
        settings.Server = server;
        settings.Port = port;
        settings.Database = database;
        settings.UserID = user;
        settings.Password = password;
        try
        {
            string json = File.ReadAllText(path);
            using (MySqlConnection connection = new MySqlConnection(settings.ConnectionString))
            {
                connection.Open();
                // Parameters keep the name and the map text out of the SQL itself, and the single
                // @json value serves both the insert and the update.
                MySqlCommand command = new MySqlCommand("INSERT INTO maps (name, json) VALUES (@name, @json) ON DUPLICATE KEY UPDATE json = @json", connection);
                command.Parameters.AddWithValue("@name", name);
                command.Parameters.AddWithValue("@json", json);
                command.ExecuteNonQuery();
            }
            Debug.Log("UPLOAD SUCCESSFUL! UPLOADED MAP: " + name);
        }
        catch (Exception e)
        {
            Debug.LogError("UPLOAD FAILED: " + name + ": " + e.Message);
        }
    }
}
