/// <summary>
/// Saves a UserTask and its items through stored procedures. Save returns a NotValid result with -1
/// for a null task. Otherwise it sends the task fields to SpSaveUserTask, adding TaskStart and
/// TaskEnd only when non-null, and moves on to SaveItems only on success. SaveItems calls
/// SpSaveUserTaskItem once per item, linking each by Task.UserTaskId, and returns the first failing
/// result. When all items succeed, or there are none, it returns the last result marked Success.
/// </summary>
public static class UserTaskControl
{
    public static SqlResult Save(AdvUser User, RunOption RunOption, UserTask Task)
    {
        if (Task != null)
        {
            using (SqlOption _SqlOption = new SqlOption())
            using (DetailList _Detail = new DetailList())
            {
                _Detail.Add("UserTaskId", Task.UserTaskId, FieldType.AutoInc);
                _Detail.Add("UserId", Task.UserId, FieldType.Integer);
                _Detail.Add("TaskCode", Task.TaskCode, FieldType.nvarchar);
                _Detail.Add("TaskName", Task.TaskName, FieldType.nvarchar);
                _Detail.Add("TaskType", (int)Task.TaskType, FieldType.Integer);
                if (Task.TaskStart != null) _Detail.Add("TaskStart", Task.TaskStart, FieldType.DateTime);
                if (Task.TaskEnd != null) _Detail.Add("TaskEnd", Task.TaskEnd, FieldType.DateTime);

                SqlResult _Result = Application.Query.RunPro(User, RunOption, _SqlOption, "SpSaveUserTask", _Detail);
                if (_Result.ResultType == ResultType.Success)
                {
                    return SaveItems(User, RunOption, Task, Task.Items);
                }
                return _Result;
            }
        }
        return new SqlResult((-1), ResultType.NotValid, "Task is Null");
    }

    public static SqlResult SaveItems(AdvUser User, RunOption RunOption, UserTask Task, UserTaskItems TaskItems)
    {
        using (SqlOption _SqlOption = new SqlOption())
        {
            SqlResult _Result = new SqlResult();

            foreach (UserTaskItem item in TaskItems)
            {
                using (DetailList _Detail = new DetailList())
                {
                    _Detail.Add("UserTaskItemId", item.UserTaskItemId, FieldType.AutoInc);
                    _Detail.Add("UserTaskId", Task.UserTaskId, FieldType.Integer);
                    _Detail.Add("ItemName", item.ItemName, FieldType.nvarchar);
                    _Detail.Add("ItemAction", item.ItemAction, FieldType.nvarchar);
                    _Detail.Add("ItemParam", item.ItemParam, FieldType.nvarchar);
                    _Detail.Add("ItemStatus", item.ItemStatus, FieldType.Integer);
                    if (item.ItemStart != null) _Detail.Add("ItemStart", item.ItemStart, FieldType.DateTime);
                    if (item.ItemEnd != null) _Detail.Add("ItemEnd", item.ItemEnd, FieldType.DateTime);

                    _Result = Application.Query.RunPro(User, RunOption, _SqlOption, "SpSaveUserTaskItem", _Detail);
                    if (_Result.ResultType != ResultType.Success)
                    {
                        return _Result;
                    }
                }
            }
            _Result.ResultType = ResultType.Success;
            return _Result;
        }
    }
}
