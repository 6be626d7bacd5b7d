/*
 * Abstract base that holds the connection settings for a database back end and declares the user
 * operations a back end must provide. Postgres is the implementation, and ClsUser calls everything
 * through this type. The six settings start as empty strings, which is what CheckDBConnectionInfo
 * implementations test against, and the setters store any value without checking it.
 */
namespace WFrmAppIOC
{
    public abstract class iDatabase
    {
        string strdbName;
        string strServer;
        string struserName;
        string strpassword;
        string strSAName;
        string strSApassword;

        /// <summary>
        /// Empty defaults rather than null let implementations call Length on unset values without
        /// a null check.
        /// </summary>
        public iDatabase()
        {
            strdbName = "";
            strServer = "";
            struserName = "";
            strpassword = "";
            strSAName = "";
            strSApassword = "";
        }

        public string DBName
        {
            get
            {
                return strdbName;
            }
            set
            {
                strdbName = value;
            }
        }

        public string Server
        {
            get { return strServer; }
            set
            {
                strServer = value;
            }
        }

        public string UserName
        {
            get
            {
                return struserName;
            }
            set
            {
                struserName = value;
            }
        }

        public string Password
        {
            get { return strpassword; }
            set
            {
                strpassword = value;
            }
        }

        public string SAUserName
        {
            get
            {
                return strSAName;
            }
            set
            {
                strSAName = value;
            }
        }

        public string SAPassword
        {
            get { return strSApassword; }
            set
            {
                strSApassword = value;
            }
        }

        /// <summary>
        /// Expected to throw when a required setting is missing; ClsUser calls it before every
        /// other operation.
        /// </summary>
        public abstract void CheckDBConnectionInfo();

        public abstract string GetUserPassword(string userName);

        public abstract int UpdateUser(UserData ud);

        public abstract int AddUser(string userName, string Password, string ModUser);

        public abstract UserData GetUser(string userName);

    }





}
