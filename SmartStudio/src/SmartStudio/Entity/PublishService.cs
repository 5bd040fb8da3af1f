/*
 * Routes requests under the publish service prefix: the check action goes to CheckPublish, and any
 * other action, including none, returns Successful. CheckPublish itself returns Successful for
 * every request.
 */
using SmartPlatform.Services;

    class PublishService
    {
        private static string BaseUrl = "/services/admin/studio/publish/";

        public static ActionResult ServicePublish(AdvUser User,
                                                  RunOption RunOption,
                                                  Parameters BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // An empty action breaks out to the same Successful result that unknown actions
                // get.
                case "": break;
                case "check": return CheckPublish(User, RunOption, BaseDetail);
            }

            return new ActionResult(ResultType.Successful); 
        }

        // CheckPublish
        public static ActionResult CheckPublish(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
           return new ActionResult(ResultType.Successful);
        }
    }
