using System;

public class Print : AdvForm
{
    public Print(AdvUser User, RunOption RunOption)
    {
        try
        {

            PrintImage printImage = new PrintImage();
            PrintUrl printUrl = new PrintUrl();
        }
        catch (Exception exception)
        {
            Application.Savelog(User, RunOption, LogType.Error, LogCode.Technical, "Print", exception.Message, "");
        }
    }
}
