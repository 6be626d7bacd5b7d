/*
 * When the form loads, it runs one pass over ClsUser against the database. It adds User1, reads
 * the password back, then fetches the record and updates its password twice, showing a message box
 * for each failure it detects.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace WFrmAppIOC
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            ClsUser user = new ClsUser();

            int ret;
            try
            {
                ret = user.AddUser("User1", "User1p", "Tester");
            }
            catch (Exception err)
            {
                MessageBox.Show(string.Format("Error from {0}", err.Message), "test");
            }

            string password;
            try
            {
                password = user.GetUserPassword("User1");
            }
            catch (Exception err)
            {
                MessageBox.Show(string.Format("Error from {0} getting password", err.Message), "test");
            }

            // These calls sit outside any try block, so an exception here leaves the Load handler
            // instead of showing a message box.
            UserData ud = user.GetUser("User1");
            ud.UserPassword = "NewPassword";
            ret = user.UpdateUser(ud);
            // A return of 0 from UpdateUser is the only value treated as success.
            if(ret!=0)
            {
                MessageBox.Show("Error updating the user record.");
            }

            ud.UserPassword = "NewPassword1";
            ret = user.UpdateUser(ud);
            if (ret != 0)
            {
                MessageBox.Show("Error updating the user record the second time.");
            }

        }
    }
}
