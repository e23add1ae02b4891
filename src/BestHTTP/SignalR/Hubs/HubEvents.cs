/*
 * Hub callbacks that take either a whole call message or a method name with arguments.
 */
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);

    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
