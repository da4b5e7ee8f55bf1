CREATE TABLE tbUser (UserId INT AUTO_INCREMENT PRIMARY KEY, UserName VARCHAR(50), Password VARCHAR(50), UserRole VARCHAR(20));
INSERT INTO tbUser (UserName, Password, UserRole) VALUES ('admin', 'admin', 'Admin');

CREATE TABLE tbChallanMaster (ChallanID INT AUTO_INCREMENT PRIMARY KEY, ChallanDate DATETIME, CustID VARCHAR(50), Cust_Challanno VARCHAR(50), Cust_ChallanDate DATETIME,
  Challan_Description VARCHAR(500), ReportDeliveryDate DATETIME, ReceivedBy INT, ReviewedBy INT, Priority VARCHAR(20));
CREATE TABLE tbChallanItem (ItemID INT AUTO_INCREMENT PRIMARY KEY, ChallanID INT, ItemNm VARCHAR(100), ItemDescription VARCHAR(500), Qty INT, Returnable VARCHAR(10));
CREATE TABLE tbWitness (WitnessID INT AUTO_INCREMENT PRIMARY KEY, ChallanID INT, Witness VARCHAR(100));
CREATE TABLE tbAuditData (AuditID INT AUTO_INCREMENT PRIMARY KEY, UserId INT, AuditDate VARCHAR(20), ActionCategory INT, RecordId INT, Operation VARCHAR(150), ActionComment INT, Status VARCHAR(20));

DELIMITER //
CREATE PROCEDURE sp_tbUser(flag INT, UserName VARCHAR(50), Password VARCHAR(50), OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  SET ResultId = 1;
  IF flag = 1 THEN
    SELECT 0, u.UserId, u.UserRole INTO ResultId, OutParaID, OutParaTable FROM tbUser u WHERE u.UserName = UserName AND u.Password = Password;
  END IF;
END //

CREATE PROCEDURE sp_tbChallanMaster(flag INT, ChallanID INT, ChallanDate DATETIME, CustID VARCHAR(50), Cust_Challanno VARCHAR(50), Cust_ChallanDate DATETIME,
  Challan_Description VARCHAR(500), ReportDeliveryDate DATETIME, ReceivedBy INT, ReviewedBy INT, Priority VARCHAR(20),
  OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  IF flag = 2 THEN
    SELECT * FROM tbChallanMaster ORDER BY ChallanID;
  ELSEIF flag = 1 THEN
    INSERT INTO tbChallanMaster (ChallanDate, CustID, Cust_Challanno, Cust_ChallanDate, Challan_Description, ReportDeliveryDate, ReceivedBy, Priority)
      VALUES (ChallanDate, CustID, Cust_Challanno, Cust_ChallanDate, Challan_Description, ReportDeliveryDate, ReceivedBy, Priority);
  ELSEIF flag = 3 THEN
    SELECT * FROM tbChallanMaster c WHERE c.ChallanID = ChallanID;
  ELSEIF flag = 4 THEN
    UPDATE tbChallanMaster c SET c.ChallanDate = ChallanDate, c.CustID = CustID, c.Cust_Challanno = Cust_Challanno, c.Cust_ChallanDate = Cust_ChallanDate,
      c.Challan_Description = Challan_Description, c.ReportDeliveryDate = ReportDeliveryDate, c.Priority = Priority WHERE c.ChallanID = ChallanID;
  ELSEIF flag = 5 THEN
    DELETE FROM tbChallanMaster WHERE tbChallanMaster.ChallanID = ChallanID;
    SELECT IF(ROW_COUNT() = 0, 1, 0), ChallanID, 'tbChallanMaster' INTO ResultId, OutParaID, OutParaTable;
  END IF;
END //

CREATE PROCEDURE sp_tbChallanItem(flag INT, ItemID INT, ChallanID INT, ItemNm VARCHAR(100), ItemDescription VARCHAR(500), Qty INT, Returnable VARCHAR(10),
  OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  IF flag = 2 THEN
    DELETE FROM tbChallanItem WHERE tbChallanItem.ChallanID = ChallanID;
    SELECT 0, ChallanID, 'tbChallanItem' INTO ResultId, OutParaID, OutParaTable;
  END IF;
END //

CREATE PROCEDURE sp_tbWitness(flag INT, WitnessID INT, ChallanID INT, Witness VARCHAR(100), OUT ResultId INT, OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
  IF flag = 2 THEN
    DELETE FROM tbWitness WHERE tbWitness.ChallanID = ChallanID;
    SELECT 0, ChallanID, 'tbWitness' INTO ResultId, OutParaID, OutParaTable;
  END IF;
END //

CREATE PROCEDURE sp_tbAuditData(UserId INT, AuditDate VARCHAR(20), ActionCategory INT, RecordId INT, Operation VARCHAR(150), ActionComment INT, Status VARCHAR(20))
BEGIN
  INSERT INTO tbAuditData (UserId, AuditDate, ActionCategory, RecordId, Operation, ActionComment, Status) VALUES (UserId, AuditDate, ActionCategory, RecordId, Operation, ActionComment, Status);
END //
DELIMITER ;
