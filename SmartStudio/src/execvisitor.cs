/*
 * Collects each EXECUTE statement met during a T-SQL syntax-tree walk into Statements, in visit
 * order.
 */
using Smart;
using System.Collections;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections.Generic;

internal class ExecVisitor : TSqlFragmentVisitor {
		
	public IList<ExecuteStatement> Statements { get; set; } = new List<ExecuteStatement>();
	
	public override void Visit(ExecuteStatement s) {
		Statements.Add(s);
	}
}
