/*
 * Defines the dbo.ObjectsInfo view, stored in ModelScript as a CREATE VIEW statement built with a
 * StringBuilder. The view returns the dbo.Objects columns together with type and category values
 * looked up from dbo.ObjectTypes and dbo.ObjectCategories. The procedure in SpSelectObjectsModel
 * selects from this view by column name, so names it reads, such as ObjectTypeName, ObjectOrder
 * and Deleted, must stay in this SELECT list.
 */
using System.Text;

public class ObjectsInfoModel : PlatformModel
{

    public ObjectsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ObjectsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE VIEW dbo.ObjectsInfo");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        dbo.Objects.ObjectId, dbo.Objects.ObjectParent, dbo.Objects.ObjectType, dbo.Objects.ObjectModel, dbo.Objects.ObjectName, dbo.Objects.ObjectTitle, dbo.Objects.ObjectParam, dbo.Objects.ObjectQuery, ");
        builder.AppendLine("                         dbo.Objects.ObjectValue, dbo.Objects.ObjectImg, dbo.Objects.ObjectContent, dbo.Objects.ObjectNote, dbo.Objects.ObjectUrl, dbo.Objects.ObjectNormal, dbo.Objects.ObjectSystem, dbo.Objects.ObjectBase, ");
        builder.AppendLine("                         dbo.Objects.ObjectDevelop, dbo.Objects.ObjectAdmin, dbo.Objects.ObjectHidden, dbo.Objects.ObjectTools, dbo.Objects.ObjectObject, dbo.Objects.ObjectNotification, dbo.Objects.ObjectSearch, dbo.Objects.ObjectSiteMap, ");
        builder.AppendLine("                         dbo.Objects.ObjectSpecial, dbo.Objects.ShowThemes, dbo.Objects.ShowPage, dbo.Objects.UpdateDate, dbo.Objects.ObjectOrder, dbo.Objects.Deleted, dbo.Objects.ObjectThemes, dbo.Objects.ObjectCss, ");
        builder.AppendLine("                         dbo.Objects.ObjectJava, dbo.Objects.ObjectLock, dbo.ObjectTypes.ObjectTypeId, dbo.ObjectTypes.ObjectTypeName, dbo.Objects.ObjectCache, dbo.Objects.ObjectTheme, dbo.Objects.ProgramId, dbo.Objects.ObjectOption, ");
        builder.AppendLine("                         dbo.Objects.ObjectWidget, dbo.Objects.ObjectPlatform, dbo.Objects.ObjectHelpType, dbo.Objects.ObjectHelp, dbo.Objects.ObjectBoardingType, dbo.Objects.ObjectBoarding, dbo.Objects.ObjectDebug, ");
        builder.AppendLine("                         dbo.Objects.ObjectSecurity, dbo.Objects.ObjectCode, dbo.Objects.ObjectStructure, dbo.Objects.ObjectCategory, dbo.Objects.ObjectGlobal, dbo.Objects.ObjectStatus, dbo.Objects.ObjectSecure, dbo.Objects.ObjectHash, ");
        builder.AppendLine("                         dbo.Objects.ObjectTrust, dbo.Objects.ObjectTag, dbo.ObjectCategories.CategoryCode, dbo.ObjectCategories.CategoryName, dbo.ObjectCategories.CategoryTitle");
        // Both joins are LEFT OUTER, so an object whose ObjectCategory or ObjectType has no match
        // still appears. Its CategoryCode, CategoryName and CategoryTitle, or its ObjectTypeId and
        // ObjectTypeName, are then NULL. For example, an object with ObjectType 7 and no
        // ObjectTypes row with id 7 comes back with a NULL ObjectTypeName.
        builder.AppendLine("FROM            dbo.Objects LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.ObjectCategories ON dbo.Objects.ObjectCategory = dbo.ObjectCategories.ObjectCategoryId LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.ObjectTypes ON dbo.Objects.ObjectType = dbo.ObjectTypes.ObjectTypeId");
        builder.AppendLine("");

        ModelScript = builder.ToString();
    }
}
