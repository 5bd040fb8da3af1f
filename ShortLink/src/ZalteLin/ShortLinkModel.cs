/*
 * Describes the BusinessShortLinks table to the platform: an identity key, columns matching
 * AdvShortLink's fields plus Deleted, and an index on LinkCode.
 */
using System;
using SmartPlatform;

namespace ZalteLin;

class ShortLinkModel : PlatformModel
{
  public ShortLinkModel()
  {
    ModelType = DataModelType.Table;
    ModelSchema = "dbo";
    ModelName = "BusinessShortLinks";

    BaseModelItem BusinessShortLinkId = this.Add("BusinessShortLinkId", FieldType.Integer, false);
    BusinessShortLinkId.ItemIdentity = 1;
    this.Add("BusinessId", FieldType.Integer, true);
    this.Add("UserId", FieldType.Integer, true);
    // LinkCode holds at most 32 characters. That is ample for the 6-character generated codes, but
    // codes supplied through templates must fit as well.
    this.Add("LinkCode", FieldType.Text, 32, true);
    this.Add("LinkUrl", FieldType.Text, -1, true);
    this.Add("LinkTitle", FieldType.Text, 255, true);
    this.Add("LinkCreate", FieldType.Date, true);
    this.Add("LinkExpire", FieldType.Date, true);
    this.Add("LinkVisit", FieldType.Integer, true);
    this.Add("LinkLastVisit", FieldType.Date, true);
    this.Add("Deleted", FieldType.Boolean, true);

    //Add Indexes
    PlatformModelIndex Index = this.AddIndex("LinkCode", FieldType.Text, DataModelIndex.NonClusteredIndex, true);
    Index.IndexName = "IX_BusinessShortLinks_LinkCode";
  }
}
