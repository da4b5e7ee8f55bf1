/*
 * Records one audit row by passing user, date, category, record id, operation, comment and status
 * to the sp_tbAuditData stored procedure. It uses the usual DBManager sequence of open, size,
 * fill, then execute.
 */
using System.Data;

public class clsFunction
{
    /// <summary>
    /// Underlying values count up from zero in the order listed, so Challan is 0 and ViewChallan is
    /// 2.
    /// </summary>
    public enum eActionCategory { Challan, ChallanItems, ViewChallan }
    public enum eActionComment { Challan_Deleted, ChallanItems_Deleted, ViewChallan_Deleted }

    AccessDB dbobj = new AccessDB();

    public void Insert_AuditData(int userId, string date, int category, int recordId, string operation, int comment, string status)
    {
        dbobj.dbManager.Open();
        dbobj.dbManager.CreateParameters(7);
        dbobj.dbManager.AddParameters(0, "@UserId", userId, "Input", 0);
        dbobj.dbManager.AddParameters(1, "@AuditDate", date, "Input", 0);
        dbobj.dbManager.AddParameters(2, "@ActionCategory", category, "Input", 0);
        dbobj.dbManager.AddParameters(3, "@RecordId", recordId, "Input", 0);
        dbobj.dbManager.AddParameters(4, "@Operation", operation, "Input", 0);
        dbobj.dbManager.AddParameters(5, "@ActionComment", comment, "Input", 0);
        dbobj.dbManager.AddParameters(6, "@Status", status, "Input", 0);
        dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbAuditData");
    }
}
