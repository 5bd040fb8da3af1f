/*
 * Record of six nullable application fields, from code and name to version; value equality
 * compares all six, and each may stay null.
 */
using System;

namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto
{
    public record AppInfoDto
    {
        public string? ApplicationCode { get; set; }
        public string? ApplicationName { get; set; }
        public int? ApplicationId { get; set; }
        public string? ApplicationSlogon { get; set; }
        public string? ApplicationTitle { get; set; }
        public string? ApplicationVersion { get; set; }
    }
}
