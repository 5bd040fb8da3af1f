    /// <summary>
    /// Builds a symbol record from one AdvData row by reading each column by name. Text columns are
    /// copied as they are. Number and flag columns are first checked for a value and then parsed.
    /// Any column that is missing, empty or does not parse leaves its property at the default: 0,
    /// null or false. No error is raised, so a bad row still gives a Symbol with some fields unset.
    /// </summary>
    public class Symbol : Disposable
    {
        public int SymbolId { get; set; }
        public string? SymbolTitle { get; set; }
        public int DecimalNumber { get; set; }
        public int SymbolAccountId { get; set; }
        public int SymbolTypeId { get; set; }
        public string? SymbolImage { get; set; }
        public string? SymbolLetter { get; set; }
        public double Carat { get; set; }
        public double MesghalPercent { get; set; }
        public bool IsActive { get; set; }
        public string? Currency { get; set; }
        public string? SymbolColor { get; set; }


        public Symbol(AdvData data)
        {
            // Carat and MesghalPercent use double.TryParse with the current culture, so "18.5"
            // parses only where the dot is the decimal separator. IsActive uses bool.TryParse,
            // which takes "True" or "false" in any case but rejects "1", leaving the flag false.
            if (!data.IsNullOrEmpty("SymbolId") && int.TryParse(data["SymbolId"]!.ToString(), out int _sId))
                SymbolId = _sId;

            if (!data.IsNullOrEmpty("SymbolTitle"))
                SymbolTitle = data["SymbolTitle"].ToString();

            if (!data.IsNullOrEmpty("DecimalNumber") && int.TryParse(data["DecimalNumber"]!.ToString(), out int _d))
                DecimalNumber = _d;

            if (!data.IsNullOrEmpty("SymbolAccountId") && int.TryParse(data["SymbolAccountId"]!.ToString(), out int _sAcc))
                SymbolAccountId = _sAcc;

            if (!data.IsNullOrEmpty("SymbolTypeId") && int.TryParse(data["SymbolTypeId"]!.ToString(), out int _sType))
                SymbolTypeId = _sType;

            if (!data.IsNullOrEmpty("SymbolImage"))
                SymbolImage = data["SymbolImage"].ToString();

            if (!data.IsNullOrEmpty("SymbolLetter"))
                SymbolLetter = data["SymbolLetter"].ToString();

            if (!data.IsNullOrEmpty("Carat") && double.TryParse(data["Carat"]!.ToString(), out double _c))
                Carat = _c;

            if (!data.IsNullOrEmpty("MesghalPercent") && double.TryParse(data["MesghalPercent"]!.ToString(), out double _mp))
                MesghalPercent = _mp;

            if (!data.IsNullOrEmpty("IsActive") && bool.TryParse(data["IsActive"]!.ToString(), out bool _iA))
                IsActive = _iA;

            if (!data.IsNullOrEmpty("Currency"))
                Currency = data["Currency"].ToString();

            if (!data.IsNullOrEmpty("SymbolColor"))
                SymbolColor = data["SymbolColor"].ToString();
        }
    }
