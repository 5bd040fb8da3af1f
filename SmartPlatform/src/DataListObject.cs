/*
 * Registers four named data-list sources that return rows about a single platform object: its user
 * settings, help entries, permission items or policies. The help, permission and policy handlers
 * resolve the object id the same way. They start from the current run's object and let request
 * parameters override it. When that id ends up as zero, they return BadRequest with the not-found
 * message. GetObject supplies the name-to-id lookup used in that resolution, and Initial must run
 * before DataList can serve these names.
 */
using System;
using System.Web;


internal static class DataListObject
{
    /// <summary>
    /// Maps each list name to its handler; all four share the five-parameter list signature, and
    /// none of them reads SqlPaging or DataRow.
    /// </summary>
    public static void Initial()
    {
        DataList.Add("ObjectHelp", ObjectHelpToDataList);
        DataList.Add("ObjectSetting", SettingToDataList);
        DataList.Add("ObjectPermission", ObjectPermissionToDataList);
        DataList.Add("ObjectPolicy", ObjectPolicyToDataList);
    }
    private static AdvData SettingToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Without a current object there is nothing to read settings from, so the request is
        // answered as BadRequest.
        if (RunOption.Object != null)
        {
            return RunOption.Object.UserSetting.ToData(User, RunOption);
        }
        return new AdvData(ResultType.BadRequest, -1, User.Message(Messages.ErrorNotFindItem));
    }
    /// <summary>
    /// Looks an object up by name within the user's current program and returns its ObjectId. It
    /// returns 0 when no row comes back or the ObjectId column does not parse as an integer, and
    /// callers treat 0 as not found. The using block disposes the result set before returning.
    /// </summary>
    private static int GetObject(AdvUser User, RunOption RunOption, string ObjectName)
    {
        using (AdvData _Data = ObjectHandler.GetByName(User, RunOption, User.ProgramId, ObjectName))
        {
            if (_Data.Read() && int.TryParse(_Data["ObjectId"].ToString(), out int _ObjectId))
            {
                return _ObjectId;
            }
        }
        return 0;
    }
    private static AdvData ObjectHelpToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        int _ObjectId = 0;
        if (RunOption.Object != null)
        {
            _ObjectId = RunOption.Object.ObjectId;

        }
        // Param1, the first positional argument, wins over a named ObjectId, and either one
        // replaces the current object's id; a value that fails to parse is skipped rather than
        // zeroing the id.
        if (!BaseDetail.IsNullOrEmpty("Param1") && int.TryParse(BaseDetail["Param1"].ToString(), out int _Param1))
        {
            _ObjectId = _Param1;
        }
        else if (!BaseDetail.IsNullOrEmpty("ObjectId") && int.TryParse(BaseDetail["ObjectId"].ToString(), out int _Param))
        {
            _ObjectId = _Param;
        }
        // A given ObjectName overrides every id chosen above, even when the lookup fails: Param1
        // "12" with an unknown ObjectName yields 0 and so a BadRequest.
        if (!BaseDetail.IsNullOrEmpty("ObjectName"))
        {
            _ObjectId = GetObject(User, RunOption, BaseDetail["ObjectName"].ToString());
        }

        if (_ObjectId != 0)
        {
            string _Param = string.Empty;
            // Help types come from Param2 or else HelpType, written as pipe-separated enum names.
            if (!BaseDetail.IsNullOrEmpty("Param2"))
            {
                _Param = BaseDetail["Param2"].ToString();
            }
            else if (!BaseDetail.IsNullOrEmpty("HelpType"))
            {
                _Param = BaseDetail["HelpType"].ToString();
            }

            AdvObjectHelpType[] _HelpType;
            if (!string.IsNullOrEmpty(_Param))
            {
                string[] _S = _Param.Split('|');
                _HelpType = new AdvObjectHelpType[_S.Length];
                // The array keeps one slot per token, and a token Enum.TryParse rejects leaves its
                // slot at the enum's default value. So "X|unknown", with X a valid name, gives two
                // entries, the second being the default. Enum.TryParse is case-sensitive here and
                // also accepts numeric strings.
                for (int _I = 0; _I < _S.Length; _I++)
                {
                    if (Enum.TryParse(_S[_I], out AdvObjectHelpType _Help))
                    {
                        _HelpType[_I] = _Help;
                    }
                }
            }
            else
            {
                // With no help type given, an empty array is passed on to ObjectHelpHandler.Loads.
                _HelpType = new AdvObjectHelpType[0];
            }

            return ObjectHelpHandler.Loads(User, RunOption, _ObjectId, _HelpType);
        }

        return new AdvData(ResultType.BadRequest, -1, User.Message(Messages.ErrorNotFindItem));
    }
    private static AdvData ObjectPermissionToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Resolves the object id exactly as ObjectHelpToDataList does: current object, then Param1
        // or ObjectId, then ObjectName.
        int _ObjectId = 0;
        if (RunOption.Object != null)
        {
            _ObjectId = RunOption.Object.ObjectId;

        }
        if (!BaseDetail.IsNullOrEmpty("Param1") && int.TryParse(BaseDetail["Param1"].ToString(), out int _Param1))
        {
            _ObjectId = _Param1;
        }
        else if (!BaseDetail.IsNullOrEmpty("ObjectId") && int.TryParse(BaseDetail["ObjectId"].ToString(), out int _Param))
        {
            _ObjectId = _Param;
        }

        if (!BaseDetail.IsNullOrEmpty("ObjectName"))
        {
            _ObjectId = GetObject(User, RunOption, BaseDetail["ObjectName"].ToString());
        }
        if (_ObjectId != 0)
        {
            ProgramPermissionItems _Items = ProgramPermissionItemHandler.Opens(User, RunOption, _ObjectId);
            AdvData _Data = new AdvData();
            try
            {
                int _N = 0;

                // Row numbers come from _N, which advances only for non-null items, so the rows
                // stay numbered consecutively from 0.
                foreach (ProgramPermissionItem _Item in _Items)
                {
                    if (_Item != null)
                    {
                        AdvDataRow _Row = _Item.ToData(_N++);
                        // Items with a ProgramPermissionId of 0 get no PermissionName or
                        // PermissionTitle columns; items whose permission row is missing get both
                        // filled with the not-found message instead.
                        if (_Item.ProgramPermissionId != 0)
                        {
                            // Each permission lookup is disposed as soon as its two columns have
                            // been copied onto the row.
                            using (AdvData _Dx = ProgramPermissionHandler.Load(User, RunOption, _Item.ProgramPermissionId))
                            {
                                if (_Dx.Read())
                                {
                                    _Row.Add("PermissionName", _Dx["PermissionName"].ToString());
                                    _Row.Add("PermissionTitle", _Dx["PermissionTitle"].ToString());
                                }
                                else
                                {
                                    _Row.Add("PermissionName", User.Message(Messages.ErrorNotFindItem));
                                    _Row.Add("PermissionTitle", User.Message(Messages.ErrorNotFindItem));
                                }
                            }
                        }
                        _Data.Table.Add(_Row);
                    }
                }
                _Data.SqlResult = new SqlResult(ResultType.Successfully, "");
                return _Data;
            }
            catch (Exception ex)
            {
                // Any exception while loading items or building rows becomes a BadRequest carrying
                // the exception text.
                return new AdvData(ResultType.BadRequest, -1, ex.Message);
            }
        }

        return new AdvData(ResultType.BadRequest, -1, User.Message(Messages.ErrorNotFindItem));
    }
    private static AdvData ObjectPolicyToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Same id resolution as the help and permission handlers.
        int _ObjectId = 0;
        if (RunOption.Object != null)
        {
            _ObjectId = RunOption.Object.ObjectId;

        }
        if (!BaseDetail.IsNullOrEmpty("Param1") && int.TryParse(BaseDetail["Param1"].ToString(), out int _Param1))
        {
            _ObjectId = _Param1;
        }
        else if (!BaseDetail.IsNullOrEmpty("ObjectId") && int.TryParse(BaseDetail["ObjectId"].ToString(), out int _Param))
        {
            _ObjectId = _Param;
        }
        if (!BaseDetail.IsNullOrEmpty("ObjectName"))
        {
            _ObjectId = GetObject(User, RunOption, BaseDetail["ObjectName"].ToString());
        }

        if (_ObjectId != 0)
        {
            try
            {
                AdvData _Data = new AdvData();
                using (ProgramPolicies _Items = ProgramPolicyHandler.LoadByObject(User, RunOption, _ObjectId))
                {
                    int _N = 0;
                    // Program policy rows come first. The user policy loop below appends to the
                    // same Table and restarts _N at 0, so row numbers repeat across the two
                    // groups.
                    foreach (ProgramPolicy _Item in _Items)
                    {
                        AdvDataRow _Row = _Item.ToData(_N++);
                        _Data.Table.Add(_Row);
                    }
                }
                // A separate table, created with the arguments 1 and 0, is added to Tables after
                // both loops.
                AdvDataTable _Table = new AdvDataTable(1, 0);
                using (UserPolicies _Items = UserPolicyHandler.LoadByObject(User, RunOption, _ObjectId))
                {
                    int _N = 0;
                    foreach (UserPolicy _Item in _Items)
                    {
                        AdvDataRow _Row = _Item.ToData(_N++);
                        _Data.Table.Add(_Row);
                    }
                }
                _Data.Tables.Add(_Table);

                _Data.SqlResult = new SqlResult(ResultType.Successfully, "");
                return _Data;
            }
            catch (Exception _Ex)
            {
                // Unlike the permission handler, failures here report InternalServerError rather
                // than BadRequest.
                return new AdvData(ResultType.InternalServerError, -1, _Ex.Message);
            }
        }
        return new AdvData(ResultType.BadRequest, -1, User.Message(Messages.ErrorNotFindItem));
    }
}
