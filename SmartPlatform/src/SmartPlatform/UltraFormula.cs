/*
 * Keeps a static registry that maps a FormulaType to a formula delegate, and dispatches calls to
 * it. Initial registers the area and digital-storage formulas and must run before Run; otherwise
 * every call takes the error path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using System.Net.Mail;
using System.Net.Sockets;
using System.Management;
using System.IO.Compression;
using System.Web;
using System.CodeDom.Compiler;

namespace SmartPlatform
{
    public static class UltraFormula
    {
        static Dictionary<FormulaType, BaseFormula> Actions = new Dictionary<FormulaType, BaseFormula>();

        public static void Initial()
        {
            Add(FormulaType.Area, FormulaArea.Run);
            Add(FormulaType.DigitalStorage, FormulaStorage.Run);
        }

        public static void Add(FormulaType Type, BaseFormula Action)
        {
            // The first registration for a type wins, and later ones are silently ignored.
            if (!Actions.ContainsKey(Type))
                Actions.Add(Type, Action);
        }
        public static FunctionResult Run(AdvUser User, RunOption RunOption, FormulaType FormulaType, string Formula, string Number, JsonList BaseDetail)
        {
            // FormulaType.Other and unregistered types log the RunOption and return a NoContent
            // result carrying the empty-data message.
            if (FormulaType != FormulaType.Other && Actions.ContainsKey(FormulaType))
            {
                return Actions[FormulaType](User, RunOption, Formula, Number, BaseDetail);
            }
            else
            {
                Application.Savelog(User, RunOption, LogType.ERROR, ResultType.NoContent, Titles.Task, Messages.ErrorEmptyData, RunOption.SaveToJson(User));
                return new FunctionResult(ResultType.NoContent, User.Message(Messages.ErrorEmptyData));
            }
 
        }




    }
}
