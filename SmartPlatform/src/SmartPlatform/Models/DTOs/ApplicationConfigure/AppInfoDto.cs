/*
 * Holds an application's code, name, numeric id, slogan, title and version as a mutable record,
 * with each property reading and writing its own private field. Because it is a record, two
 * instances compare equal when all six fields hold equal values.
 */
using System;

namespace SmartPlatform.Models.DTOs.ApplicationConfigure
{
    /// <summary>
    /// 应用程序配置数据接收对象
    /// </summary>
    public record AppInfoDto
    {
        /// <summary>
        /// The string fields have no initializer, so they read as null until assigned, and the int
        /// id starts at 0.
        /// </summary>
        private string _applicationcode;
        /// <summary>
        /// 应用代码
        /// </summary>
        public string ApplicationCode { get => _applicationcode; set => _applicationcode = value; }
        private string _ApplicationName;
        /// <summary>
        /// 应用名称
        /// </summary>
        public string ApplicationName { get => _ApplicationName; set => _ApplicationName = value; }
        private int _ApplicationId;
        /// <summary>
        /// 应用编号
        /// </summary>
        public int ApplicationId { get => _ApplicationId; set => _ApplicationId = value; }
        private string _ApplicationSlogon;
        /// <summary>
        /// 应用标语
        /// </summary>
        public string ApplicationSlogon { get => _ApplicationSlogon; set => _ApplicationSlogon = value; }
        private string _ApplicationTitle;
        /// <summary>
        /// 应用标题
        /// </summary>
        public string ApplicationTitle { get => _ApplicationTitle; set => _ApplicationTitle = value; }
        private string _ApplicationVersion;
        /// <summary>
        /// 应用的版本号
        /// </summary>
        public string ApplicationVersion { get => _ApplicationVersion; set => _ApplicationVersion = value; }
    }
}
