/*
 * Gives the form one object for user records. The constructor binds an iDatabase field to a
 * Postgres instance with a fixed server, database and SA login. Each public method first calls
 * CheckDBConnectionInfo and then the matching iDatabase method. A failure in either step is
 * written to the error log under the class and method name and rethrown, except in the data steps
 * of AddUser and GetUser, which rethrow a new Exception carrying only the message and write no log
 * entry. UserData carries one user row between the form and the database layer.
 */
using System;

namespace WFrmAppIOC
{
    public class ClsUser
    {
        /// <summary>
        /// Set once in the constructor and used only through the abstract type, so the construction
        /// line is the only place that ties this class to Postgres.
        /// </summary>
        iDatabase idb;

        /// <summary>
        /// Only the names and the SA credentials are set, which is all that CheckDBConnectionInfo
        /// and the connection string read; UserName and Password stay empty.
        /// </summary>
        public ClsUser()
        {
            idb = new Postgres();
            idb.DBName = "CONNC";
            idb.Server = "localhost";
            idb.SAUserName = "postgres";
            idb.SAPassword = "<db-password>";

        }

        public string GetUserPassword(string userName)
        {
            try
            {
                idb.CheckDBConnectionInfo();
            }
            catch (Exception err)
            {
                // ToString is not overridden, so it returns the type name and the logged location
                // reads like WFrmAppIOC.ClsUserGetUserPassword, with no separator.
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }

            // Stays empty when no row matches, because Postgres.GetUserPassword returns an empty
            // string in that case.
            string password= "";
            try
            {
                password = idb.GetUserPassword(userName);
            }
            catch (Exception err)
            {
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }

            return password;
        }

        public int UpdateUser(UserData ud)
        {
            try
            {
                idb.CheckDBConnectionInfo();
            }
            catch (Exception err)
            {
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }

            // The UpdateUser result is passed through unchanged; the form treats any value other
            // than 0 as a failed update.
            int ret = -1;
            try
            {
                ret = idb.UpdateUser(ud);
            }
            catch (Exception err)
            {
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }

            return ret;
        }

        public int AddUser(string userName, string Password, string ModUser)
        {
            try
            {
                idb.CheckDBConnectionInfo();
            }
            catch (Exception err)
            {
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }
            int ret = -1;
            try
            {
                ret = idb.AddUser(userName, Password, ModUser);
            }
            catch (Exception err)
            {
                // Unlike the other failure paths, this one writes nothing to the log and keeps
                // only the message of the original error.
                throw new Exception(err.Message);
            }

            return ret;
        }

        public UserData GetUser(string userName)
        {
            try
            {
                idb.CheckDBConnectionInfo();
            }
            catch (Exception err)
            {
                string message = this.ToString() + System.Reflection.MethodBase.GetCurrentMethod().Name;
                LogFile.WriteError(message, err.Message);
                throw;
            }
            UserData ud;
            try
            {
                ud = idb.GetUser(userName);
            }
            catch (Exception err)
            {
                // A user name with no row does not land here; the result is then a UserData whose
                // fields are unset.
                throw new Exception(err.Message);
            }

            return ud;
        }

    }

    /// <summary>
    /// Carries one MinUser row: GetUser fills it by column position and UpdateUser sends all five
    /// values back as function arguments.
    /// </summary>
    public class UserData
    {
        string _ModUser;
        Guid _UserId;
        /// <summary>
        /// Filled from the User_Currency column by GetUser and sent as the second argument of
        /// Update_MinUser.
        /// </summary>
        int _UserConcur;
        string _UserName;
        string _UserPassword;

        public string ModUser
        {
            get { return _ModUser; }
            set { _ModUser = value; }
        }

        public Guid UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        public int UserConcur
        {
            get { return _UserConcur; }
            set { _UserConcur = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string UserPassword
        {
            get { return _UserPassword; }
            set { _UserPassword = value; }
        }


    }



}
