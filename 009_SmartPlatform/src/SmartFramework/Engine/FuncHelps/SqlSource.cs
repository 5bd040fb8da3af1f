namespace SmartFramework.Engine.FuncHelps
{
    /// <summary>
    /// Platform is 0, so an unset field of this type reads as Platform.
    /// </summary>
    public enum SqlSource
    {
        Platform = 0,
        Application = 1,
        Program = 2,
        AdvantageDataSource = 3,
        App = 4,
        Auto = 5,
        Base = 6,
        BaseSQL = 7,
        Business = 8,
        ClientConnection = 9,
        ConnectionString = 10,
        Content = 11,
        DataBase = 12,
        Database = 13,
        Default = 14,
        Design = 15,
        File = 16,
        Form = 17,
        Frame = 18,
        FrameworkConnection = 19,
        General = 20,
        Grid = 21,
        Local = 22,
        LocalDb = 23,
        Main = 24,
        MainData = 25,
        Master = 26,
        Normal = 27,
        Object = 28,
        ProgramDatabase = 29,
        Programming = 30,
        QueryOnly = 31,
        Read = 32,
        ReadOnly = 33,
        Reader = 34,
        SQLConnection = 35,
        Server = 36,
        SmartStudio = 37,
        SqlCommand = 38,
        SqlProgram = 39,
        SqlServer = 40,
        Table = 41,
        Temporary = 42,
        TmpSqlSource = 43
    }
}
