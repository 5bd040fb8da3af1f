/*
 * Abstract base for plugins; both constructors do nothing.
 */
using System.Net.Mail;

public abstract class Plugin
{
    public Plugin(){}
    public Plugin(AdvUser User,RunOption runOption){ }
}
