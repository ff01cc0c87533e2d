using CyroNor.TunerLife.Net;

namespace CyroNor.Net
{
    /// <summary>A part of the server connection that reads the replies it cares about.</summary>
    public abstract class ServerModule
    {
        protected Server mServer;

        public ServerModule(Server server)
        {
            mServer = server;
        }

        internal void HandleResponse(ExpandoObject data)
        {
            OnResponse(data);
        }

        protected abstract void OnResponse(ExpandoObject data);
    }
}
