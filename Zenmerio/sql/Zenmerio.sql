-- The symbols that the Zenmerio plugin's template functions (SymbolRound, SymbolInfo, Symbols) read
-- from the program's database through Common.SP_SelectActiveSymbols: the active symbols, with the
-- number of decimals each one's prices are rounded to.

CREATE SCHEMA Common;
GO
CREATE TABLE Common.Symbols (
    SymbolId int NOT NULL PRIMARY KEY,
    SymbolTitle nvarchar(100) NOT NULL,
    DecimalNumber int NOT NULL DEFAULT 0,
    SymbolAccountId int NULL,
    SymbolTypeId int NOT NULL,
    SymbolImage nvarchar(200) NULL,
    SymbolLetter nvarchar(10) NULL,
    Carat float NULL,
    MesghalPercent float NULL,
    IsActive bit NOT NULL DEFAULT 1,
    Currency nvarchar(10) NULL,
    SymbolColor nvarchar(20) NULL
);
GO
CREATE PROCEDURE Common.SP_SelectActiveSymbols
AS
    SELECT SymbolId, SymbolTitle, DecimalNumber, SymbolAccountId, SymbolTypeId, SymbolImage, SymbolLetter, Carat,
        MesghalPercent, IsActive, Currency, SymbolColor
    FROM Common.Symbols WHERE IsActive = 1 ORDER BY SymbolId;
GO
