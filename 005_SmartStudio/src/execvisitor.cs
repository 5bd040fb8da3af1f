using Smart;
using ZalteLin;
using Smart.Data;
using Smart.Platform;
using Smart.Platform.Logs;
using Smart.Platform.Constants;
using Smart.Data.Accessors.Enums;
using Smart.Data.Accessors.Attributes;
using Smart.FileSystem;
using Smart.Platform.Threading;
using Smart.Data.Accessors.Models;
using Smart.Platform.Models.Enums;
using Smart.Platform.Controllers;
using Smart.Platform.Models;
using ZalteLin.Types;
using Smart.Platform.Json;
using Smart.Platform.Collections;
using Smart.Platform.Globalization;
using System.Collections;
using Smart.Data.Accessors;
using Smart.Platform.Info;
using Smart.Platform.Instances;
using Smart.Platform.Models.Parts;
using Smart.Platform.Runtime.Principal;
using Smart.Platform.Localization;
using Smart.Data.Accessors.Interfaces;
using Smart.Platform.Security.Methods;
using Smart.Platform.Time;
using Smart.Platform.Plugins;
using Microsoft.Data.SqlClient;
using Smart.Platform.Data;
using Smart.Platform.Actions;
using Smart.Studio;
using Smart.Studio.Modules;
using Smart.Studio.Controllers;
using Smart.Studio.Controllers.Develops;
using Smart.Studio.Controllers.Develops.Members;
using Smart.Studio.Controllers.Databases;
using Smart.Studio.Controllers.Databases.Queries;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;

/// <summary>
/// Gathers every EXECUTE statement in a parsed T-SQL fragment, in the order the walk reaches them.
/// </summary>
internal class ExecVisitor : TSqlFragmentVisitor {
		
	/// <summary>
	/// Nothing here clears the list, so reusing one visitor on several fragments accumulates all
	/// their statements.
	/// </summary>
	public IList<ExecuteStatement> Statements { get; set; } = new List<ExecuteStatement>();
	
	/// <summary>
	/// Overriding Visit keeps the default traversal, so nested EXECUTE statements are collected
	/// too.
	/// </summary>
	public override void Visit(ExecuteStatement s) {
		Statements.Add(s);
	}
}
