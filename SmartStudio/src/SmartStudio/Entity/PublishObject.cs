/*
 * Returns a Successful result on every call. A ProgramPermissionId in the request is parsed with
 * int.TryParse, so text that is not a number leaves it at 0 without an exception.
 */
using SmartPlatform.Services;

    static class PublishObject
    {
        internal static ActionResult Show(AdvUser User, 
                                          RunOption RunOption, 
                                          Parameters BaseDetail)
        {
            int ProgramPermissionId = 0;

            if (BaseDetail["ProgramPermissionId"] != null)
                int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId); 

            return new ActionResult(ResultType.Successful);
        }
    }
