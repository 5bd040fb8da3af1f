/*
 * Declares the table model logs.ApplicationStatus with an integer ApplicationStatusId key marked
 * with ItemIdentity 1, a status date, a 1000-length note and a Deleted flag.
 */
using System;

class ApplicationStatusModel:ProgramModel
{
    public ApplicationStatusModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "ApplicationStatus";
        BaseModelItem _Field = Add("ApplicationStatusId", FieldType.Integer,false);
        _Field.ItemIdentity = 1;
        Add("StatusDate", FieldType.DateTime, true);
        Add("StatusNote", FieldType.nvarchar, 1000, true);
        Add("Deleted", FieldType.Boolean, true);



    }
}
