/*
 * Constructs both print actions so each registers its route with Application, logging any
 * construction failure as a technical error instead of throwing.
 */
using System;

public class Print : Plugin
{
    public Print(AdvUser User, RunOption RunOption) : base(User, RunOption)
    {
        try
        {

            PrintImage printImage = new PrintImage();
            PrintUrl printUrl = new PrintUrl();
        }
        catch (Exception exception)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Technical, "Print", exception.Message, "");
        }
    }
}
