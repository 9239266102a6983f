/*
 * Runs SQL text and stored procedures against SQL Server through ADO.NET. Each call builds its
 * connection string from a server name (cloud) and often a database name, or else uses the fixed
 * connectionString field. Reader-returning methods give the caller an open SqlDataReader and leave
 * the connection open until that reader is closed. Table and dataset methods load all rows into
 * memory before returning.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Android.Util;

namespace ERP_CONNECT
{
    class dll
    {
        /// <summary>
        /// Used only by read4, dataread and insert1. The other methods declare a local variable of
        /// the same name that hides this field.
        /// </summary>
        string connectionString = @"Data Source=sqlhost.example,3300;Initial Catalog=DCSONLINE;User ID=sa;Password=YOUR_PASSWORD";

        /// <summary>
        /// Opens the reader with CommandBehavior.CloseConnection, so the connection closes only
        /// when the caller closes or disposes the reader. The catalog is fixed; only the server
        /// comes from cloud.
        /// </summary>
        public SqlDataReader read(string query, string cloud)
        {
            string connectionString = @"Data Source=" + cloud + ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Loads the first result set into a DataTable. The using declaration disposes the
        /// connection on return or on an exception, and the second Close is a no-op on an already
        /// closed connection.
        /// </summary>
        public DataTable read1(string query, string cloud)
        {

            string connectionString = @"Data Source=" + cloud + ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
            using SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            adapter.Fill(dt);
            cmd.Connection.Close();
            con.Close();
            return dt;

        }

        /// <summary>
        /// Works like read, except the caller also supplies the database name.
        /// </summary>
        public SqlDataReader read3(string query, string cloud, string database)
        {
            string connectionString = @"Data Source=" + cloud + ";Initial Catalog=" + database + ";User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public SqlDataReader read4(string query)
        {
            SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Calls a stored procedure whose parameters are paired by index (param[i] with values[i]),
        /// all passed as strings, so values needs at least param.Length entries. The result is the
        /// first column of the first row converted to int. If there are no rows, the null result
        /// becomes 0 through Convert.ToInt32, while a database NULL throws.
        /// </summary>
        public int insert(string spname, string[] param, string[] values, string cloud, string database)
        {
            string connectionString = @"Data Source=" + cloud + ";Initial Catalog=" + database + ";User ID=sa;Password=YOUR_PASSWORD";
            using SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(spname);
            cmd.Connection = con;
            con.Open();
            cmd.CommandType = CommandType.StoredProcedure;

            for (int i = 0; i < param.Length; i++)
            {
                cmd.Parameters.AddWithValue(param[i], values[i]);
            }
            int id = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Connection.Close();
            con.Close();
            return id;
        }

        /// <summary>
        /// Works like insert, but against the fixed connectionString field.
        /// </summary>
        public int insert1(string spname, string[] param, string[] values)
        {
            using SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(spname);
            cmd.Connection = con;
            con.Open();
            cmd.CommandType = CommandType.StoredProcedure;

            for (int i = 0; i < param.Length; i++)
            {
                cmd.Parameters.AddWithValue(param[i], values[i]);
            }
            int id = Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Connection.Close();
            con.Close();
            return id;
        }



        /// <summary>
        /// Works like read4: a reader over the fixed connection string whose connection closes when
        /// the reader is closed.
        /// </summary>
        public SqlDataReader dataread(string query)
        {
            SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Fills a DataSet with one DataTable per result set, so a batched query comes back as
        /// Tables[0], Tables[1] and so on. clientid is used as the database name.
        /// </summary>
        public DataSet DL_datasetfilling(string query, string cloud, string clientid)
        {
            string connectionString = @"Data Source=" + cloud + ";Initial Catalog=" + clientid + ";User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(query);
            cmd.Connection = con;
            con.Open();
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            da.Fill(ds);
            cmd.Connection.Close();
            con.Close();
            return ds;
        }

    }


}
