// Stand-in for the in-house Util library: what the program tells the services about this machine.
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace Util
{
    public static class SystemHelper
    {
        public class AgentInfo
        {
            public string OS { get; set; }
            public string MachineName { get; set; }
            public string Version { get; set; }
        }

        public static AgentInfo Agent { get; private set; } = new AgentInfo();

        /// <summary>
        /// Fills Agent; the program starts it at launch.
        /// </summary>
        public static Task initPcParamTask = new Task(() =>
        {
            Agent = new AgentInfo
            {
                OS = Environment.OSVersion.VersionString,
                MachineName = Environment.MachineName,
                Version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString()
            };
        });
    }
}
