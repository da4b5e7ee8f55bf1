/*
 * Lists challans from the sp_tbChallanMaster procedure in a sortable, pageable grid, opens a
 * chosen challan in frmChallanMaster.aspx for editing, and deletes the challans whose row boxes
 * are checked. Every request first checks that Session holds UserId and UserRole. The sort column
 * and direction live in ViewState, so paging and the rebind after a delete reuse the last sort.
 * Each checked challan is removed in three procedure calls, witnesses, then items, then the master
 * row, inside its own TransactionScope. Audit entries are written after each successful call, and
 * failing rows are named in a client alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Transactions;

public partial class MasterForms_frmChallanList : System.Web.UI.Page
{
    /// <summary>
    /// One data-access object serves every method; each call builds its parameter list with
    /// CreateParameters(n) and then fills indexes 0 to n-1 in order.
    /// </summary>
    AccessDB dbobj = new AccessDB();
    private int deletedChallanID;
    string stroperation = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(url) ends the response, so nothing below runs for a user without these
        // session keys.
        if (Session.Count == 0 || Session["UserId"] == null || Session["UserRole"] == null)
        {
            Response.Redirect("~/frmLogin.aspx");
        }
        if (!Page.IsPostBack)
        {
            // Seeded with an empty string so the sortOrder getter can call ToString without a
            // null; the first sort click therefore turns "" into "desc".
            ViewState["sortOrder"]="";
            BindChallanList("", "");
            ViewState["ChallanID"] = "";
        }
    }

    /// <summary>
    /// Reading this property flips the stored direction: "desc" becomes "asc", anything else
    /// becomes "desc". Read it only once per sort event; code that must keep the current direction
    /// reads ViewState directly.
    /// </summary>
    public string sortOrder
    {
        get
        {
            if (ViewState["sortOrder"].ToString() == "desc")
                ViewState["sortOrder"] = "asc";
            else
                ViewState["sortOrder"] = "desc";

            return ViewState["sortOrder"].ToString();
        }
        set
        {
            ViewState["sortOrder"] = value;
        }
    }

    /// <summary>
    /// Clears the grid first, so it stays empty when the procedure returns no table or no rows.
    /// </summary>
    private void BindChallanList(string sortExp, string sortDir)
    {
        this.gdvChallans.DataSource = null;
        this.gdvChallans.DataBind();
        dbobj.dbManager.Open();
        dbobj.dbManager.CreateParameters(14);
        // Only @flag 2 carries meaning for the list call; the other inputs are fillers sent to
        // match the procedure's fourteen parameters.
        dbobj.dbManager.AddParameters(0, "@flag", 2, "Input", 0);
        dbobj.dbManager.AddParameters(1, "@ChallanID", 0, "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ChallanDate", DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@CustID", "", "Input", 0);
        dbobj.dbManager.AddParameters(4, "@Cust_Challanno", "", "Input", 0);
        dbobj.dbManager.AddParameters(5, "@Cust_ChallanDate", DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(6, "@Challan_Description", "", "Input", 0);
        dbobj.dbManager.AddParameters(7, "@ReportDeliveryDate", DateTime.Now, "Input", 0);
        dbobj.dbManager.AddParameters(8, "@ReceivedBy", 0, "Input", 0);
        dbobj.dbManager.AddParameters(9, "@ReviewedBy", 0, "Input", 0);
        dbobj.dbManager.AddParameters(10, "@Priority", "", "Input", 0);
        dbobj.dbManager.AddParameters(11, "@ResultId", 0, "Output", 0);
        dbobj.dbManager.AddParameters(12, "@OutParaID", "inoutparam", "Output", 150);
        dbobj.dbManager.AddParameters(13, "@OutParaTable", "inoutparam", "Output", 150);
        DataSet dschallan = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbChallanMaster");

        if (dschallan.Tables.Count != 0)
        {
            if (dschallan.Tables[0].Rows.Count != 0)
            {

                // Sorting is done in memory on the first returned table, not by the procedure.
                DataView dvSource = dschallan.Tables[0].DefaultView;
                if (sortExp != string.Empty)
                {
                    // With sortExp "ChallanDate" and sortDir "desc", the filter becomes
                    // "ChallanDate desc"; an empty sortExp keeps the procedure's row order.
                    dvSource.Sort = string.Format("{0} {1}", sortExp, sortDir);
                }
                gdvChallans.DataSource = dvSource;
                gdvChallans.DataBind();
                lblMsg.Visible = false;
            }
            else
            {
                // lblMsg is shown when the first table has no rows or when no table comes back at
                // all.
                lblMsg.Visible = true;
            }
        }
        else
        {
            lblMsg.Visible = true;
        }       
    }
    protected void gdvChallans_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gdvChallans.PageIndex = e.NewPageIndex;
        // Reads ViewState rather than the sortOrder property so paging keeps the current
        // direction. Convert.ToString turns a missing sortExp into "", so paging before any sort
        // stays unsorted.
        BindChallanList(Convert.ToString(ViewState["sortExp"]), ViewState["sortOrder"].ToString());
    }
    protected void gdvChallans_RowCommand(object sender, GridViewCommandEventArgs e)
    {

        if (e.CommandName.Trim() == "Edit")
        {
            // The command argument carries the challan id, handed to the edit form through Session
            // rather than the query string.
            Session["ChallanID"] = e.CommandArgument.ToString().Trim();
            Response.Redirect("frmChallanMaster.aspx?Action=Edit");

        }
    }
    protected void gdvChallans_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Only plain and alternate data rows are wired; header, footer and rows in other
            // states get no handler.
            if ((e.Row.RowState == DataControlRowState.Normal) || (e.Row.RowState == DataControlRowState.Alternate))
            {
                // Each row's checkbox gets a client onclick that calls ChildClick with the header
                // checkbox's client id. This relies on the header row already existing when data
                // rows are created.
                CheckBox chkRow = (CheckBox)e.Row.Cells[1].FindControl("Chk");
                CheckBox chkAllData = (CheckBox)gdvChallans.HeaderRow.FindControl("ChkAll");
                chkRow.Attributes["onclick"] = string.Format(
                   "javascript:ChildClick(this,'{0}');",
                   chkAllData.ClientID);
            }
        }
    }


    protected void gdvChallans_Sorting(object sender, GridViewSortEventArgs e)
    {
        ViewState["sortExp"] = e.SortExpression;
        // The sortOrder read here is what toggles the direction on each click of the same or
        // another column.
        BindChallanList(e.SortExpression, sortOrder);
    }
    protected void btnDeleteChallan_Click(object sender, EventArgs e)
    {
        CheckBox chk;
        // undelrecord collects a comma-separated list of names of challans that could not be
        // deleted.
        int id = 0; string undelrecord = "";
        foreach (GridViewRow row in gdvChallans.Rows)
        {
            chk = (CheckBox)row.FindControl("Chk");
            if (chk.Checked)
            {
                // The row's data key supplies the challan id.
                id = Convert.ToInt32(gdvChallans.DataKeys[row.RowIndex].Value.ToString());
                // The scope is per row, so one challan's failure does not undo another's.
                // Disposing it without Complete aborts the ambient transaction.
                using (TransactionScope scope = new TransactionScope())
                try
                {
                    dbobj.dbManager.Open();
                    dbobj.dbManager.CreateParameters(7);
                    dbobj.dbManager.AddParameters(0, "@flag", 2, "Input", 0);
                    dbobj.dbManager.AddParameters(1, "@WitnessID", "0", "Input", 0);
                    dbobj.dbManager.AddParameters(2, "@ChallanID", id, "Input", 0);
                    dbobj.dbManager.AddParameters(3, "@Witness", "", "Input", 0);
                    dbobj.dbManager.AddParameters(4, "@ResultId", 0, "Output", 0);
                    dbobj.dbManager.AddParameters(5, "@OutParaID", "inoutparam", "Output", 150);
                    dbobj.dbManager.AddParameters(6, "@OutParaTable", "inoutparam", "Output", 150);
                    dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbWitness");
                    // A ResultId of "0" counts as success here; only then is an audit entry
                    // written.
                    if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() == "0")
                    {
                        if (dbobj.dbManager.Parameters[6].Value.ToString().Trim() != "")
                        {
                            stroperation = dbobj.dbManager.Parameters[6].Value.ToString().Trim();
                        }

                        clsFunction clsfunc = new clsFunction();
                        DateTime ctDate = DateTime.Now;
                        // A time of 14:15 is written as "02:15" after the two-digit month, day and
                        // year.
                        string strDate = ctDate.ToString("MM/dd/yy hh:mm");

                        clsfunc.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.Challan), id, stroperation, Convert.ToInt32(clsFunction.eActionComment.Challan_Deleted), "Received");
                    }

                    dbobj.dbManager.Open();
                    dbobj.dbManager.CreateParameters(10);
                    dbobj.dbManager.AddParameters(0, "@flag", 2, "Input", 0);
                    dbobj.dbManager.AddParameters(1, "@ItemID", 0, "Input", 0);
                    dbobj.dbManager.AddParameters(2, "@ChallanID", id, "Input", 0);
                    dbobj.dbManager.AddParameters(3, "@ItemNm", "", "Input", 0);
                    dbobj.dbManager.AddParameters(4, "@ItemDescription", "", "Input", 0);
                    dbobj.dbManager.AddParameters(5, "@Qty", "0", "Input", 0);
                    dbobj.dbManager.AddParameters(6, "@Returnable", "", "Input", 0);
                    dbobj.dbManager.AddParameters(7, "@ResultId", 0, "Output", 0);
                    dbobj.dbManager.AddParameters(8, "@OutParaID", "inoutparam", "Output", 150);
                    dbobj.dbManager.AddParameters(9, "@OutParaTable", "inoutparam", "Output", 150);
                    dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbChallanItem");
                    // Items are handled the same way as witnesses, with their own result and text
                    // outputs at indexes 7 and 9.
                    if (dbobj.dbManager.Parameters[7].Value.ToString().Trim() == "0")
                    {
                        if (dbobj.dbManager.Parameters[9].Value.ToString().Trim() != "")
                        {
                            stroperation = dbobj.dbManager.Parameters[9].Value.ToString().Trim();
                        }

                        clsFunction clsfunc = new clsFunction();
                        DateTime ctDate = DateTime.Now;
                        string strDate = ctDate.ToString("MM/dd/yy hh:mm");

                        clsfunc.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.ChallanItems), id, stroperation, Convert.ToInt32(clsFunction.eActionComment.ChallanItems_Deleted), "Received");
                    }

                    dbobj.dbManager.Open();
                    dbobj.dbManager.CreateParameters(14);
                    // The master row is called with flag 5, unlike the flag 2 used by the list
                    // call and the two child calls.
                    dbobj.dbManager.AddParameters(0, "@flag", 5, "Input", 0);
                    dbobj.dbManager.AddParameters(1, "@ChallanID", id, "Input", 0);
                    dbobj.dbManager.AddParameters(2, "@ChallanDate", DateTime.Now, "Input", 0);
                    dbobj.dbManager.AddParameters(3, "@CustID", "", "Input", 0);
                    dbobj.dbManager.AddParameters(4, "@Cust_Challanno", "", "Input", 0);
                    dbobj.dbManager.AddParameters(5, "@Cust_ChallanDate", DateTime.Now, "Input", 0);
                    dbobj.dbManager.AddParameters(6, "@Challan_Description", "", "Input", 0);
                    dbobj.dbManager.AddParameters(7, "@ReportDeliveryDate", DateTime.Now, "Input", 0);
                    dbobj.dbManager.AddParameters(8, "@ReceivedBy", 0, "Input", 0);
                    dbobj.dbManager.AddParameters(9, "@ReviewedBy", 0, "Input", 0);
                    dbobj.dbManager.AddParameters(10, "@Priority", "", "Input", 0);
                    dbobj.dbManager.AddParameters(11, "@ResultId", 0, "Output", 0);
                    dbobj.dbManager.AddParameters(12, "@OutParaID", "inoutparam", "Output", 150);
                    dbobj.dbManager.AddParameters(13, "@OutParaTable", "inoutparam", "Output", 150);
                    dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbChallanMaster");
                    // Only a zero result from the master call completes the transaction; a
                    // non-zero result leaves it uncommitted and the row is reported.
                    if (dbobj.dbManager.Parameters[11].Value.ToString().Trim() == "0")
                    {
                        if (dbobj.dbManager.Parameters[12].Value.ToString().Trim() != "")
                        {
                            deletedChallanID = Convert.ToInt32(dbobj.dbManager.Parameters[12].Value.ToString().Trim());
                        }
                        if (dbobj.dbManager.Parameters[13].Value.ToString().Trim() != "")
                        {
                            stroperation = dbobj.dbManager.Parameters[13].Value.ToString().Trim();
                        }

                        clsFunction clsfunc = new clsFunction();
                        DateTime ctDate = DateTime.Now;
                        string strDate = ctDate.ToString("MM/dd/yy hh:mm");

                        clsfunc.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.ViewChallan), deletedChallanID, stroperation, Convert.ToInt32(clsFunction.eActionComment.ViewChallan_Deleted), "Received");
                        // Complete is reached only after the witness, item and master calls have
                        // all run in this scope.
                        scope.Complete();
                    }
                    else
                    {
                        // The row's link text, not its id, is what the user sees in the failure
                        // alert.
                        if (undelrecord == "")
                            undelrecord = ((LinkButton)row.FindControl("lnkbtnChallanName")).Text;
                        else
                            undelrecord = undelrecord + "," + ((LinkButton)row.FindControl("lnkbtnChallanName")).Text;
                    }
                }
                catch (Exception)
                {
                    // Any exception in the three calls, including in the audit writes, lands here;
                    // the scope is disposed without Complete and the row is reported.
                    undelrecord += (undelrecord == "" ? "" : ",") + ((LinkButton)row.FindControl("lnkbtnChallanName")).Text;
                }
            }
        }
        string UserMessage = string.Empty;
        string strConfirm = string.Empty;
        // When nothing was checked, undelrecord stays empty and the success message is still
        // shown.
        if (undelrecord == "")
            UserMessage = "Record Deleted Successfully. ";
        else
            UserMessage = "Cannot Delete " + undelrecord.Replace("\\", "\\\\").Replace("'", "\\'").Replace("<", "\\x3c") + " Because It is in used";

        strConfirm = "<script language=\"javascript\">alert('" + UserMessage + "'); </script>";
        ScriptManager.RegisterStartupScript(Page, typeof(Page), "UserMessage", strConfirm, false);
        // Rebinds with the stored sort, reading ViewState directly so the direction is not
        // flipped.
        BindChallanList(Convert.ToString(ViewState["sortExp"]), ViewState["sortOrder"].ToString());
    }
    protected void btnAddChallan_Click(object sender, EventArgs e)
    {
        // Navigates to the new-challan form through a client startup script instead of a server
        // redirect.
        string strScr = "<script language='javascript'>";
        strScr += "window.location.href='frmChallanMaster.aspx';";
        strScr += "</script>";
        ScriptManager.RegisterStartupScript(Page, typeof(Page), "clientScript", strScr, false);
    }
}
