/*
 * Implements the iDatabase operations against PostgreSQL through Npgsql. Each operation builds a
 * connection string from the SA login, opens its own connection, runs one parameterized statement
 * and closes the connection in a finally block, so calls share nothing except the settings
 * inherited from iDatabase. Reads query the MinUser table directly. Writes call the Create_MinUser
 * and Update_MinUser database functions inside a transaction that is committed only when the call
 * succeeded. Npgsql errors from the data steps are rethrown as plain Exceptions with the same
 * message.
 */
using System;
using System.Data;
using Npgsql;

namespace WFrmAppIOC
{
    public class Postgres : iDatabase
    {

        /// <summary>
        /// Repeats the base constructor's empty defaults, so a new instance fails
        /// CheckDBConnectionInfo until the caller sets the four required settings.
        /// </summary>
        public Postgres()
        {
            DBName = "";
            Server = "";
            UserName = "";
            Password = "";
            SAUserName = "";
            SAPassword = "";
        }


        /// <summary>
        /// Only Server, DBName and the SA pair are used, and the port is fixed at 5432. For
        /// example, Server localhost, DBName CONNC and SAUserName postgres give a string that
        /// starts Server=localhost;Port=5432;User Id=postgres; and ends Database=CONNC;.
        /// </summary>
        public string GetConnectionString()
        {
            string strConn =
 "Server={3};" +
 "Port=5432;" +
 "User Id={0};" +
 "Password={1};" +
 "Database={2};";

            return string.Format(strConn, SAUserName, SAPassword, DBName, Server);
        }

        /// <summary>
        /// Checks run in the order Server, DBName, SAUserName, SAPassword, and the first empty
        /// value throws; a null value throws NullReferenceException from Length instead.
        /// </summary>
        public override void CheckDBConnectionInfo()
        {
            if (Server.Length == 0)
            {
                throw new Exception("Invalid Server Name");
            }

            if (DBName.Length == 0)
            {
                throw new Exception("Invalid Database Name");
            }

            if (SAUserName.Length == 0)
            {
                throw new Exception("Invalid SA Name");
            }

            if (SAPassword.Length == 0)
            {
                throw new Exception("Invalid SA Password");
            }

        }


        public override string GetUserPassword(string userName)
        {
            string strCon, strCmd;
            string password = "";

            strCon = GetConnectionString();

            NpgsqlConnection conn = new NpgsqlConnection(strCon);
            conn.Open();

            // Two columns are selected, but only the second one, the password, is read.
            strCmd = "select User_Name, User_Password from MinUser where User_Name = :Arg1";

            NpgsqlCommand cmd = new NpgsqlCommand(strCmd, conn);

            // need to use parameters to prevent injection attacks
            cmd.Parameters.Add(new NpgsqlParameter("Arg1",
               DbType.String));
            cmd.Parameters[0].Value = userName;

            try
            {
                // Execute the command and obtain a data reader 
                NpgsqlDataReader dataReader = cmd.ExecuteReader();
                // With no matching row, the empty string set above is returned; with several rows,
                // only the first is read.
                if (dataReader.HasRows)
                {
                    // get the first row of data
                    dataReader.Read();
                    password = (string)dataReader.GetValue(1);
                }
            }
            finally
            {
                conn.Close();
            }

            return password;
        }

        public override int UpdateUser(UserData ud)
        {
            string strCon, strCmd;
            bool fErr = false;


            strCon = GetConnectionString();
            NpgsqlConnection conn = new NpgsqlConnection(strCon);
            conn.Open();

            // The function call runs inside this transaction so that a failure can be rolled back
            // before the connection closes.
            NpgsqlTransaction dbTran = conn.BeginTransaction();

            // need to use parameters to prevent injection attacks
            strCmd = "select Update_MinUser(:Arg1, :Arg2, :Arg3, :Arg4, :Arg5)";

            NpgsqlCommand cmd = new NpgsqlCommand(strCmd, conn, dbTran);
            cmd.CommandType = CommandType.Text;

            // Only an NpgsqlException raised while adding parameters triggers the rollback here;
            // the values come straight from the UserData fields, in the order the function takes
            // them.
            try
            {
                cmd.Parameters.Add(new NpgsqlParameter("Arg1",
                   DbType.Guid));
                cmd.Parameters[0].Value = ud.UserId;

                cmd.Parameters.Add(new NpgsqlParameter("Arg2",
               DbType.Int32));
                cmd.Parameters[1].Value = ud.UserConcur;

                cmd.Parameters.Add(new NpgsqlParameter("Arg3",
               DbType.String));
                cmd.Parameters[2].Value = ud.UserName;

                cmd.Parameters.Add(new NpgsqlParameter("Arg4",
               DbType.String));
                cmd.Parameters[3].Value = ud.UserPassword;

                cmd.Parameters.Add(new NpgsqlParameter("Arg5",
               DbType.String));
                cmd.Parameters[4].Value = ud.ModUser;

            }
            catch (NpgsqlException err)
            {
                dbTran.Rollback();
                throw new Exception(err.Message);
            }

            object objret;
            try
            {
                // The function's single return value becomes the method's result; the cast at the
                // end throws InvalidCastException unless that value is an int.
                objret = cmd.ExecuteScalar();
            }
            catch (NpgsqlException err)
            {
                fErr = true;
                dbTran.Rollback();
                throw new Exception(err.Message);
            }
            finally
            {
                // Reached after a rollback too; the flag keeps Commit from running then. The
                // connection is closed even when Commit throws.
                try
                {
                    if (fErr == false)
                        dbTran.Commit();
                }
                finally
                {
                    conn.Close();
                }
            }

            return (int)objret;
        }

        public override int AddUser(string userName, string Password, string ModUser)
        {
            string strCon, strCmd;
            bool fErr = false;
            // The new user's id is generated here, not in the database, and passed as the first
            // function argument.
            Guid newid = Guid.NewGuid();

            strCon = GetConnectionString();

            NpgsqlConnection conn = new NpgsqlConnection(strCon);
            conn.Open();

            NpgsqlTransaction dbTran = conn.BeginTransaction();

            // need to use parameters to prevent injection attacks
            strCmd = "select Create_MinUser(:Arg1, :Arg2, :Arg3, :Arg4)";

            NpgsqlCommand cmd = new NpgsqlCommand(strCmd, conn, dbTran);
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.Add(new NpgsqlParameter("Arg1",
               DbType.Guid));
            cmd.Parameters[0].Value = newid;

            cmd.Parameters.Add(new NpgsqlParameter("Arg2",
           DbType.String));
            cmd.Parameters[1].Value = userName;


            cmd.Parameters.Add(new NpgsqlParameter("Arg3",
           DbType.String));
            cmd.Parameters[2].Value = Password;


            cmd.Parameters.Add(new NpgsqlParameter("Arg4",
           DbType.String));
            cmd.Parameters[3].Value = ModUser;


            object objret;
            try
            {
                objret = cmd.ExecuteScalar();
            }
            catch (NpgsqlException err)
            {
                fErr = true;
                dbTran.Rollback();
                throw new Exception(err.Message);
            }
            finally
            {
                try
                {
                    if (fErr == false)
                        dbTran.Commit();
                }
                finally
                {
                    conn.Close();
                }
            }

            // The Create_MinUser result is returned as is; ClsUser passes it through, and the form
            // does not inspect it.
            return (int)objret;
        }

        public override UserData GetUser(string userName)
        {
            UserData ud;
            string strCon;
            strCon = GetConnectionString();

            NpgsqlConnection conn = new NpgsqlConnection(strCon);
            conn.Open();

            // look for the users fgr record
            string strCmd = "select Mod_User, User_Id, User_Currency, User_Name, User_Password from MinUser where User_Name = :Arg1";

            // The five columns are read back by position, so the select list order must match the
            // indexes 0 to 4 used below.
            NpgsqlCommand cmd = new NpgsqlCommand(strCmd, conn);

            // need to use parameters to prevent injection attacks
            cmd.Parameters.Add(new NpgsqlParameter("Arg1",
               DbType.String));
            cmd.Parameters[0].Value = userName;

            try
            {
                // Created before the query runs, so a user name with no row yields a UserData with
                // null strings, Guid.Empty and 0 rather than null.
                ud = new UserData();

                // Execute the command and obtain a data reader 
                NpgsqlDataReader dataReader = cmd.ExecuteReader();
                if (dataReader.HasRows)
                {
                    // get the first row of data
                    dataReader.Read();
                    ud.ModUser = (string)dataReader.GetValue(0);

                    ud.UserId = (Guid)dataReader.GetValue(1);

                    // User_Currency is read with a direct int cast, so the column must come back
                    // as a 32-bit integer.
                    ud.UserConcur = (int)dataReader.GetValue(2);

                    ud.UserName = (string)dataReader.GetValue(3);

                    ud.UserPassword = (string)dataReader.GetValue(4);
                }
            }
            catch (NpgsqlException err)
            {
                // Only Npgsql errors are rewrapped; other exceptions, such as a failed cast, pass
                // through unchanged after the connection is closed.
                throw new Exception(err.Message);
            }
            finally
            {
                conn.Close();
            }
            return ud;
        }

    }

}
