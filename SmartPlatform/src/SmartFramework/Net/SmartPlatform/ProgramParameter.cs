/*
 * Holds one named, typed parameter value for a program, built from a name, value and type, copied
 * from another parameter, or loaded from a JsonList.
 */
using System;
using System.Text.Json.Serialization;


namespace SmartFramework.Net.SmartPlatform
{
    public class ProgramParameter : BaseParameter
    {
        [JsonIgnore]
        public int ProgramParameterId { get; set; }

        [JsonIgnore]
        public int ProgramId { get; set; }

        [JsonIgnore]
        public int Rule { get; set; }

		public ProgramParameter(string name, string value, FieldType fieldType)
        {
            ParameterName = name;
            ParameterValue = value;
            ParameterType = fieldType;
        }

        public ProgramParameter(ProgramParameter Base)
        {
            if (Base != null)
                Copy(Base);
        }
        public ProgramParameter(JsonList Base)
        {
            if (Base != null)
                Load(Base);
        }
        /// <summary>
        /// The text form is the parameter's value, not its name.
        /// </summary>
        public override string ToString()
        {
            return ParameterValue;
        }
        public override AdvDataRow ToData(int Index)
        {
            return new AdvDataRow(this, Index);    
        }
        /// <summary>
        /// Only marks the object disposed, then always passes the call on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
