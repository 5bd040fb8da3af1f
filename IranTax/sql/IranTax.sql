-- The tables and procedures that the IranTax plugin calls in the program's database: the business's
-- taxpayer memory id and private key (Sp_SelectBusiness, columns IranTaxCodeColumn/IranTaxKeyColumn),
-- the invoices with their items and payments, and the log of each sending. Every procedure takes
-- @BusinessId, which the plugin sends only when IranTaxSelectBusiness is true (else all rows count).
-- An invoice with InvoiceStatus 0 is not sent yet; the log's status is copied to its invoice.

CREATE TABLE BusinessTaxes (
    BusinessId int NOT NULL PRIMARY KEY,
    BusinessTaxCode nvarchar(50) NOT NULL,
    BusinessTaxKey nvarchar(max) NOT NULL
);
GO
CREATE TABLE Invoices (
    InvoiceId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BusinessId int NULL,
    InvoiceIndatim datetime NOT NULL,
    InvoiceInno bigint NOT NULL,
    InvoiceTaxId nvarchar(50) NULL,
    InvoiceInty int NULL,
    InvoiceIrtaxid nvarchar(50) NULL,
    InvoiceInp int NULL,
    InvoiceIns int NULL,
    InvoiceTins nvarchar(50) NULL,
    InvoiceTob int NULL,
    InvoiceBid nvarchar(50) NULL,
    InvoiceTinb nvarchar(50) NULL,
    InvoiceSbc nvarchar(50) NULL,
    InvoiceBpc nvarchar(50) NULL,
    InvoiceBbc nvarchar(50) NULL,
    InvoiceFt int NULL,
    InvoiceBpn nvarchar(50) NULL,
    InvoiceScln nvarchar(50) NULL,
    InvoiceScc nvarchar(50) NULL,
    InvoiceCrn nvarchar(50) NULL,
    InvoiceBillid nvarchar(50) NULL,
    InvoiceTprdis float NULL,
    InvoiceTdis float NULL,
    InvoiceTadis float NULL,
    InvoiceTvam float NULL,
    InvoiceTodam float NULL,
    InvoiceTbill float NULL,
    Invoicetonw float NULL,
    InvoiceSetm int NULL,
    InvoiceCap float NULL,
    InvoiceInsp float NULL,
    InvoiceTvop float NULL,
    InvoiceTax17 float NULL,
    InvoiceStatus int NOT NULL DEFAULT 0
);
GO
CREATE TABLE InvoiceItems (
    InvoiceItemId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    InvoiceId int NOT NULL,
    ItemSstid nvarchar(50) NOT NULL,
    ItemSstt nvarchar(400) NULL,
    ItemAm float NULL,
    ItemMu nvarchar(50) NULL,
    ItemNw float NULL,
    ItemFee float NULL,
    ItemCfee float NULL,
    ItemCut nvarchar(10) NULL,
    ItemExr float NULL,
    ItemSsrv float NULL,
    ItemSscv float NULL,
    ItemPrdis float NULL,
    ItemDis float NULL,
    ItemAdis float NULL,
    ItemVra float NULL,
    ItemVam float NULL,
    ItemOdt nvarchar(50) NULL,
    ItemOdr float NULL,
    ItemOdam float NULL,
    ItemOlt nvarchar(50) NULL,
    ItemOlr float NULL,
    ItemOlam float NULL,
    ItemConsfee float NULL,
    ItemSpro float NULL,
    ItemBros float NULL,
    ItemTcpbs float NULL,
    ItemCop float NULL,
    ItemVop float NULL,
    ItemBsrn int NULL,
    ItemTsstam float NULL
);
GO
CREATE TABLE InvoicePayments (
    InvoicePaymentId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    InvoiceId int NOT NULL,
    PaymentIinn nvarchar(50) NULL,
    PaymentAcn nvarchar(50) NULL,
    PaymentTrmn nvarchar(50) NULL,
    PaymentPmt bigint NULL,
    PaymentTrn nvarchar(50) NULL,
    PaymentPcn nvarchar(50) NULL,
    PaymentPid nvarchar(50) NULL,
    PaymentPdt datetime NULL,
    PaymentPv float NULL
);
GO
CREATE TABLE InvoiceLogs (
    InvoiceLogId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    InvoiceId int NOT NULL,
    BusinessId int NULL,
    InvoiceCode nvarchar(50) NULL,
    InvoiceSend nvarchar(50) NULL,
    InvoiceStatus int NOT NULL DEFAULT 0,
    InvoiceReference nvarchar(100) NULL,
    InvoiceMessage nvarchar(max) NULL,
    InvoiceError nvarchar(max) NULL,
    InvoiceWarning nvarchar(max) NULL
);
GO
CREATE PROCEDURE Sp_SelectBusiness @BusinessId int = NULL
AS
    SELECT TOP 1 BusinessId, BusinessTaxCode, BusinessTaxKey FROM BusinessTaxes
    WHERE @BusinessId IS NULL OR BusinessId = @BusinessId ORDER BY BusinessId;
GO
CREATE PROCEDURE Sp_SelectInvoice @BusinessId int = NULL, @InvoiceId int
AS
    SELECT * FROM Invoices WHERE InvoiceId = @InvoiceId AND (@BusinessId IS NULL OR BusinessId = @BusinessId);
GO
CREATE PROCEDURE Sp_SelectInvoices @BusinessId int = NULL, @InvoiceStatus int
AS
    SELECT * FROM Invoices WHERE InvoiceStatus = @InvoiceStatus AND (@BusinessId IS NULL OR BusinessId = @BusinessId)
    ORDER BY InvoiceId;
GO
CREATE PROCEDURE Sp_SelectInvoiceItem @BusinessId int = NULL, @InvoiceId int
AS
    SELECT InvoiceItems.* FROM InvoiceItems INNER JOIN Invoices ON Invoices.InvoiceId = InvoiceItems.InvoiceId
    WHERE InvoiceItems.InvoiceId = @InvoiceId AND (@BusinessId IS NULL OR Invoices.BusinessId = @BusinessId)
    ORDER BY InvoiceItems.InvoiceItemId;
GO
CREATE PROCEDURE Sp_SelectInvoicePayment @BusinessId int = NULL, @InvoiceId int
AS
    SELECT InvoicePayments.* FROM InvoicePayments INNER JOIN Invoices ON Invoices.InvoiceId = InvoicePayments.InvoiceId
    WHERE InvoicePayments.InvoiceId = @InvoiceId AND (@BusinessId IS NULL OR Invoices.BusinessId = @BusinessId)
    ORDER BY InvoicePayments.InvoicePaymentId;
GO
CREATE PROCEDURE Sp_InsertInvoiceLog @BusinessId int = NULL, @InvoiceId int, @InvoiceCode nvarchar(50), @InvoiceSend nvarchar(50)
AS
    INSERT INTO InvoiceLogs (InvoiceId, BusinessId, InvoiceCode, InvoiceSend) VALUES (@InvoiceId, @BusinessId, @InvoiceCode, @InvoiceSend);
    SELECT CAST(SCOPE_IDENTITY() AS int) AS InvoiceLogId;
GO
CREATE PROCEDURE Sp_UpdateInvoiceLog @InvoiceLogId int, @BusinessId int = NULL, @InvoiceStatus int = NULL, @InvoiceReference nvarchar(100) = NULL,
    @InvoiceSend nvarchar(50) = NULL, @InvoiceMessage nvarchar(max) = NULL, @InvoiceError nvarchar(max) = NULL, @InvoiceWarning nvarchar(max) = NULL
AS
    UPDATE InvoiceLogs SET InvoiceStatus = ISNULL(@InvoiceStatus, InvoiceStatus), InvoiceReference = ISNULL(@InvoiceReference, InvoiceReference),
        InvoiceSend = ISNULL(@InvoiceSend, InvoiceSend), InvoiceMessage = ISNULL(@InvoiceMessage, InvoiceMessage),
        InvoiceError = ISNULL(@InvoiceError, InvoiceError), InvoiceWarning = ISNULL(@InvoiceWarning, InvoiceWarning)
    WHERE InvoiceLogId = @InvoiceLogId AND (@BusinessId IS NULL OR BusinessId = @BusinessId);
    UPDATE Invoices SET InvoiceStatus = InvoiceLogs.InvoiceStatus FROM Invoices INNER JOIN InvoiceLogs ON InvoiceLogs.InvoiceId = Invoices.InvoiceId
    WHERE InvoiceLogs.InvoiceLogId = @InvoiceLogId;
GO
