using System;
using System.Text.Json.Serialization;
using System.Web;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

#if Backend
using SmartPlatform.Models;
using SmartPlatform.Communicator.HttpApi;
#endif

public class ApplicationInfo: Disposable, ICompare<ApplicationInfo> {
  public int ApplicationId { get; set;}
  [Equal]
  public string ApplicationCode { get; set; }
  [Equal]
  public string ApplicationName { get; set; }
  [Equal]
  public string ApplicationTitle { get; set; }
  [Equal]
  public string ApplicationSlogon { get; set; }
  [Equal]
  public string ApplicationVersion { get; set; } = "1.00.00";
  [LoadIgnore]
  public ApplicationManifests Manifests { get; set; }
  [LoadIgnore, JsonIgnore]
  public ApplicationIcons Icons { get; set; }
  [LoadIgnore, JsonIgnore]
  public ApplicationParameters Parameters { get; set; }
  [LoadIgnore, JsonIgnore]
  public ApplicationClasses Classes { get; set; } = new ApplicationClasses();
  [LoadIgnore, JsonIgnore]
  public ApplicationRoles Roles { get; set; } = new ApplicationRoles();
  [LoadIgnore, JsonIgnore]
  public ApplicationStarts Starts { get; set; }
  [LoadIgnore, JsonIgnore]
  public AdvObjectCategories ObjectCategories { get; set; }
  [LoadIgnore, JsonIgnore]
  public AdvObjectTags ObjectTags { get; set; }
  [LoadIgnore, JsonIgnore]
  public ApplicationPermissions Permissions { get; set; } = new ApplicationPermissions();
  [LoadIgnore, JsonIgnore]
  public FunctionList Functions { get; set; } = new FunctionList();
  [LoadIgnore, JsonIgnore]
  public ApplicationBegins Begins { get; set; } = new ApplicationBegins();
  [LoadIgnore, JsonIgnore]
  public ApplicationSettings Settings = new ApplicationSettings();

  public ApplicationInfo() { }

  public ApplicationInfo(JsonList Base) {
    if (Base != null) Load(Base);
  }

  public bool Load(AdvUser User, RunOption RunOption, JsonList Base) {
    if (Base != null) {
      if (!Base.IsNull("Classes") && Base["Classes"].Items != null) {
        if (Classes == null) Classes = new ApplicationClasses(); else Classes.Clear();
        foreach (JsonItem Json in Base["Classes"].Items) {
          if (Json.Items != null) {
            ApplicationClass Class = new ApplicationClass(Json.Items);
            ApplicationClass ApplicationClass = ApplicationClassHandler.GetByCode(User, RunOption, Class.ClassCode);
            if (ApplicationClass != null) Class.ApplicationClassId = ApplicationClass.ApplicationClassId; else Class.ApplicationClassId = 0;
            Classes.Add(Class);
          }
        }
      }

      if (!Base.IsNull("Roles") && Base["Roles"].Items != null) {
        if (Roles == null) Roles = new ApplicationRoles(); else Roles.Clear();
        foreach (JsonItem Json in Base["Roles"].Items) {
          if (Json.Items != null) {
            ApplicationRole Role = new ApplicationRole(Json.Items);
            ApplicationRole ApplicationRole = ApplicationRoleHandler.GetByCode(User, RunOption, Role.RoleCode);
            if (ApplicationRole != null) Role.ApplicationRoleId = ApplicationRole.ApplicationRoleId; else Role.ApplicationRoleId = 0;
            Roles.Add(Role);
          }
        }
      }

      if (!Base.IsNull("Functions") && Base["Functions"].Items != null) {
        if (Functions == null) Functions = new FunctionList(); else Functions.Clear();
        foreach (JsonItem Json in Base["Functions"].Items) {
          if (Json.Items != null) {
            Function Function = new Function(Json.Items);
            Function ApplicationFunction = ApplicationFunctionHandler.GetByCode(User, RunOption, Function.FunctionCode);
            if (ApplicationFunction != null) Function.ApplicationFunctionId = ApplicationFunction.ApplicationFunctionId; else Function.ApplicationFunctionId = 0;
            Functions.Add(FunctionSource.Database, Function);
          }
        }
      }
      if (!Base.IsNull("Begins") && Base["Begins"].Items != null) {
        if (Begins == null) Begins = new ApplicationBegins(); else Begins.Clear();
        foreach (JsonItem Json in Base["Begins"].Items) {
          if (Json.Items != null) {
            ApplicationBegin Begin = new ApplicationBegin(Json.Items);
            ApplicationBegin ApplicationBegin = ApplicationBeginHandler.GetByCode(User, RunOption, Begin.BeginCode);
            if (ApplicationBegin != null) Begin.ApplicationBeginId = ApplicationBegin.ApplicationBeginId; else Begin.ApplicationBeginId = 0;
            Begins.Add(Begin);
          }
        }
      }
      if (!Base.IsNull("Starts") && Base["Starts"].Items != null) {
        if (Starts == null) Starts = new ApplicationStarts(); else Starts.Clear();
        foreach (JsonItem Json in Base["Starts"].Items) {
          if (Json.Items != null) {
            ApplicationStart Start = new ApplicationStart(Json.Items);
            ApplicationStart ApplicationStart = ApplicationStartHandler.GetByCode(User, RunOption, Start.StartCode);
            if (ApplicationStart != null) Start.ApplicationStartId = ApplicationStart.ApplicationStartId; else Start.ApplicationStartId = 0;
            Starts.Add(Start);
          }
        }
      }
      if (!Base.IsNull("Settings") && Base["Settings"].Items != null) {
        if (Settings == null) Settings = new ApplicationSettings(); else Settings.Clear();
        foreach (JsonItem Json in Base["Settings"].Items) {
          if (Json.Items != null) {
            ApplicationSetting Setting = new ApplicationSetting(Json.Items);
            ApplicationSetting ApplicationSetting = ApplicationSettingHandler.GetByCode(User, RunOption, Setting.SettingCode);
            if (ApplicationSetting != null) Setting.ApplicationSettingId = ApplicationSetting.ApplicationSettingId; else Setting.ApplicationSettingId = 0;
            Settings.Add(Setting);
          }
        }
      }
      if (!Base.IsNull("Manifests") && Base["Manifests"].Items != null) {
        if (Manifests == null) Manifests = new ApplicationManifests(); else Manifests.Clear();
        foreach (JsonItem Json in Base["Manifests"].Items) {
          if (Json.Items != null) {
            ApplicationManifest Manifest = new ApplicationManifest(Json.Items);
            ApplicationManifest ApplicationManifest = ApplicationManifestHandler.GetByCode(User, RunOption, Manifest.ManifestCode);
            if (ApplicationManifest != null) Manifest.ApplicationManifestId = ApplicationManifest.ApplicationManifestId; else Manifest.ApplicationManifestId = 0;
            Manifests.Add(Manifest);
          }
        }
      }
      if (!Base.IsNull("Icons") && Base["Icons"].Items != null) {
        if (Icons == null) Icons = new ApplicationIcons(); else Icons.Clear();
        foreach (JsonItem Json in Base["Icons"].Items) {
          if (Json.Items != null) {
            ApplicationIcon Icon = new ApplicationIcon(Json.Items);
            ApplicationIcon ApplicationIcon = ApplicationIconHandler.GetByCode(User, RunOption, Icon.IconCode);
            if (ApplicationIcon != null) Icon.ApplicationIconId = ApplicationIcon.ApplicationIconId; else Icon.ApplicationIconId = 0;
            Icons.Add(Icon);
          }
        }
      }
      if (!Base.IsNull("Parameters") && Base["Parameters"].Items != null) {
        if (Parameters == null) Parameters = new ApplicationParameters(); else Parameters.Clear();
        foreach (JsonItem Json in Base["Parameters"].Items) {
          if (Json.Items != null) {
            ApplicationParameter Parameter = new ApplicationParameter(Json.Items);
            ApplicationParameter ApplicationParameter = ApplicationParameterHandler.GetByCode(User, RunOption, Parameter.ParameterCode);
            if (ApplicationParameter != null) Parameter.ApplicationParameterId = ApplicationParameter.ApplicationParameterId; else Parameter.ApplicationParameterId = 0;
            Parameters.Add(Parameter);
          }
        }
      }
      if (!Base.IsNull("ObjectCategories") && Base["ObjectCategories"].Items != null) {
        if (ObjectCategories == null) ObjectCategories = new AdvObjectCategories(); else ObjectCategories.Clear();
        foreach (JsonItem Json in Base["ObjectCategories"].Items) {
          if (Json.Items != null) {
            AdvObjectCategory Category = new AdvObjectCategory(Json.Items);
            AdvObjectCategory ObjectCategory = ObjectCategoryHandler.GetByCode(User, RunOption, Category.CategoryCode);
            if (ObjectCategory != null) Category.ObjectCategoryId = ObjectCategory.ObjectCategoryId; else Category.ObjectCategoryId = 0;
            ObjectCategories.Add(Category);
          }
        }
      }
      if (!Base.IsNull("ObjectTags") && Base["ObjectTags"].Items != null) {
        if (ObjectTags == null) ObjectTags = new AdvObjectTags(); else ObjectTags.Clear();
        foreach (JsonItem Json in Base["ObjectTags"].Items) {
          if (Json.Items != null) {
            AdvObjectTag Tag = new AdvObjectTag(Json.Items);
            AdvObjectTag ObjectTag = ObjectTagHandler.GetByCode(User, RunOption, Tag.TagCode);
            if (ObjectTag != null) Tag.ObjectTagId = ObjectTag.ObjectTagId; else Tag.ObjectTagId = 0;
            ObjectTags.Add(Tag);
          }
        }
      }
      if (!Base.IsNull("Permissions") && Base["Permissions"].Items != null) {
        if (Permissions == null) Permissions = new ApplicationPermissions(); else Permissions.Clear();
        foreach (JsonItem Json in Base["Permissions"].Items) {
          if (Json.Items != null) {
            ApplicationPermission Permission = new ApplicationPermission(User, RunOption, Json.Items);
            ApplicationPermission ApplicationPermission = ApplicationPermissionHandler.GetByCode(User, RunOption, Permission.PermissionCode);
            if (ApplicationPermission != null) Permission.ApplicationPermissionId = ApplicationPermission.ApplicationPermissionId; else Permission.ApplicationPermissionId = 0;
            Permissions.Add(Permission);
          }
        }
      }
      return true;
    }
    return false;
  }

  public override Json ToJson() {
    Json result = new Json();
    JsonItem ApplicationNode = result.Add("Application", "");
    ApplicationNode.Type = DataType.Object;
    ApplicationNode.Items = new JsonArray();
    ApplicationNode.Items.Add("ApplicationCode", ApplicationCode);
    ApplicationNode.Items.Add("ApplicationName", ApplicationName);
    ApplicationNode.Items.Add("ApplicationVersion", ApplicationVersion);
    ApplicationNode.Items.Add("ApplicationTitle", ApplicationTitle);
    ApplicationNode.Items.Add("ApplicationSlogon", ApplicationSlogon);
    if (Classes != null && Classes.Count > 0) {
      JsonItem ClassesNode = result.Add("Classes", "");
      ClassesNode.Type = DataType.List;
      ClassesNode.Items = new JsonArray();
      foreach (ApplicationClass Item in Classes) {
        JsonItem Node = ClassesNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Roles != null && Roles.Count > 0) {
      JsonItem RolesNode = result.Add("Roles", "");
      RolesNode.Type = DataType.List;
      RolesNode.Items = new JsonArray();
      foreach (ApplicationRole Item in Roles) {
        JsonItem Node = RolesNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Functions != null && Functions.Count > 0) {
      JsonItem FunctionsNode = result.Add("Functions", "");
      FunctionsNode.Type = DataType.List;
      FunctionsNode.Items = new JsonArray();
      foreach (Function Item in Functions) {
        JsonItem Node = FunctionsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Begins != null && Begins.Count > 0) {
      JsonItem BeginsNode = result.Add("Begins", "");
      BeginsNode.Type = DataType.List;
      BeginsNode.Items = new JsonArray();
      foreach (ApplicationBegin Item in Begins) {
        JsonItem Node = BeginsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Starts != null && Starts.Count > 0) {
      JsonItem StartsNode = result.Add("Starts", "");
      StartsNode.Type = DataType.List;
      StartsNode.Items = new JsonArray();
      foreach (ApplicationStart Item in Starts) {
        JsonItem Node = StartsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Settings != null && Settings.Count > 0) {
      JsonItem SettingsNode = result.Add("Settings", "");
      SettingsNode.Type = DataType.List;
      SettingsNode.Items = new JsonArray();
      foreach (ApplicationSetting Item in Settings) {
        JsonItem Node = SettingsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Manifests != null && Manifests.Count > 0) {
      JsonItem ManifestsNode = result.Add("Manifests", "");
      ManifestsNode.Type = DataType.List;
      ManifestsNode.Items = new JsonArray();
      foreach (ApplicationManifest Item in Manifests) {
        JsonItem Node = ManifestsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Icons != null && Icons.Count > 0) {
      JsonItem IconsNode = result.Add("Icons", "");
      IconsNode.Type = DataType.List;
      IconsNode.Items = new JsonArray();
      foreach (BaseIcon Item in Icons) {
        JsonItem Node = IconsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Parameters != null && Parameters.Count > 0) {
      JsonItem ParametersNode = result.Add("Parameters", "");
      ParametersNode.Type = DataType.List;
      ParametersNode.Items = new JsonArray();
      foreach (ApplicationParameter Item in Parameters) {
        JsonItem Node = ParametersNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (ObjectCategories != null && ObjectCategories.Count > 0) {
      JsonItem ObjectCategoriesNode = result.Add("ObjectCategories", "");
      ObjectCategoriesNode.Type = DataType.List;
      ObjectCategoriesNode.Items = new JsonArray();
      foreach (AdvObjectCategory Item in ObjectCategories) {
        JsonItem Node = ObjectCategoriesNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (ObjectTags != null && ObjectTags.Count > 0) {
      JsonItem TagsNode = result.Add("ObjectTags", "");
      TagsNode.Type = DataType.List;
      TagsNode.Items = new JsonArray();
      foreach (AdvObjectTag Item in ObjectTags) {
        JsonItem Node = TagsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    if (Permissions != null && Permissions.Count > 0) {
      JsonItem PermissionsNode = result.Add("Permissions", "");
      PermissionsNode.Type = DataType.List;
      PermissionsNode.Items = new JsonArray();
      foreach (ApplicationPermission Item in Permissions) {
        JsonItem Node = PermissionsNode.Items.Append("", "");
        Node.Type = DataType.Object;
        Node.Items = Item.ToJson().ToArray();
      }
    }
    return result;
  }

  public AdvData ToData(AdvUser User, RunOption RunOption) {
    AdvData result = new AdvData();
    try {
      AdvDataRow Row = new AdvDataRow();
      Row.Add("ApplicationCode", ApplicationCode);
      Row.Add("ApplicationName", ApplicationName);
      Row.Add("ApplicationVersion", ApplicationVersion);
      Row.Add("ApplicationTitle", ApplicationTitle);
      Row.Add("ApplicationSlogon", ApplicationSlogon);
      result.Table.Add(Row);
      result.SqlResult.ResultType = ResultType.Success;
    } catch (Exception Exception) {
      Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData, null), Exception.Message);
      result.SqlResult = new SqlResult(ResultType.Error, -1, Exception.Message);
    }
    return result;
  }

  public AdvCompare Equals(ApplicationInfo other) {
    if (other != null) {
      AdvCompare Compare = new AdvCompare(this, other);
      if (Classes != null) Compare.Append(Classes.Equals(other.Classes));
      if (Roles != null) Compare.Append(Roles.Equals(other.Roles));
      if (Functions != null) Compare.Append(Functions.Equals(other.Functions));
      if (Begins != null) Compare.Append(Begins.Equals(other.Begins));
      if (Starts != null) Compare.Append(Starts.Equals(other.Starts));
      if (Settings != null) Compare.Append(Settings.Equals(other.Settings));
      if (Manifests != null) Compare.Append(Manifests.Equals(other.Manifests));
      if (Icons != null) Compare.Append(Icons.Equals(other.Icons));
      if (Parameters != null) Compare.Append(Parameters.Equals(other.Parameters));
      if (ObjectCategories != null) Compare.Append(ObjectCategories.Equals(other.ObjectCategories));
      if (ObjectTags != null) Compare.Append(ObjectTags.Equals(other.ObjectTags));
      return Compare;
    }
    return new AdvCompare();
  }

  protected override void Dispose(bool disposing) {
    if (!disposed) {
				disposed = true;
    }
    base.Dispose(true);
  }
}

public class ApplicationOption {
  public bool IsShowLogs {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppShowLogs))
        return Code.CheckBoolean(Application.Settings.Get(SettingBase.AppShowLogs).ToString());
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppShowLogs))
        return Code.CheckBoolean(Application.AppSettings.Get(SettingBase.AppShowLogs).ToString());
      return false;
    }
  }

  public string ReleasePath {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.ReleasePath))
        return Application.Settings.Get(SettingBase.ReleasePath).ToString();
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.ReleasePath))
        return Application.AppSettings.Get(SettingBase.ReleasePath).ToString();
      return String.Empty;
    }
  }

  public string LanguageDirectory {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppLanguageDirectory))
        return Application.Settings.Get(SettingBase.AppLanguageDirectory).ToString();
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppLanguageDirectory))
        return Application.AppSettings.Get(SettingBase.AppLanguageDirectory).ToString();
      return String.Empty;
    }
  }

  public string Upload {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppUpload))
        return Application.Settings.Get(SettingBase.AppUpload).ToString();
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppUpload))
        return Application.AppSettings.Get(SettingBase.AppUpload).ToString();
      return String.Empty;
    }
  }

  public bool IsShowCaptcha {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppIsShowCaptcha))
        return Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsShowCaptcha).ToString());
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppIsShowCaptcha))
        return Code.CheckBoolean(Application.AppSettings.Get(SettingBase.AppIsShowCaptcha).ToString());
      return true;
    }
  }

  public string Plugins {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppPlugins))
        return Application.Settings.Get(SettingBase.AppPlugins).SettingValue;
      else if (!Application.AppSettings.IsNullOrEmpty(PlatformSettingBase.AppPlugins))
        return Application.AppSettings.Get(PlatformSettingBase.AppPlugins).SettingValue;
      return String.Empty;
    }
  }

  public bool WebServiceActive {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceActive))
        return Code.CheckBoolean(Application.Settings.Get(SettingBase.AppWebServiceActive).SettingValue);
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppWebServiceActive))
        return Code.CheckBoolean(Application.AppSettings.Get(SettingBase.AppWebServiceActive).SettingValue);
      return false;
    }
  }
  
  public string WebServiceUrl {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceUrl))
        return Application.Settings.Get(SettingBase.AppWebServiceUrl).SettingValue;
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppWebServiceUrl))
        return Application.AppSettings.Get(SettingBase.AppWebServiceUrl).SettingValue;
      return "";
    }
  }

  public bool WebAppActive {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebAppActive))
        return Code.CheckBoolean(Application.Settings.Get(SettingBase.AppWebAppActive).SettingValue);
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppWebAppActive))
        return Code.CheckBoolean(Application.AppSettings.Get(SettingBase.AppWebAppActive).SettingValue);
      return false;
    }
  }
  
  public string WebAppUrl {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebAppUrl))
        return Application.Settings.Get(SettingBase.AppWebAppUrl).SettingValue;
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppWebAppUrl))
        return Application.AppSettings.Get(SettingBase.AppWebAppUrl).SettingValue;
      return "";
    }
  }

  public bool SaveLastPage {
    get {
      if (!Application.Settings.IsNullOrEmpty(SettingBase.AppSaveLastPage))
        return Code.CheckBoolean(Application.Settings.Get(SettingBase.AppSaveLastPage).SettingValue);
      else if (!Application.AppSettings.IsNullOrEmpty(SettingBase.AppSaveLastPage))
        return Code.CheckBoolean(Application.AppSettings.Get(SettingBase.AppSaveLastPage).SettingValue);
      return false;
    }
  }
}
