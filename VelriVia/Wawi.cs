using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using VelriVia.utils;

namespace VelriVia
{
    /// <summary>
    /// The Wawi database named by the settings that the database dialog stores (Server, User,
    /// Password enciphered, Database).
    /// </summary>
    public class Wawi
    {
        private readonly string connectionString;

        public Wawi(JObject settings, Blowfish blowfish)
        {
            connectionString = new SqlConnectionStringBuilder
            {
                DataSource = (string?)settings["Server"] ?? "",
                UserID = (string?)settings["User"] ?? "",
                Password = blowfish.Decipher((string?)settings["Password"] ?? ""),
                InitialCatalog = (string?)settings["Database"] ?? ""
            }.ConnectionString;
        }

        public bool CanConnect(ref string error)
        {
            try
            {
                using SqlConnection cnn = new SqlConnection(connectionString);
                cnn.Open();
                cnn.Close();
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the SQL with the values as the parameters @p0, @p1, … and reads every result set,
        /// each row a JObject keyed by column name.
        /// </summary>
        public Result Fetch(string sql, List<object> parameters)
        {
            using SqlConnection cnn = new SqlConnection(connectionString);
            using SqlCommand cmd = new SqlCommand(sql, cnn);
            for (int i = 0; i < parameters.Count; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, parameters[i] ?? DBNull.Value);
            }
            cnn.Open();
            using SqlDataReader reader = cmd.ExecuteReader();
            List<JArray> resultSets = new List<JArray>();
            do
            {
                JArray rows = new JArray();
                while (reader.Read())
                {
                    JObject row = new JObject();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? JValue.CreateNull() : JToken.FromObject(reader.GetValue(i));
                    }
                    rows.Add(row);
                }
                resultSets.Add(rows);
            } while (reader.NextResult());
            return new Result(resultSets);
        }
    }

    public class Result
    {
        private readonly Queue<JArray> resultSets;

        public Result(IEnumerable<JArray> resultSets)
        {
            this.resultSets = new Queue<JArray>(resultSets);
        }

        /// <summary>
        /// The result sets in order; null when none is left.
        /// </summary>
        public JArray? NextResult()
        {
            return resultSets.Count > 0 ? resultSets.Dequeue() : null;
        }
    }
}
