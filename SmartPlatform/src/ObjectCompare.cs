/*
 * Produces difference reports between two report objects and between two JSON objects.
 * ObjectCompare checks each field of Desc against Base and appends a dash-prefixed field name for
 * every mismatch, so Message lists the differing fields in a fixed order; the title is compared
 * entry by entry through ObjectCompareItems. ObjectCompareDictionary first requires equal item
 * counts, then checks each Desc item against the Base item of the same name, ignoring case. Both
 * leave their outcome in Message, inherited from AdvCompare.
 */
using System;

/// <summary>
/// 報表的項目資料(原資料、比較資料)
/// </summary>
public class ObjectCompare : AdvCompare
{
    /// <summary>
    /// 報表的項目資料(原資料、比較資料)
    /// </summary>
    /// <param name="Base">原資料</param>
    /// <param name="Desc">比較資料</param>
    /// <param name="CheckObjectId">核取報表編號</param>
    public ObjectCompare(AdvObject Base, AdvObject Desc, bool CheckObjectId)
    {
        // A null Desc sets Message to "Null" and skips all checks. Base must not be null, since
        // its fields are read directly.
        if (Desc == null)
        {
            Message = "Null";
            return;
        }
        //------------------------------------
        // 索引值
        ActionResult Result = new ActionResult(ResultType.Successful);
        // With CheckObjectId false, a differing ObjectId is not reported, so objects stored under
        // different ids can still compare equal.
        if (CheckObjectId && Desc.ObjectId != Base.ObjectId)
        {
            // Each mismatch appends its own token, so differing ObjectCode and ObjectName give
            // -ObjectCode then -ObjectName, in check order.
            Result.Append("-ObjectId");
        }
        //------------------------------------
        // 索引值
        if (Desc.ObjectPlatform != Base.ObjectPlatform)
        {
            Result.Append("-ObjectPlatform");
        }
        //------------------------------------
        // 版本代碼
        if (Desc.ProgramId != Base.ProgramId)
        {
            Result.Append("-ProgramId");
        }
        //------------------------------------
        // 版本代碼
        if (Desc.ObjectParent != Base.ObjectParent)
        {
            Result.Append("-ObjectParent");
        }
        //------------------------------------
        // 項目代碼
        if (Desc.ObjectCode != Base.ObjectCode)
        {
            Result.Append("-ObjectCode");
        }
        //------------------------------------
        // 類別編號
        if (Desc.ObjectOptionId != Base.ObjectOptionId)
        {
            Result.Append("-ObjectOptionId");
        }
        //------------------------------------
        // 特殊項目
        if (Desc.ObjectSpecial != Base.ObjectSpecial)
        {
            Result.Append("-ObjectSpecial");
        }
        //------------------------------------
        // 分類編號
        if (Desc.ObjectCategory != Base.ObjectCategory)
        {
            Result.Append("-ObjectCategory");
        }
        //------------------------------------
        // 參數目錄
        if (Desc.ObjectParam != Base.ObjectParam)
        {
            Result.Append("-ObjectParam");
        }
        //------------------------------------
        // 標籤
        if (Desc.ObjectTag != Base.ObjectTag)
        {
            Result.Append("-ObjectTag");
        }
        //------------------------------------
        // 項目名稱
        if (Desc.ObjectName != Base.ObjectName)
        {
            Result.Append("-ObjectName");
        }
        //------------------------------------
        // 項目標題
        if (Base.ObjectTitle.Items != null)
        {
            // When Base's title has entries, the entry lists are compared by ObjectCompareItems,
            // and any message is wrapped as -ObjectTitle(...). Otherwise the two titles are
            // compared as whole strings.
            ObjectCompareItems Temp = new ObjectCompareItems(Base.ObjectTitle.Items, Desc.ObjectTitle.Items);
            if (!string.IsNullOrEmpty(Temp.Message))
            {
                Result.Append("-ObjectTitle(" + Temp.Message + ")");
            }
        }
        else if (Desc.ObjectTitle.ToString() != Base.ObjectTitle.ToString())
        {
            Result.Append("-ObjectTitle");
        }
        //------------------------------------
        // 取得項目
        if (Desc.ObjectQuery != Base.ObjectQuery)
        {
            Result.Append("-ObjectQuery");
        }
        //------------------------------------
        // 項目圖片
        if (Desc.ObjectImg != Base.ObjectImg)
        {
            Result.Append("-ObjectImg");
        }
        //------------------------------------
        // 項目網址
        if (Desc.ObjectUrl != Base.ObjectUrl)
        {
            Result.Append("-ObjectUrl");
        }
        //------------------------------------
        // 項目備註
        if (Desc.ObjectNote != Base.ObjectNote)
        {
            Result.Append("-ObjectNote");
        }
        //------------------------------------
        // 項目內容
        if (Desc.ObjectValue.ToString() != Base.ObjectValue.ToString())
        {
            // ObjectValue is compared through ToString, so two values with the same text count as
            // equal.
            Result.Append("-ObjectValue");
        }
        //------------------------------------
        // 快取內容
        if (Desc.ObjectCache != Base.ObjectCache)
        {
            Result.Append("-ObjectCache");
        }
        //------------------------------------
        // 項目類型
        if (Desc.ObjectType != Base.ObjectType)
        {
            Result.Append("-ObjectType");
        }
        //------------------------------------
        // 項目型號
        if (Desc.ObjectModel != Base.ObjectModel)
        {
            Result.Append("-ObjectModel");
        }
        //------------------------------------
        // 項目結構
        if (Desc.ObjectStructure != Base.ObjectStructure)
        {
            Result.Append("-ObjectStructure");
        }
        //------------------------------------
        // 項目指令
        if (Desc.ObjectJava != Base.ObjectJava)
        {
            Result.Append("-ObjectJava");
        }
        //------------------------------------
        // 項目樣板
        if (Desc.ObjectCss != Base.ObjectCss)
        {
            Result.Append("-ObjectCss");
        }
        //------------------------------------
        // 項目主題
        if (Desc.ObjectThemes != Base.ObjectThemes)
        {
            Result.Append("-ObjectThemes");
        }
        //------------------------------------
        // 項目內容
        if (Desc.ObjectTheme != Base.ObjectTheme)
        {
            Result.Append("-ObjectTheme");
        }
        //------------------------------------
        // 項目內容
        if (Desc.ObjectContent != Base.ObjectContent)
        {
            Result.Append("-ObjectContent");
        }
        //------------------------------------
        // 項目鎖定
        if (Desc.ObjectLock != Base.ObjectLock)
        {
            Result.Append("-ObjectLock");
        }
        //------------------------------------
        // 項目測試
        if (Desc.ObjectDebug != Base.ObjectDebug)
        {
            Result.Append("-ObjectDebug");
        }
        //------------------------------------
        // 顯示分頁
        if (Desc.ShowPage != Base.ShowPage)
        {
            Result.Append("-ShowPage");
        }
        //------------------------------------
        // 自訂設定
        if (Desc.UserSetting != Base.UserSetting)
        {
            Result.Append("-UserSetting");
        }
        //------------------------------------
        // 是否加密
        if (Desc.ObjectSecurity != Base.ObjectSecurity)
        {
            // A difference in ObjectSecurity is reported under the token -SecurityType, not the
            // property name.
            Result.Append("-SecurityType");
        }
        //------------------------------------
        // 啟用
        if (Desc.ObjectGlobal != Base.ObjectGlobal)
        {
            Result.Append("-ObjectGlobal");
        }
        //------------------------------------
        // 啟用
        if (Desc.ObjectSecure != Base.ObjectSecure)
        {
            Result.Append("-ObjectSecure");
        }
        //------------------------------------
        // 啟用
        if (Desc.ObjectTrust != Base.ObjectTrust)
        {
            Result.Append("-ObjectTrust");
        }
        //------------------------------------
        // 排列數值
        if (Desc.ObjectOrder != Base.ObjectOrder)
        {
            Result.Append("-ObjectOrder");
        }
        //------------------------------------
        // 正常
        if (Desc.ObjectNormal != Base.ObjectNormal)
        {
            Result.Append("-ObjectNormal");
        }
        //------------------------------------
        // 系統
        if (Desc.ObjectSystem != Base.ObjectSystem)
        {
            Result.Append("-ObjectSystem");
        }
        //------------------------------------
        // 基本項目
        if (Desc.ObjectBase != Base.ObjectBase)
        {
            Result.Append("-ObjectBase");
        }
        //------------------------------------
        // 開發使用
        if (Desc.ObjectDevelop != Base.ObjectDevelop)
        {
            Result.Append("-ObjectDevelop");
        }
        //------------------------------------
        // 管理者使用
        if (Desc.ObjectAdmin != Base.ObjectAdmin)
        {
            Result.Append("-ObjectAdmin");
        }
        //------------------------------------
        // 隱藏項目
        if (Desc.ObjectHidden != Base.ObjectHidden)
        {
            Result.Append("-ObjectHidden");
        }
        //------------------------------------
        // 工具項目
        if (Desc.ObjectTools != Base.ObjectTools)
        {
            Result.Append("-ObjectTools");
        }
        //------------------------------------
        // 內部項目
        if (Desc.ObjectInternal != Base.ObjectInternal)
        {
            Result.Append("-ObjectInternal");
        }
        //------------------------------------
        // 物件項目
        if (Desc.ObjectObject != Base.ObjectObject)
        {
            Result.Append("-ObjectObject");
        }
        //------------------------------------
        // 物件項目
        if (Desc.ObjectNotification != Base.ObjectNotification)
        {
            Result.Append("-ObjectNotification");
        }
        //------------------------------------
        // 搜尋項目
        if (Desc.ObjectSearch != Base.ObjectSearch)
        {
            Result.Append("-ObjectSearch");
        }
        //------------------------------------
        // 地圖項目
        if (Desc.ObjectSiteMap != Base.ObjectSiteMap)
        {
            Result.Append("-ObjectSiteMap");
        }
        //------------------------------------
        // 設定項目
        if (Desc.ObjectSetting != Base.ObjectSetting)
        {
            Result.Append("-ObjectSetting");
        }
        //------------------------------------
        // 小工具項目
        if (Desc.ObjectWidget != Base.ObjectWidget)
        {
            Result.Append("-ObjectWidget");
        }
        //------------------------------------
        // 報表項目
        if (Desc.ObjectReport != Base.ObjectReport)
        {
            Result.Append("-ObjectReport");
        }
        //------------------------------------
        // 輔助類型
        if (Desc.ObjectHelpType != Base.ObjectHelpType)
        {
            Result.Append("-ObjectHelpType");
        }
        //------------------------------------
        // 輔助項目
        if (Desc.ObjectHelp != Base.ObjectHelp)
        {
            Result.Append("-ObjectHelp");
        }
        //------------------------------------
        // 導引類型
        if (Desc.ObjectBoardingType != Base.ObjectBoardingType)
        {
            // The boarding type and boarding value are checked last, so their tokens end the
            // message when present.
            Result.Append("-ObjectBoardingType");
        }
        //------------------------------------
        // 導引類型
        if (Desc.ObjectBoarding != Base.ObjectBoarding)
        {
            Result.Append("-ObjectBoarding");
        }
        //------------------------------------
        Message = Result.ToString();
    }
}
/// <summary>
/// 計算資料差異
/// </summary>
public class ObjectCompareDictionary : AdvCompare
{
    /// <summary>
    /// 計算資料差異
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    public ObjectCompareDictionary(JsonObject Base, JsonObject Desc)
    {
        // Desc's size is taken as 0 when it is null or empty, so a null Desc and an empty one are
        // treated alike.
        ActionResult Result = new ActionResult(ResultType.Successful);
        int DescCount = 0;
        //------------------------------------
        if (Desc != null && Desc.Count > 0)
        {
            DescCount = Desc.Count;
        }
        //------------------------------------
        if (Base != null && Base.Count > 0)
        {
            //------------------------------------
            // 數量檢查
            if (DescCount != Base.Count)
            {
                // A size mismatch stops at once with only "Rule not Match"; Base with a and b
                // against Desc with only a gives just that, with no per-item notes.
                Result.Append("Rule not Match");
                Message = Result.ToString();
                return;
            }
            //------------------------------------
            // 檢查
            foreach (JsonItem ji in Desc)
            {
                // Items are matched by name and their values compared as strings ignoring case, so
                // a value of Yes against YES is not a change.
                JsonItem BaseItem = ji != null ? Base[ji.Name] : null;
                if (BaseItem != null)
                {
                    if (!string.Equals(ji.ToString(), BaseItem.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Changed and missing items each append a note followed by the Desc item's
                        // text; the missing-item note has no space before that text.
                        Result.Append("Item Chnage " + ji);
                    }
                }
                else
                {
                    Result.Append("Item not find" + ji);
                }
            }
        }
        else if (DescCount != 0)
        {
            // A null or empty Base with a non-empty Desc reports "Item not Match"; when both are
            // empty, nothing is appended.
            Result.Append("Item not Match");
        }
        Message = Result.ToString();
    }
}
