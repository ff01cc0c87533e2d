// Part of the server stand-ins: a TCP listener on loopback that serves each connection on its own thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Services
{
    public abstract class LoopbackServer
    {
        private TcpListener mListener;
        public int Port { get; private set; }

        /// <summary>Listens on the port, or on a free one for 0.</summary>
        public void Start(int port = 0)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public virtual void Stop()
        {
            mListener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = mListener.AcceptTcpClient();
                    new Thread(() =>
                    {
                        try
                        {
                            using (client)
                                Serve(client);
                        }
                        catch (Exception e)
                        {
                            if (!(e is System.IO.IOException || e is ObjectDisposedException))
                                Console.WriteLine("[" + GetType().Name + "] " + e);
                        }
                    }) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener has stopped.
            }
        }

        protected abstract void Serve(TcpClient client);
    }
}
