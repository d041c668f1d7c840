/*
 * Hosts the service contract over a local named pipe. StartService builds a ServiceHost with a
 * named-pipe endpoint, opens it and keeps it in Instance. StopService later closes that host.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.IO.Pipes;

namespace FormsTest.Service
{
    public class GtService
    {
        public const string PipeName = "TorsaRio";

        public static ServiceHost Instance = null;
        private static Uri ServiceUri;

        static GtService()
        {
            ServiceUri = new Uri("net.pipe://localhost/" + PipeName);
        }

        internal static void StartService()
        {
            Uri localhost = new Uri("net.pipe://localhost/"+PipeName);

            // The relative endpoint address is resolved against this base address.
            var host = new ServiceHost(typeof(TorsaRioService), localhost);

            NetNamedPipeBinding namedPipeBinding = new NetNamedPipeBinding();
            
            host.AddServiceEndpoint(
                    typeof(ITorsaRioService),
                    namedPipeBinding,
                    PipeName
            );
            
            host.Closing += host_Closing;
            // When the pipe address is already taken, Open throws before Instance is assigned, so
            // Instance stays null.
            host.Open();
            Instance = host;
        }

        /// <summary>
        /// Does nothing when the service was never started.
        /// </summary>
        internal static void StopService()
        {
            if(Instance != null)
                Instance.Close();
        }

        static void host_Closing(object sender, EventArgs e)
        {
        }
    }
}
