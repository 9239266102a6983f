using System;
using System.Data.SqlClient;
using System.Data;
using Android.Util;

namespace ERP_CONNECT
{
    class dll
    {
        string str = @"Data Source=sqlhost.example,3300;Initial Catalog=DCSONLINE;User ID=sa;Password=YOUR_PASSWORD";

        public SqlDataReader read(string s, string cloud)
        {
            string str = @"Data Source=" + cloud + ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(s);
            cmd.Connection = con;
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return dr;
        }

        public DataTable read1(string s, string cloud)
        {

            string str = @"Data Source=" + cloud + ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
            using SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(s);
            cmd.Connection = con;
            con.Open();
            SqlDataAdapter dr = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            dr.Fill(dt);
            cmd.Connection.Close();
            con.Close();
            return dt;

        }

        public SqlDataReader read3(string s, string cloud, string database)
        {
            string str = @"Data Source=" + cloud + ";Initial Catalog=" + database + ";User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(s);
            cmd.Connection = con;
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return dr;
        }

        public SqlDataReader read4(string s)
        {
            SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(s);
            cmd.Connection = con;
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return dr;
        }

        public int insert(string spname, string[] param, string[] values, string cloud, string database)
        {
            string str = @"Data Source=" + cloud + ";Initial Catalog=" + database + ";User ID=sa;Password=YOUR_PASSWORD";
            using SqlConnection con = new SqlConnection(str);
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

        public int insert1(string spname, string[] param, string[] values)
        {
            using SqlConnection con = new SqlConnection(str);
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



        public SqlDataReader dataread(string spname)
        {
            SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(spname);
            cmd.Connection = con;
            con.Open();
            SqlDataReader dr1 = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return dr1;
        }

        public DataSet DL_datasetfilling(string s, string cloud, string clientid)
        {
            string str = @"Data Source=" + cloud + ";Initial Catalog=" + clientid + ";User ID=sa;Password=YOUR_PASSWORD";
            SqlConnection con = new SqlConnection(str);
            SqlCommand cmd = new SqlCommand(s);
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
