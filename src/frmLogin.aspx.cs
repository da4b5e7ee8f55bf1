/*
 * Signs a user in by passing the trimmed user name and the password as typed to sp_tbUser with
 * flag 1. An output result of "0" stores the returned id and role in session and redirects to the
 * challan list; any other result shows an error.
 */
using System;
using System.Data;

public partial class frmLogin : System.Web.UI.Page
{
    AccessDB dbobj = new AccessDB();
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        dbobj.dbManager.Open();
        dbobj.dbManager.CreateParameters(6);
        dbobj.dbManager.AddParameters(0, "@flag", 1, "Input", 0);
        dbobj.dbManager.AddParameters(1, "@UserName", txtUserName.Text.Trim(), "Input", 0);
        dbobj.dbManager.AddParameters(2, "@Password", txtPassword.Text, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@ResultId", 0, "Output", 0);
        dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", "Output", 150);
        dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", "Output", 150);
        dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbUser");
        // Outputs are read from the same parameter objects after the call. Redirect ends the
        // request, so the message is set only on failure.
        if (dbobj.dbManager.Parameters[3].Value.ToString().Trim() == "0")
        {
            Session["UserId"] = dbobj.dbManager.Parameters[4].Value.ToString().Trim();
            Session["UserRole"] = dbobj.dbManager.Parameters[5].Value.ToString().Trim();
            Response.Redirect("~/MasterForms/frmChallanList.aspx");
        }
        lblMsg.Text = "Invalid user name or password.";
    }
}
