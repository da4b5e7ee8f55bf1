/*
 * Loads, updates or creates one challan through sp_tbChallanMaster, with an integer flag choosing
 * the operation: 3 loads the challan whose id is in session, 4 updates it and 1 inserts a new one.
 * On the first request with Action=Edit the row fills the text boxes, and Save sends the boxes
 * back and returns to the list. Requests without a signed-in session go to the login page.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

public partial class MasterForms_frmChallanMaster : System.Web.UI.Page
{
    AccessDB dbobj = new AccessDB();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session.Count == 0 || Session["UserId"] == null || Session["UserRole"] == null)
        {
            // Response.Redirect ends the request here, so nothing below runs for a visitor without
            // a session.
            Response.Redirect("~/frmLogin.aspx");
        }
        if (!Page.IsPostBack && Request.QueryString["Action"] == "Edit")
        {
            // Expects the first result table to hold at least one row for the challan id in
            // session.
            DataRow row = ExecuteChallan(3).Tables[0].Rows[0];
            // A null date arrives as DBNull, which formats to an empty string, and DateValue turns
            // that empty text back into DBNull on save. A stored date prints like 2026-12-01.
            txtChallanDate.Text = string.Format("{0:yyyy-MM-dd}", row["ChallanDate"]);
            txtCustID.Text = row["CustID"].ToString();
            txtCustChallanno.Text = row["Cust_Challanno"].ToString();
            txtCustChallanDate.Text = string.Format("{0:yyyy-MM-dd}", row["Cust_ChallanDate"]);
            txtChallanDescription.Text = row["Challan_Description"].ToString();
            txtReportDeliveryDate.Text = string.Format("{0:yyyy-MM-dd}", row["ReportDeliveryDate"]);
            txtPriority.Text = row["Priority"].ToString();
        }
    }

    private object DateValue(TextBox txtDate)
    {
        return txtDate.Text == "" ? (object)DBNull.Value : txtDate.Text;
    }

    private DataSet ExecuteChallan(int flag)
    {
        dbobj.dbManager.Open();
        dbobj.dbManager.CreateParameters(14);
        dbobj.dbManager.AddParameters(0, "@flag", flag, "Input", 0);
        // Convert.ToInt32 gives 0 when the session holds no ChallanID.
        dbobj.dbManager.AddParameters(1, "@ChallanID", Convert.ToInt32(Session["ChallanID"]), "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ChallanDate", DateValue(txtChallanDate), "Input", 0);
        dbobj.dbManager.AddParameters(3, "@CustID", txtCustID.Text, "Input", 0);
        dbobj.dbManager.AddParameters(4, "@Cust_Challanno", txtCustChallanno.Text, "Input", 0);
        dbobj.dbManager.AddParameters(5, "@Cust_ChallanDate", DateValue(txtCustChallanDate), "Input", 0);
        dbobj.dbManager.AddParameters(6, "@Challan_Description", txtChallanDescription.Text, "Input", 0);
        dbobj.dbManager.AddParameters(7, "@ReportDeliveryDate", DateValue(txtReportDeliveryDate), "Input", 0);
        dbobj.dbManager.AddParameters(8, "@ReceivedBy", Convert.ToInt32(Session["UserId"]), "Input", 0);
        dbobj.dbManager.AddParameters(9, "@ReviewedBy", 0, "Input", 0);
        dbobj.dbManager.AddParameters(10, "@Priority", txtPriority.Text, "Input", 0);
        dbobj.dbManager.AddParameters(11, "@ResultId", 0, "Output", 0);
        dbobj.dbManager.AddParameters(12, "@OutParaID", "inoutparam", "Output", 150);
        dbobj.dbManager.AddParameters(13, "@OutParaTable", "inoutparam", "Output", 150);
        return dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbChallanMaster");
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        ExecuteChallan(Request.QueryString["Action"] == "Edit" ? 4 : 1);
        Response.Redirect("frmChallanList.aspx");
    }
}
