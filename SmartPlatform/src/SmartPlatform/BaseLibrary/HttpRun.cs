/*
 * Defines a void callback that receives a SocketClient and a string of data.
 */
namespace SmartPlatform.BaseLibrary
{
    public delegate void HttpRun(SocketClient Client, string data);
}
