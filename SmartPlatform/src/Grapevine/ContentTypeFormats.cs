/*
 * Attaches a MIME value and a text-or-binary flag to ContentType members through the Metadata
 * attribute and reads them back with extension methods. Each lookup reflects on the member named
 * by the value's ToString and takes its first Metadata attribute. A member without the attribute
 * falls back to its own name, with text true and binary false.
 */
using System;
using System.Reflection;
using System.Web;

namespace Grapevine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal class Metadata : Attribute
    {

        public Metadata()
            : base()
        {
            this.Value = "text/plain";
            this.IsText = true;
        }

        public string Value { get; set; }
        public bool IsText { get; set; }
        /// <summary>
        /// IsBinary stores nothing of its own because it is the inverse view of IsText, so setting
        /// either one sets the other.
        /// </summary>
        public bool IsBinary { get { return !IsText; } set { IsText = !value; } }

    }

    public static class ContentTypeExtensions
    {

        private static object GetMetadata(ContentType ct)
        {
            Type type = ct.GetType();
            // A value that names no single member, such as an undefined number, gives an empty
            // array here and so falls back to the defaults.
            MemberInfo[] memberInfo = type.GetMember(ct.ToString());
            if (memberInfo != null && memberInfo.Length != 0)
            {
                object[] attribs = memberInfo[0].GetCustomAttributes(typeof(Metadata), false);
                if (attribs != null && attribs.Length != 0)
                    return attribs[0];
            }
            return null;
        }

        public static string ToValue(this ContentType ct)
        {
            object metadata = GetMetadata(ct);
            if (metadata == null) return ct.ToString();
            return ((Metadata)metadata).Value;
        }

        public static bool IsText(this ContentType ct)
        {
            object metadata = GetMetadata(ct);
            if (metadata == null) return true;
            return ((Metadata)metadata).IsText;
        }

        public static bool IsBinary(this ContentType ct)
        {
            object metadata = GetMetadata(ct);
            if (metadata == null) return false;
            return ((Metadata)metadata).IsBinary;
        }

    }

}
