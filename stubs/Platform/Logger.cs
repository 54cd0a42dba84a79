//Stand-in for the platform's logger (BisBase.Core): hands on to log4net, configured once to the console.
using log4net;
using log4net.Config;

namespace BisBase.Core
{
    public static class Logger
    {
        static Logger()
        {
            BasicConfigurator.Configure();
        }

        public static ILog GetLogger(string name, bool unused)
        {
            return LogManager.GetLogger(name);
        }
    }
}
