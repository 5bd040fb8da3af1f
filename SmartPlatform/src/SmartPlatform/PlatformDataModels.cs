/*
 * Keeps one process-wide registry of model definitions in the static Items collection; each
 * definition carries a type, schema, name and creation script. Initial builds every known model
 * with its parameterless constructor and appends it through Add, and the IsInitial guard makes
 * that happen once. Readers then use GetByName for a single model, GetItems() for the live
 * collection, or GetItems(DataModelType) for a newly built filtered collection. Items and
 * IsInitial are the only shared state. Initial never clears Items, so anything added before it, or
 * left over from a run that failed part way, stays in front of the full list.
 */
using EnumsNET;

namespace SmartPlatform
{
    /// <summary>
    /// Registry of every database object definition the platform knows: tables, views, stored
    /// procedures and functions, held in one shared static collection.
    /// </summary>
    public static class PlatformDataModels
    {
        /// <summary>
        /// The public setter lets outside code reset the guard. Setting it back to false makes the
        /// next Initial append the whole list again on top of the existing entries. Setting it to
        /// true before the first call leaves Items empty unless models are added by hand.
        /// </summary>
        public static bool IsInitial { get; set; } = false;
        /// <summary>
        /// Fills the registry once per process; later calls do nothing while IsInitial stays true.
        /// The check and the flag are not synchronized, so two threads entering together could both
        /// add every model.
        /// </summary>
        public static void Initial()
        {
            // The guard tests only the flag, not Items, so earlier Add calls do not stop the fill.
            // With three models added by hand beforehand, the registry afterwards holds those
            // three followed by the full list.
            if (!IsInitial)
            {
                // Adding order is the order GetItems and GetItems(DataModelType) return, so
                // anything that walks the list to create objects sees tables first, then views,
                // then procedures, then functions.
                Add(new LogsModel());
                Add(new ApplicationModel());
                Add(new ApplicationBeginModel());
                Add(new ApplicationClassModel());
                Add(new ApplicationFunctionModel());
                Add(new ApplicationIconModel());
                Add(new ApplicationManifestModel());
                Add(new ApplicationParameterModel());
                Add(new ApplicationPermissionModel());
                Add(new ApplicationPolicyModel());
                Add(new ApplicationRoleModel());
                Add(new ApplicationSettingModel());
                Add(new ApplicationStartModel());
                Add(new BusinessAuthorizationModel());
                Add(new BusinessBackupModel());
                Add(new BusinessBackupTypeModel());
                Add(new BusinessModel());
                Add(new BusinessBeginModel());
                Add(new BusinessBoardModel());
                Add(new BusinessBoardItemModel());
                Add(new BusinessConnectionModel());
                Add(new BusinessDefaultModel());
                Add(new BusinessFileModel());
                Add(new BusinessIconModel());
                Add(new BusinessManifestModel());
                Add(new BusinessParameterModel());
                Add(new BusinessProgramModel());
                Add(new BusinessRestrictModel());
                Add(new BusinessRewritingModel());
                Add(new BusinessRuleModel());
                Add(new BusinessSettingModel());
                Add(new BusinessStartModel());
                Add(new BusinessStatusModel());
                Add(new BusinessTaskModel());
                Add(new BusinessObjectModel());
                Add(new BusinessObjectItemModel());
                Add(new ObjectCachingModel());
                Add(new ObjectDetailModel());
                Add(new ObjectItemEventModel());
                Add(new ObjectElementItemModel());
                Add(new ObjectElementModel());
                Add(new ObjectElementEventModel());
                Add(new ObjectFilterModel());
                Add(new ObjectCategoryModel());
                Add(new ObjectHelpModel());
                Add(new ObjectMenuModel());
                Add(new ObjectOptionItemModel());
                Add(new ObjectOptionEventModel());
                Add(new ObjectOptionModel());
                Add(new ObjectParameterModel());
                Add(new ObjectRuleModel());               
                Add(new ObjectModel());
                Add(new ObjectSettingModel());             
                Add(new ObjectTagModel());                
                Add(new ObjectTestModel());                              
                Add(new ObjectTypeModel());
                Add(new ObjectHistoryModel());
                Add(new ObjectLogModel());
                Add(new PlatformTableModel());
                Add(new ProgramTableModel());
                Add(new ProgramAccessModel());
                Add(new ProgramBoardModel());
                Add(new ProgramBoardItemModel());
                Add(new ProgramContentModel());
                Add(new ProgramConstitutionModel());
                Add(new ProgramDefaultModel());
                Add(new ProgramDocumentModel());
                Add(new ProgramInitialModel());
                Add(new ProgramMenuModel());
                Add(new ProgramMenuClassModel());
                Add(new ProgramModelItemModel());
                Add(new ProgramModelModel());
                Add(new ProgramModelTypeModel());
                Add(new ProgramParameterModel());
                Add(new ProgramPermissionItemModel());
                Add(new ProgramPermissionRuleModel());
                Add(new ProgramPermissionModel());
                Add(new ProgramPermissionSetModel());
                Add(new ProgramPolicyModel());
                Add(new ProgramSettingsModel());
                Add(new ProgramSettingPageItemModel());
                Add(new ProgramSettingPageModel());
                Add(new ProgramTaskModel());
                Add(new ProgramLogModel());
                Add(new ProgramLogTypeModel());
                Add(new UserAccessModel());
                Add(new UserBoardItemModel());
                Add(new UserBoardModel());
                Add(new UserBusinessModel());
                Add(new UserDefaultModel());
                Add(new UserGroupModel());
                Add(new UserMenuModel());
                Add(new UserMessageModel());
                Add(new UserMessageTagModel());
                Add(new UserNoteModel());
                Add(new UserNoteTagModel());
                Add(new UserNotificationModel());
                Add(new UserPolicyBaseModel());
                Add(new UserPolicyModel());
                Add(new UserProgramModel());
                Add(new UserRequestModel());
                Add(new UserRestrictModel());
                Add(new UserRoleModel());
                Add(new UserRuleModel());
                Add(new UserModel());
                Add(new UserSessionModel());
                Add(new UserSettingModel());
                Add(new UserStartModel());
                Add(new UserTaskItemModel());
                Add(new UserTaskModel());
                Add(new UserTaskLogModel());
                Add(new TaskLogModel());
                Add(new UserTokenModel());
                Add(new NotificationLogModel());                
                Add(new UserLogModel());
                Add(new UserLogTypeModel());
                Add(new WebCountryModel());
                Add(new WebLogBrowserModel());
                Add(new WebLogLanguageModel());
                Add(new WeblogModel());
                Add(new WeblogStatusModel());
                Add(new WebLogTypeModel());
                Add(new WebLogVersionModel());
                Add(new WebRangeModel());
                Add(new SendEmailModel());
                Add(new SendSmsModel());
                Add(new ServiceLogModel());
                Add(new ApplicationPoliciesInfoModel());
                Add(new BusinessBackupsInfoModel());
                Add(new GroupsModel());               
                Add(new ObjectHelpsInfoModel());
                Add(new ObjectLogsInfoModel());
                Add(new ObjectsInfoModel());   
                Add(new ProgramLogsInfoModel());                
                Add(new ProgramPermissionsInfoModel());
                Add(new ProgramPoliciesInfoModel());                    
                Add(new ServiceLogsInfoModel());
                Add(new ProgramAccessInfoModel());
                Add(new UserGroupsInfoModel());
                Add(new UserPolicyBasesInfoModel());
                Add(new UserPoliciesInfoModel());
                Add(new UserRulesInfoModel());
                Add(new UserSessionsInfoModel());
                Add(new UsersInfoModel());
                Add(new BusinessRulesInfoModel());
                Add(new UserRolesInfoModel());
                Add(new WebLogsInfoModel());
                // Each constructor only fills fields. For example, SpSelectProgramMenuClassModel,
                // registered later in this block, sets ModelType to StoreProcedure, ModelSchema to
                // dbo and ModelName to SpSelectProgramMenuClass, and keeps the CREATE PROCEDURE
                // text in ModelScript, so registering that model runs nothing against a database.
                Add(new SpBaseObjectsModel());
                Add(new SpCheckRestrictModel());
                Add(new SpCheckUserModel());
                Add(new SpCheckUserSecurityModel());
                Add(new SpCheckUserSessionModel());
                Add(new SpConfirmFileModel());
                Add(new SpInsertFileModel());
                Add(new SpInsertObjLogsModel());                
                Add(new SpInsertProLogsModel());
                Add(new SpInsertServiceLogsModel());
                Add(new SpInsertSessionModel());
                Add(new SpInsertUserLogsModel());
                Add(new SpInsertUserSessionModel());
                Add(new SpInsertWebLogsModel());
                Add(new SpSaveUserSettingModel());
                Add(new SpSaveWebLogsModel());
                Add(new SpSelectAccessModel());
                Add(new SpSelectBusinessesModel());
                Add(new SpSelectCountryModel());
                Add(new SpSelectGroupModel());
                Add(new SpSelectNextTaskModel());                
                Add(new SpSelectObjectsModel());
                Add(new SpSelectTaskModel());
                Add(new SpSelectUserBusinessModel());
                Add(new SpSelectUserMenuModel());               
                Add(new SpSelectUserObjectModel());
                Add(new SpSelectUserProgramModel());
                Add(new SpSelectUserRulesModel());                               
                Add(new SpSelectUsersModel());
                Add(new SpSelectWebLogStatusModel());
                Add(new SpSelectWebLogTotalModel());
                Add(new SpShowObjectMapModel());
                Add(new SpShowWebLogsModel());
                Add(new SpUpdateObjectModel());
                Add(new SpUpdateSessionModel());     
                Add(new SpSaveUserTaskModel());
                Add(new SpSaveUserTaskItemModel()); 
                
                Add(new SpSelectBusinessModel());
                Add(new SpSelectObjectModel());
                Add(new SpSelectPolicyModel());
                Add(new SpSelectProgramModel());
                Add(new SpSelectProgramMenuModel());
                // This entry's script defines a procedure with five int parameters that returns
                // only non-deleted rows ordered by MenuOrder. None of the parameters has a default
                // and the WHERE clause compares each one by equality, so anything executing it by
                // ModelName has to pass all five.
                Add(new SpSelectProgramMenuClassModel());
                Add(new SpSelectProgramPolicyModel());                
                Add(new SpSelectUserPermissionModel());
                Add(new SpSelectUserPolicyBaseModel());
                Add(new SpSelectUserPolicyModel());

                Add(new FnGetCountryNameModel());
                Add(new FnGetDetailCountModel());
                Add(new FnGetDetailLogModel());
                Add(new FnGetDetailNoteModel());
                Add(new FnGetDetailUserModel());
                Add(new FnGetElementCountModel());
                Add(new FnGetItemCountModel());
                Add(new SpSelectBoardingModel());
                Add(new UserLogsInfoModel());
                Add(new ProgramDocumentsInfoModel());
                Add(new TablesModel());
                Add(new PermissionRulesInfoModel());
                Add(new ProgramStateModel());
                Add(new PermissionsInfoModel());
                Add(new UserPermissionsModel());
                Add(new UserPermissionsInfoModel());
                Add(new SettingPagesModel());
                Add(new SettingPageItemsModel());
                Add(new BoardsModel());
                // This is the last registration before the flag is set. A model meant to exist
                // from start-up needs its own Add inside this guarded block, because Add calls
                // made elsewhere run outside the once-only fill.
                Add(new BoardItemsModel());
                // Set only after every Add has run; if a constructor throws part way, the flag
                // stays false and a retry adds the already registered models again.
                IsInitial = true;
            }
        }

        /// <summary>
        /// Lookup is by the registry's name indexer; what a missing name gives back depends on
        /// PlatformModels, not on this method.
        /// </summary>
        public static BaseModel? GetByName(string Name)
        {
            // The result is typed BaseModel?, while Add takes PlatformModel, so code that needs
            // PlatformModel members such as ModelScript has to cast it. Unlike both GetItems
            // overloads, this method does not test Items for null before indexing it.
            return Items[Name];
        }

        /// <summary>
        /// Adds with no duplicate check here, so calling it for a model already registered by
        /// Initial may leave two entries under one name.
        /// </summary>
        public static void Add(PlatformModel Model)
        {
            // There is no IsInitial check here either. Models added after Initial go to the end of
            // the list, behind every entry Initial registered, and GetItems(DataModelType) returns
            // them last within their type.
            Items.Add(Model);
        }
        /// <summary>
        /// Returns the shared live collection, not a copy; changes made through it alter the
        /// registry for every caller.
        /// </summary>
        public static PlatformModels? GetItems()
        {
            // Items is null only if outside code assigned null to the public field. Otherwise
            // every call hands back the same instance that Add appends to.
            if (Items != null)
                return Items;
            else
            return null;
        }
        /// <summary>
        /// Builds a new collection holding only models of the given type, in registration order. An
        /// unmatched type gives an empty collection, not null.
        /// </summary>
        public static PlatformModels? GetItems(DataModelType ModelType)
        {
            if (Items != null)
            {
                // Each call builds a new collection, so adding to or removing from it leaves the
                // registry unchanged. It holds the same model objects, though, so changing a
                // model's fields through it changes the registered model too.
                var finalResult = new PlatformModels();
                foreach (var item in Items)
                {
                    // Plain equality on the enum value. For example, DataModelType.StoreProcedure
                    // matches SpSelectProgramMenuClassModel because its constructor sets exactly
                    // that type, and models of any other type are skipped.
                    if (item.ModelType == ModelType)
                        finalResult.Add(item);
                }
                // The collection is returned even when nothing matched, so callers can enumerate
                // it without a null check unless Items itself was set to null.
                return finalResult;
            }
            else   
                return null;
        }
        /// <summary>
        /// Public and assignable, so setting it to null makes both GetItems overloads return null.
        /// </summary>
        public static PlatformModels Items = new PlatformModels();
    }
}
